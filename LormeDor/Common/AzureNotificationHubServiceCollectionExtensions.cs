/*
 * Registers one NotificationHubClient, built from the given hub name and connection string, as the
 * singleton INotificationHubClient, then returns the same collection so calls can be chained.
 */
using Microsoft.Azure.NotificationHubs;
using Microsoft.Extensions.DependencyInjection;

namespace LormeDor.Common
{
    public static class AzureNotificationHubServiceCollectionExtensions
    {
        public static IServiceCollection AddAzureNotificationHubs(this IServiceCollection services, string hubName, string connectionString)
        {
            services.AddSingleton<INotificationHubClient>(new NotificationHubClient(hubName, connectionString));
            return services;
        }

    }
}

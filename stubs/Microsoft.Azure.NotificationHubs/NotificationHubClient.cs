// Stand-in for Microsoft.Azure.NotificationHubs: a hub client made from a hub name and a connection string.
namespace Microsoft.Azure.NotificationHubs
{
    public interface INotificationHubClient
    {
    }

    // Only AddAzureNotificationHubs, which nothing calls, makes one; no hub is reached from this machine.
    public class NotificationHubClient : INotificationHubClient
    {
        public NotificationHubClient(string hubName, string connectionString)
        {
        }
    }
}

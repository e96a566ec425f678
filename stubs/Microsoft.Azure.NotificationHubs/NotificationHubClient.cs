// Stand-in for Microsoft.Azure.NotificationHubs: a hub client made from a hub name and a connection string.
namespace Microsoft.Azure.NotificationHubs
{
    public interface INotificationHubClient
    {
    }

    public class NotificationHubClient : INotificationHubClient
    {
        // The connection string is "Endpoint=sb://...;SharedAccessKeyName=...;SharedAccessKey=...".
        public NotificationHubClient(string hubName, string connectionString)
        {
            if (string.IsNullOrWhiteSpace(hubName))
                throw new ArgumentNullException(nameof(hubName));
            if (string.IsNullOrWhiteSpace(connectionString))
                throw new ArgumentNullException(nameof(connectionString));
            var parts = connectionString.Split(';', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=', 2))
                .ToDictionary(p => p[0].Trim(), p => p.Length > 1 ? p[1].Trim() : "", StringComparer.OrdinalIgnoreCase);
            if (!parts.TryGetValue("Endpoint", out var value) || !Uri.TryCreate(value, UriKind.Absolute, out _))
                throw new ArgumentException("The connection string has no valid Endpoint.", nameof(connectionString));
            if (!parts.ContainsKey("SharedAccessKeyName") || !parts.ContainsKey("SharedAccessKey"))
                throw new ArgumentException("The connection string has no shared access key.", nameof(connectionString));
        }
    }
}

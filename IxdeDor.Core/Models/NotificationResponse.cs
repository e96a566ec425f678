using CommunityToolkit.Mvvm.ComponentModel;
using LiteDB;

namespace IxdeDor.Core.Models;

public partial class NotificationResponse : ObservableObject
{
    /// <summary>
    /// The LiteDB key of the cached notifications.
    /// </summary>
    [BsonId]
    [ObservableProperty]
    long notificationId;

    [ObservableProperty]
    string title;

    [ObservableProperty]
    string message;

    [ObservableProperty]
    DateTimeOffset createdDate;

    [ObservableProperty]
    bool isRead;

    /// <summary>
    /// JSON text of a NotificationData.
    /// </summary>
    [ObservableProperty]
    string notificationData;
}

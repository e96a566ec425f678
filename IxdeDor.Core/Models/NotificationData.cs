/*
 * Observable notification payload holding an action type, a record id and the notification id.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models;

public partial class NotificationData : ObservableObject
{
    [ObservableProperty]
    ActionType actionType;

    [ObservableProperty]
    int recordId;

    [ObservableProperty]
    long notificationId;
}

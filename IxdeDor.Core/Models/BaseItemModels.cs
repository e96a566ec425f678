/*
 * Plain data and parameter classes for booking lists, booking actions, notification actions and
 * deletions. Each private field marked ObservableProperty gets a public property generated by the
 * toolkit that raises change notifications, e.g. bookingId becomes BookingId.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace IxdeDor.Core.Models;

public class BookingsData
{
    public IEnumerable<BookingItem> Bookings { get; set; }

    public int NewNotificationsCount { get; set; }
}


public partial class BookingsParams : ObservableObject
{
    [ObservableProperty]
    private string bookingType;
}

public partial class BookingActionParams : ObservableObject
{
    [ObservableProperty]
    private int bookingId;

    [ObservableProperty]
    private string cancelledReason;
}

public partial class NotificationActionParams : ObservableObject
{
    /// <summary>
    /// Nullable, so a notification action can be built with no id set.
    /// </summary>
    [ObservableProperty]
    private long? notificationId;
}


public partial class DeletionParams : ObservableObject
{
    [ObservableProperty]
    private string userObjectId;
}

public partial class BookingsResponse : BaseResponse
{
    [ObservableProperty]
    int totalRecords;

    [ObservableProperty]
    List<BookingItem> items;

    [ObservableProperty]
    int unreadPushNotificationsCount;
}

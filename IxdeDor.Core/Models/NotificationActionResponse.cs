/*
 * Adds to the base response the records affected by a notification action and the unread push
 * notification count.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models;

public partial class NotificationActionResponse : BaseResponse
{
	[ObservableProperty]
	int recordsAffected;

	[ObservableProperty]
	int unreadPushNotificationsCount;
}

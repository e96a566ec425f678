/*
 * Adds an observable sequence of notification responses to the base response; it stays null until
 * set.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;

namespace IxdeDor.Core.Models;

public partial class NotificationsResponse : BaseResponse
{
	[ObservableProperty]
	IEnumerable<NotificationResponse> items;
}

/*
 * Adds a single observable notification count to the base response.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models;

public partial class NotificationCountResponse : BaseResponse
{
	[ObservableProperty]
	int count;
}

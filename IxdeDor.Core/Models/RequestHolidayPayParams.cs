/*
 * Observable model carrying one request date that raises change notifications when set.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models;

public partial class RequestHolidayPayParams : ObservableObject
{
    [ObservableProperty]
    private DateTime requestDate;
}

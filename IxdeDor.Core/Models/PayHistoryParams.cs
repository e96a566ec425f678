/*
 * Request parameters for pay history, holding only a number of weeks.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models;

public partial class PayHistoryParams : ObservableObject
{
    [ObservableProperty]
    int weeks;
}

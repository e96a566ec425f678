/*
 * An API answer that carries one booking along with the shared success and error fields.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models;

public partial class BookingDetailsResponse : BaseResponse
{
    [ObservableProperty]
    BookingItem booking;
}

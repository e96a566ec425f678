/*
 * Two history modes: regular pay history and holiday pay.
 */
namespace LormeDor.ViewModels
{
    public enum HistoryState
    {
        History,

        HolidayPay
    }
}

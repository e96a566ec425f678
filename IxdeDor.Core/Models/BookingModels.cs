/*
 * An observable booking work date with its times held as separate hour and minute numbers and as
 * text, plus its cancellation and selection state; CanceledArgs carries the details of a
 * cancellation.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LiteDB;

namespace IxdeDor.Core.Models;

public partial class BookingWorkDate : ObservableObject
{
    [ObservableProperty]
    [BsonId]
    private int recordId;

    [ObservableProperty]
    private string bookingCode;

    [ObservableProperty]
    private string candCode;

    [ObservableProperty]
    private string displayBookingDate;

    [ObservableProperty]
    private DateTime bookingDate;

    [ObservableProperty]
    private int startTimeHours;

    [ObservableProperty]
    private int startTimeMinutes;

    [ObservableProperty]
    private int finishTimeHours;

    [ObservableProperty]
    private int finishTimeMinutes;

    [ObservableProperty]
    private int breakHours;

    [ObservableProperty]
    private int breakMinutes;

    [ObservableProperty]
    private decimal totalHours;

    /// <summary>
    /// Setting StartTime or FinishTime also raises a change for DisplayTime, so bindings to the
    /// combined text refresh.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DisplayTime))]
    string startTime;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DisplayTime))]
    string finishTime;

    /// <summary>
    /// Built on each read, e.g. "08:00" and "16:30" give "08:00 - 16:30"; a null part adds nothing.
    /// </summary>
    public string DisplayTime => StartTime + " - " + FinishTime;

    [ObservableProperty]
    private bool isLast;

    [ObservableProperty]
    private bool isFirst;

    [ObservableProperty]
    private bool canCancel;

    [ObservableProperty]
    private bool isCancelled;

    [ObservableProperty]
    private DateTime? cancelledDate;

    [ObservableProperty]
    private string cancelledReason;

    [ObservableProperty]
    private bool cancelledByClient;

    [ObservableProperty]
    private string cancellationNote;

    [ObservableProperty]
    private bool isSelected;
}

public class CanceledArgs
{
    public bool PartialCancellation { get; set; }

    public string CancelledReason { get; set; }
}

/*
 * Holds one booked work date of a timesheet as an observable model with a LiteDB key, keeping
 * start, finish and break as hour and minute ints, as strings and as TimeSpan values. Only the
 * TimeSpan values feed the computed TotalTime and BreakTimeLabel texts, and changing them raises
 * change notifications for those texts so bound views refresh. Nothing in this class keeps the
 * int, string, TotalHours and TimeSpan forms in step.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LiteDB;
using System;

namespace IxdeDor.Core.Models;

public partial class TimesheetWorkDate : ObservableObject
{
    /// <summary>
    /// Makes the generated RecordId property the LiteDB document id.
    /// </summary>
    [BsonId]
    [ObservableProperty]
    private int recordId;

    [ObservableProperty]
    private bool isCandidateSpecific;

    [ObservableProperty]
    private string candCode;

    [ObservableProperty]
    private string bookingCode;

    [ObservableProperty]
    private int bookingDateStatusId;

    [ObservableProperty]
    private string bookingDateStatus;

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
    private string startTime;

    [ObservableProperty]
    private string finishTime;

    [ObservableProperty]
    private string breakTime;

    [ObservableProperty]
    private decimal totalHours;

    [ObservableProperty]
    private bool createdByCandidate;

    [ObservableProperty]
    private bool createdByClient;

    [ObservableProperty]
    private bool updatedByCandidate;

    [ObservableProperty]
    private bool updatedByClient;

    [ObservableProperty]
    private bool isCancelled;

    [ObservableProperty]
    private bool cancelledByClient;

    [ObservableProperty]
    private bool cancelledByCandidate;

    [ObservableProperty]
    private DateTime? cancelledDate;

    [ObservableProperty]
    private string cancelledReason;

    [ObservableProperty]
    private string cancellationNote;

    [ObservableProperty]
    private string displayBookingDate;

    [ObservableProperty]
    private bool isLast;

    [ObservableProperty]
    private bool isFirst;

    /// <summary>
    /// Setting this also notifies TotalTime, because that getter reads it.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(TotalTime))]
    private TimeSpan startTimeObject;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(TotalTime))]
    private TimeSpan finishTimeObject;

    /// <summary>
    /// Notifies both computed texts, since each reads the break value.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(TotalTime))]
    [NotifyPropertyChangedFor(nameof(BreakTimeLabel))]
    private TimeSpan breakTimeObject;

    public string BreakTimeLabel
    {

        get
        {
            // Whole break in minutes with no unit; for example, 1 h 30 min gives "90".
            return BreakTimeObject.TotalMinutes.ToString();
        }

    }

    public string TotalTime
    {
        get
        {
            // Example: 09:00 to 17:30 with a 30 min break gives 8:00.
            var result = FinishTimeObject - StartTimeObject - BreakTimeObject;

            // A finish earlier than start plus break, such as 22:00 to 06:00, goes negative, so it
            // shows zero.
            if (result.Ticks < 0)
                result = TimeSpan.Zero;

            // Shows "8 h 0 min"; "h" is only the hours component, so whole days are dropped.
            return result.ToString(@"h' h 'm' min'");

        }
    }
}

/*
 * Tests the timesheet list, details and hour editing end to end, plus the break stepper and the
 * work-date template selector on their own. Dates lists the display dates of timesheets in one
 * status. Date finds one work date by record id across all timesheets, and Single throws if it is
 * missing or repeated. AtGrandHotelSheet opens the Grand Hotel timesheet, waits for its £297.00
 * total and enters edit mode; the caller disposes the run it returns.
 */
using IxdeDor.Core.Models;
using LormeDor.ViewModels;
using LormeDor.Views.TemplateSelectors;
using Microsoft.Maui.Controls;

namespace LormeDor.Tests;

public class TimesheetTests
{
    static List<string> Dates(Started run, TimesheetStatus status) =>
        run.Read(d => d.Timesheets.Where(t => t.TimesheetStatus == status).Select(t => t.BookingDisplayDate).ToList());

    static TimesheetWorkDate Date(Started run, int recordId) =>
        run.Read(d => d.Timesheets.SelectMany(t => t.WorkDates).Single(w => w.RecordId == recordId));

    static Started AtGrandHotelSheet()
    {
        var run = Started.AtHome();
        run.Phone.Tap("My Timesheets");
        run.Phone.Tap("The Grand Hotel");
        run.Phone.WaitFor("£297.00");
        run.Phone.Tap("Change Hours");
        run.Phone.WaitFor("Confirm");
        return run;
    }

    [Fact]
    public void MyTimesheetsListsPendingByDefaultEveryPullReloadsThenPaidAndTapOpensDetails()
    {
        // Timesheet 1007's work dates are emptied before start, and its paid details must still
        // open without errors.
        using var run = Started.SignedIn(d => d.Timesheets.Single(t => t.BookingId == 1007).WorkDates.Clear());
        run.Phone.WaitFor("Home");
        run.Phone.Tap("My Timesheets");

        var pending = Dates(run, TimesheetStatus.P);
        run.Phone.WaitFor(pending[0]);
        var screen = run.Phone.Screen();
        Assert.Contains("(o) Pending", screen);
        Assert.All(pending, date => Assert.Contains(date, screen));

        // The second pull must sync as the first did.
        foreach (var hours in new[] { 17m, 18m })
        {
            // Each total differs from the one before, so each wait fails unless that pull fetched
            // fresh data.
            run.Read(d => d.Timesheets.Single(t => t.BookingId == 1006).TotalHours = hours);
            Started.WhenEnabled(run.Phone.Refresh);
            run.Phone.WaitFor($"{hours} h, ");
        }

        Started.WhenEnabled(() => run.Phone.Tap("Paid"));
        var paid = Dates(run, TimesheetStatus.S);
        run.Phone.WaitFor(paid[0]);
        screen = run.Phone.Screen();
        Assert.Contains("(o) Paid", screen);
        Assert.DoesNotContain(pending[0], screen);

        run.Phone.Tap(paid[0]);
        screen = run.Phone.WaitFor("BK-1007");
        Assert.Contains("Pay Rate  £12.00  Estimated Total Pay  £72.00  Status  Paid", screen);
        // A paid timesheet offers no Change Hours.
        Assert.DoesNotContain("Change Hours", screen);
        Assert.Empty(run.Phone.Errors);
    }

    [Fact]
    public void ChangeHoursSendsTheEditAndTheDetailsReadBackTheNewTotals()
    {
        using var run = AtGrandHotelSheet();

        // Confirming without a change closes the editor with no alert and marks nothing, so 3001
        // stays not updated by the candidate.
        run.Phone.Tap("Confirm");
        var screen = run.Phone.Screen();
        Assert.DoesNotContain("Confirm", screen);
        Assert.DoesNotContain("alert", screen);
        Assert.False(Date(run, 3001).UpdatedByCandidate);

        run.Phone.Tap("Change Hours");
        run.Phone.WaitFor("Confirm");
        run.Phone.PickTime(2, "18:00");
        run.Phone.Tap(3);
        // The change gives 09:00 to 18:00 minus a 0:15 break, which is 8.75 h.
        Assert.Contains("Total: 8 h 45 min", run.Phone.Screen());
        run.Phone.Tap("Confirm");
        run.Phone.WaitFor("Timesheet updated successfully");
        run.Phone.Tap("Ok");

        // The timesheet rises to 23.75 h and £313.50; like the earlier 22.5 h and £297.00, this is
        // £13.20 per hour.
        screen = run.Phone.WaitFor("£313.50");
        Assert.Contains("09:00 - 18:00", screen);
        Assert.Contains("Break 0:15, Total 8.75 h", screen);
        // The cancelled date's reason still shows after the update.
        Assert.Contains("Cancelled: Event moved to another venue", screen);
        var date = Date(run, 3001);
        Assert.Equal((18, 0, 15, 8.75m), (date.FinishTimeHours, date.FinishTimeMinutes, date.BreakMinutes, date.TotalHours));
        Assert.Equal((23.75m, 313.50m), run.Read(d => d.Timesheets.Where(t => t.BookingId == 1010).Select(t => (t.TotalHours, t.TotalPay)).Single()));
    }

    [Fact]
    public void OnlyDatesWhoseTimesOrBreakDifferAreSent()
    {
        using var run = AtGrandHotelSheet();

        // Only 3001 and 3004 get new times. The taps on 8 and then 7 must leave the dates in
        // between as they were, since only changed dates are marked as updated.
        run.Phone.PickTime(1, "09:15");
        run.Phone.Tap(8);
        run.Phone.Tap(7);
        run.Phone.PickTime(10, "16:00");
        run.Phone.Tap("Confirm");
        run.Phone.WaitFor("Timesheet updated successfully");

        Assert.Equal((9, 15), (Date(run, 3001).StartTimeHours, Date(run, 3001).StartTimeMinutes));
        Assert.Equal(16, Date(run, 3004).FinishTimeHours);
        Assert.Equal([true, false, false, true], new[] { 3001, 3002, 3003, 3004 }.Select(id => Date(run, id).UpdatedByCandidate));
    }

    /// <summary>
    /// Breaks step by 15 minutes between 0 and 120. From 105 the step up reaches 120, while 110
    /// stays put because 125 would pass the cap. From 15 the step down reaches 0, while 10 stays
    /// put because -5 would go below zero.
    /// </summary>
    [Theory]
    [InlineData(105, true, 120)]
    [InlineData(110, true, 110)]
    [InlineData(15, false, 0)]
    [InlineData(10, false, 10)]
    public void BreakStepsFifteenMinutesWithinZeroAndTwoHours(int minutes, bool increment, int expected)
    {
        // Null dependencies are enough here, because the commands act on the date passed in.
        var viewModel = new TimesheetDetailsViewModel(null, null, null, null, null);
        var date = new TimesheetWorkDate { BreakTimeObject = TimeSpan.FromMinutes(minutes) };

        (increment ? viewModel.IncrementBreakCommand : viewModel.DecrementBreakCommand).Execute(date);

        Assert.Equal(expected, date.BreakTimeObject.TotalMinutes);
    }

    /// <summary>
    /// A start two minutes ago selects the past template unless the date is cancelled, which takes
    /// precedence. A start five minutes ahead selects the default.
    /// </summary>
    [Theory]
    [InlineData(-2, false, "past")]
    [InlineData(-2, true, "cancelled")]
    [InlineData(5, false, "default")]
    public void WorkDateTemplateByStartTimeAndCancellation(int startFromNowMinutes, bool cancelled, string expected)
    {
        var templates = new Dictionary<string, DataTemplate> { ["default"] = new(), ["past"] = new(), ["cancelled"] = new() };
        var selector = new WorkDateTemplateSelector { Default = templates["default"], Past = templates["past"], Cancelled = templates["cancelled"] };
        var start = DateTime.Now.AddMinutes(startFromNowMinutes);
        var date = new TimesheetWorkDate { BookingDate = start.Date, StartTimeHours = start.Hour, StartTimeMinutes = start.Minute, IsCancelled = cancelled };

        // Assert.Same checks that the selector returns the exact template instance.
        Assert.Same(templates[expected], selector.SelectTemplate(date, null));
    }
}

/*
 * Covers the shift lists, shift details and push-notification taps end to end against the back
 * end's bookings, plus one direct view-model check. Booking finds a booking by id, Day reads one
 * work date's display text, and Shown waits for a text and then returns the whole screen. Tests
 * change data through run.Read, which locks the back end's data. They then refresh through
 * Started.WhenEnabled, which retries for up to 5 s while the list is still disabled.
 */
using Backend;
using IxdeDor.Core.Models;
using LormeDor.ViewModels;

namespace LormeDor.Tests;

public class ShiftTests
{
    /// <summary>
    /// First throws if no booking has this id.
    /// </summary>
    static BookingItem Booking(BackendData d, int id) => d.Bookings.First(b => b.BookingId == id);

    /// <summary>
    /// n is a zero-based index into the booking's work dates, so 2 is the third date.
    /// </summary>
    static string Day(Started run, int id, int n) => run.Read(d => Booking(d, id).WorkDates[n].DisplayBookingDate);

    static string Shown(Started run, string text)
    {
        run.Phone.WaitFor(text);
        return run.Phone.Screen();
    }

    // Every screen up to the text's, while the app starts.
    static string ShownWithout(Started run, string text, string never)
    {
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (true)
        {
            // A zero wait looks once. If the text is there, that screen must lack the forbidden
            // text. If it is not, the timeout's message must lack it instead, until 15 s pass and
            // the timeout escapes and fails the test.
            try { Assert.DoesNotContain(never, run.Phone.WaitFor(text, 0)); return run.Phone.Screen(); }
            catch (TimeoutException e) when (watch.Elapsed < TimeSpan.FromSeconds(15)) { Assert.DoesNotContain(never, e.Message); }
            Thread.Sleep(50);
        }
    }

    [Fact]
    public void HomeGreetsListsAvailableShiftsRefreshesAndOpensOne()
    {
        // Every available (A) booking is set to R before the app starts, so Home first shows the
        // empty message.
        using var run = Started.SignedIn(d => d.Bookings.Where(b => b.BookingStatus == BookingStatus.A).ToList().ForEach(b => b.BookingStatus = BookingStatus.R));

        var screen = Shown(run, "There are no new shifts available");
        Assert.Contains("Alex!", screen);

        // Read also serves for writes, since it holds the lock; the value the assignment returns
        // is discarded.
        run.Read(d => Booking(d, 1002).BookingStatus = BookingStatus.A);
        Started.WhenEnabled(run.Phone.Refresh);
        screen = Shown(run, "Northgate Warehouse");
        Assert.Contains("Shifts available for you", screen);

        run.Phone.Tap("Northgate Warehouse");
        // The detail page must show the booking reference and the third work date of 1002.
        Assert.Contains(Day(run, 1002, 2), Shown(run, "BK-1002"));
    }

    [Fact]
    public void MyShiftsGroupsAcceptedShiftsRefreshesOpensOneAndSwitchesToPaid()
    {
        using var run = Started.AtHome();
        run.Phone.Tap("My Shifts");

        var screen = Shown(run, "Upcoming accepted shifts");
        // Accepted (U) bookings in start order; the seeded data must hold exactly three.
        var accepted = run.Read(d => d.Bookings.Where(b => b.BookingStatus == BookingStatus.U).OrderBy(b => b.BookingStartDate).Select(b => b.BookingDisplayDate).ToList());
        Assert.Equal(3, accepted.Count);
        // The earliest sits under "My next shift", and the other two follow the "Upcoming accepted
        // shifts" heading in date order.
        Assert.True(screen.IndexOf("My next shift") < screen.IndexOf(accepted[0]));
        Assert.True(screen.IndexOf(accepted[0]) < screen.IndexOf("Upcoming accepted shifts"));
        Assert.True(screen.IndexOf("Upcoming accepted shifts") < screen.IndexOf(accepted[1]));
        Assert.True(screen.IndexOf(accepted[1]) < screen.IndexOf(accepted[2]));

        // Moving 1003 and then 1004 to S drops each from the list after a refresh. Only the third
        // remains, shown as "My next shift" with no Upcoming heading.
        foreach (var id in new[] { 1003, 1004 })
        {
            run.Read(d => Booking(d, id).BookingStatus = BookingStatus.S);
            Started.WhenEnabled(run.Phone.Refresh);
            screen = run.Phone.Screen();
            Assert.DoesNotContain(run.Read(d => Booking(d, id).BookingDisplayDate), screen);
        }
        Assert.Contains("My next shift", screen);
        Assert.DoesNotContain("Upcoming accepted shifts", screen);
        Assert.Contains(accepted[2], screen);

        // The remaining booking is expected to be 1005.
        run.Phone.Tap(accepted[2]);
        Assert.Contains(Day(run, 1005, 2), Shown(run, "BK-1005"));

        run.Phone.Back();
        // The Paid filter lists 1003 and 1004, which were set to S, and leaves out the one still
        // accepted.
        Started.WhenEnabled(() => run.Phone.Switch("Paid"));
        screen = Shown(run, run.Read(d => Booking(d, 1003).BookingDisplayDate));
        Assert.Contains(run.Read(d => Booking(d, 1004).BookingDisplayDate), screen);
        Assert.DoesNotContain(accepted[2], screen);
    }

    [Fact]
    public void AcceptThroughTheSheetThenRejectAnother()
    {
        using var run = Started.AtHome();
        run.Phone.Tap("Riverside Conference Centre");
        Assert.Contains(Day(run, 1001, 0), Shown(run, "BK-1001"));

        run.Phone.Tap("Accept");
        // The sheet's Accept stays disabled while any box is unticked. Two switches alone are not
        // enough, and "Accept all" ticks the rest so no "[ ]" box remains.
        var sheet = Shown(run, "Accept all");
        Assert.Contains("Accept (disabled)", sheet);
        run.Phone.Switch("I accept the pay rate of £12.50 per hour");
        run.Phone.Switch("I can work all the dates and times of this shift");
        Assert.Contains("Accept (disabled)", run.Phone.Screen());
        run.Phone.Tap("Accept all");
        Assert.DoesNotContain("[ ]", run.Phone.Screen());
        Assert.DoesNotContain("(disabled)", run.Phone.Screen());
        run.Phone.Tap("Accept");

        // Once 1001 is accepted, Home no longer lists it and the back end marks it U.
        var home = Shown(run, "Shifts available for you");
        Assert.DoesNotContain("Riverside Conference Centre", home);
        Assert.Equal(BookingStatus.U, run.Read(d => Booking(d, 1001).BookingStatus));

        run.Phone.Tap("Northgate Warehouse");
        Shown(run, "BK-1002");
        // Reject opens no sheet: Home returns to its empty message and 1002 becomes R.
        run.Phone.Tap("Reject");

        Assert.Contains("There are no new shifts available", Shown(run, "Home*"));
        Assert.Equal(BookingStatus.R, run.Read(d => Booking(d, 1002).BookingStatus));
    }

    [Fact]
    public void CancelTheWholeBookingThenChosenDatesWithAReason()
    {
        using var run = Started.AtHome();
        run.Phone.Tap("My Shifts");
        Shown(run, "My next shift");
        run.Phone.Tap("The Grand Hotel");
        Shown(run, "BK-1003");

        run.Phone.Tap("Cancel Shift");
        // The button stays disabled until a reason is typed into the reason entry.
        Assert.Contains("Cancel Shift (disabled)", Shown(run, "Reason for cancellation"));
        run.Phone.Type("Please give a reason", "Unwell");
        run.Phone.Tap("Cancel Shift");

        var list = Shown(run, "My next shift");
        Assert.DoesNotContain("The Grand Hotel", list);
        // Cancelling the whole booking sets it to F and stores the reason on every work date.
        var whole = run.Read(d => Booking(d, 1003));
        Assert.Equal(BookingStatus.F, whole.BookingStatus);
        Assert.All(whole.WorkDates, w => Assert.Equal("Unwell", w.CancelledReason));

        run.Phone.Tap("Northgate Warehouse");
        Shown(run, "BK-1005");
        run.Phone.Tap("Cancel Shift");
        Shown(run, "Cancel only the selected dates");
        run.Phone.Type("Please give a reason", "Family event");
        // Ticks the first and third work dates, found by their display text.
        run.Phone.Switch(Day(run, 1005, 0));
        run.Phone.Switch(Day(run, 1005, 2));
        run.Phone.Tap("Cancel Shift");

        Shown(run, "My next shift");
        var partial = run.Read(d => Booking(d, 1005));
        Assert.Equal(BookingStatus.U, partial.BookingStatus);
        // Only the two ticked dates are cancelled, and the booking itself stays U.
        Assert.Equal(new[] { true, false, true }, partial.WorkDates.Select(w => w.IsCancelled));
        run.Phone.Tap("Northgate Warehouse");
        Assert.Contains("Cancelled: Family event", Shown(run, "BK-1005"));
    }

    [Fact]
    public void PushReceivedCountsAndTappedOpensItsShiftOnceAlsoOnAColdStart()
    {
        using var run = Started.AtHome();
        Assert.Contains("<ic_notifications>  2", Shown(run, "Shifts available for you"));

        // The notification is added to the back end before the push arrives, and the received push
        // must raise the count from 2 to 3.
        run.Read(d => { d.Notifications.Add(new NotificationResponse { NotificationId = 9005, Title = "New shift", CreatedDate = DateTime.Now }); return 0; });
        run.Phone.PushReceived(new Dictionary<string, string> { ["ActionType"] = "ShiftAcceptRequest", ["RecordId"] = "1002", ["NotificationId"] = "9005" });
        run.Phone.WaitFor("<ic_notifications>  3");

        // Tapping the push opens booking 1002 and marks notification 9005 as read in the back end.
        run.Phone.PushTapped(new Dictionary<string, string> { ["ActionType"] = "ShiftAcceptRequest", ["RecordId"] = "1002", ["NotificationId"] = "9005" });
        Shown(run, "BK-1002");
        Assert.True(run.Read(d => d.Notifications.Single(n => n.NotificationId == 9005).IsRead));
        run.Phone.Back();
        // Going back must not reopen the details. A repeat tap for the same record, here without a
        // NotificationId, must also leave Home alone.
        Assert.DoesNotContain("Shift Details", Shown(run, "Home*"));
        run.Phone.PushTapped(new Dictionary<string, string> { ["ActionType"] = "ShiftAcceptRequest", ["RecordId"] = "1002" });
        Assert.DoesNotContain("Shift Details", Shown(run, "Home*"));

        // A cold-start tap opens booking 1004 while the app starts, and ShownWithout checks that
        // no screen along the way reads "went wrong".
        run.Phone.PushTapped(new Dictionary<string, string> { ["ActionType"] = "ShiftConfirmed", ["RecordId"] = "1004", ["NotificationId"] = "9002" }, coldStart: true);
        ShownWithout(run, "BK-1004", "went wrong");
        Assert.True(run.Read(d => d.Notifications.Single(n => n.NotificationId == 9002).IsRead));
        run.Phone.Back();
        Assert.DoesNotContain("Shift Details", Shown(run, "Home*"));
        // Switching tabs and back must not reopen the details either, and the phone must have
        // recorded no errors.
        run.Phone.Tap("My Shifts");
        run.Phone.Tap("Home");
        Assert.DoesNotContain("Shift Details", Shown(run, "Home*"));
        Assert.Empty(run.Phone.Errors);
    }

    // Bookings whose dates alone or whole alone can be cancelled are the job test's.
    [Fact]
    public void CancellationStartsWholeWhenBothTheDatesAndTheWholeBookingCanBeCancelled()
    {
        // The view model gets null dependencies, with only Profile and Shift set.
        var cancellation = new PartialShiftCancellationViewModel(null, null, null, null, null)
        {
            Profile = new Profile(),
            Shift = new BookingItem { CanCancelBookingDates = true, CanCancelBooking = true }
        };

        // Blocks on the async initializer, which must choose whole-booking cancellation when both
        // kinds are allowed.
        cancellation.OnInitializeViewModel().GetAwaiter().GetResult();

        Assert.False(cancellation.PartialCancellation);
    }
}

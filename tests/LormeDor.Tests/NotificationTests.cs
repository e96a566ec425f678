namespace LormeDor.Tests;

public class NotificationTests
{
    const string Bell = "<ic_notifications>";

    [Fact]
    public void NotificationsListOpensOneMarkedReadThenItsShiftAndMarksAllAsRead()
    {
        using var run = Started.AtHome();
        var phone = run.Phone;
        // The badge count follows the bell after two spaces, since views sharing a row are joined
        // that way on the text screen.
        phone.WaitFor($"{Bell}  {run.Read(d => d.UnreadCount)}");

        phone.Tap(Bell);
        var list = phone.WaitFor("Mark all as read");
        // An unread notification carries a New marker on its row.
        Assert.Contains("New shift available  New", list);
        phone.Tap("New shift available");
        var details = phone.WaitFor("Open shift");
        Assert.Contains("Event Steward at Riverside Conference Centre on Friday. Tap to accept.", details);
        // Opening the item must mark notification 9001 read in the back end's data, not only on
        // screen.
        Assert.True(run.Read(d => d.Notifications.Single(n => n.NotificationId == 9001).IsRead));

        phone.Tap("Open shift");
        Assert.Contains("BK-1001", phone.WaitFor("Shift Details"));
        phone.Back();
        phone.WaitFor("Open shift");
        phone.Back();
        phone.WaitFor("Mark all as read");
        phone.Tap("Mark all as read");
        // Once all are read, no row may still carry the New marker.
        Assert.DoesNotContain("  New", phone.WaitFor("Mark all as read\n"));
        Assert.Equal(0, run.Read(d => d.UnreadCount));
        phone.Back();
        // The bell now ends its line, so no count follows it.
        phone.WaitFor(Bell + "\n");
    }

    // 9003 was read already; the sample data holds two unread.
    [Fact]
    public void OpeningANotificationLeavesTheBackEndsUnreadCountOnTheBadge()
    {
        using var run = Started.AtHome();
        var phone = run.Phone;
        phone.Tap(Bell);

        phone.Tap("Shift updated");
        phone.WaitFor("Open shift");
        phone.Back();
        phone.WaitFor("Mark all as read");
        phone.Back();

        // The badge still reads 2, the back end's count, after going back home.
        phone.WaitFor($"{Bell}  2");
        Assert.Equal(2, run.Read(d => d.UnreadCount));
    }

    [Fact]
    public void ResumingTheAppReadsTheUnreadCountAgain()
    {
        using var run = Started.AtHome();
        run.Phone.WaitFor($"{Bell}  2");

        // Marking 9003 unread straight in the back end's data changes nothing on screen until
        // Resume makes the app read the count again, so 2 becomes 3.
        run.Read(d => d.Notifications.Single(n => n.NotificationId == 9003).IsRead = false);
        run.Phone.Resume();

        run.Phone.WaitFor($"{Bell}  3");
    }
}

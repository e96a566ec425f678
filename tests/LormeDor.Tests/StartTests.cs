/*
 * Checks how the app starts. Signed out, it shows the auth page; signed in, it syncs and shows
 * Home with every available client and the granted permissions. When the back end refuses the
 * token, the app ends on the auth page. After the sync, lists come from the local cache.
 */
namespace LormeDor.Tests;

public class StartTests
{
    [Fact]
    public void NotSignedInStartsOnTheAuthPage()
    {
        using var run = Started.SignedOut();

        var screen = run.Phone.WaitFor("Sign Up");

        Assert.Contains("Log In", screen);
    }

    [Fact]
    public void SignedInSyncsThenShowsHomeWithTheAvailableShifts()
    {
        using var run = Started.SignedIn();

        var screen = run.Phone.WaitFor("Alex");

        // Only status A counts as available; NotEmpty keeps the next check from passing on an
        // empty list.
        var available = run.Read(d => d.Bookings.Where(b => b.BookingStatus == IxdeDor.Core.Models.BookingStatus.A).Select(b => b.ClientName).ToList());
        Assert.NotEmpty(available);
        Assert.All(available, name => Assert.Contains(name, screen));
        // Home asks for each permission the app has not been granted; the phone's user grants it.
        Assert.Superset(new HashSet<string> { Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.Camera, Android.Manifest.Permission.PostNotifications },
            run.Phone.Run(() => Microsoft.Maui.ApplicationModel.Platform.CurrentActivity.GrantedPermissions.ToHashSet()));
    }

    [Fact]
    public void RefusedTokenEndsOnTheAuthPage()
    {
        // With no accepted tokens, the stored token is refused.
        using var run = Started.SignedIn(data => data.AcceptedTokens.Clear());

        var screen = run.Phone.WaitFor("Sign Up");

        Assert.Contains("Log In", screen);
    }

    [Fact]
    public void ListsComeFromTheCacheAfterTheSyncAndOfflineReadsTheMessage()
    {
        using var run = Started.SignedIn();
        run.Phone.WaitFor("Riverside Conference Centre");
        // The name changes in the back end after the sync, yet the Available list keeps the old
        // one, so the list is read from the cache.
        run.Read(d => d.Bookings.First(b => b.ClientName == "Riverside Conference Centre").ClientName = "Changed Venue");

        run.Phone.Tap("My Shifts");
        run.Phone.WaitFor("My next shift");
        Started.WhenEnabled(() => run.Phone.Tap("Available"));
        var screen = run.Phone.WaitFor("Riverside Conference Centre");
        Assert.DoesNotContain("Changed Venue", screen);

        run.Phone.Tap("Home");
        run.Phone.Offline();
        run.Phone.Refresh();
        run.Phone.WaitFor("No Internet Connection");
    }
}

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

        var available = run.Read(d => d.Bookings.Where(b => b.BookingStatus == IxdeDor.Core.Models.BookingStatus.A).Select(b => b.ClientName).ToList());
        Assert.NotEmpty(available);
        Assert.All(available, name => Assert.Contains(name, screen));
    }

    [Fact]
    public void RefusedTokenEndsOnTheAuthPage()
    {
        using var run = Started.SignedIn(data => data.AcceptedTokens.Clear());

        var screen = run.Phone.WaitFor("Sign Up");

        Assert.Contains("Log In", screen);
    }
}

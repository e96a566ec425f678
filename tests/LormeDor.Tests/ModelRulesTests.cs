/*
 * Checks three model rules with fixed inputs: the text of a work date's total time, when holiday
 * pay may be requested, and the sign-in authority built from B2C settings.
 */
using IxdeDor.Core.Models;

namespace LormeDor.Tests;

public class ModelRulesTests
{
    /// <summary>
    /// First row: 08:00 to 16:30 is 510 minutes, less a 30 minute break gives 480, shown as 8 h 0
    /// min. Second row: 22:00 to 06:00 crosses midnight and still expects 0 h 0 min, so an
    /// overnight span is not wrapped round to 8 hours.
    /// </summary>
    [Theory]
    [InlineData("08:00", "16:30", 30, "8 h 0 min")]
    [InlineData("22:00", "06:00", 0, "0 h 0 min")]
    public void TotalTimeIsFinishLessStartLessBreakAndNeverNegative(string start, string finish, int breakMinutes, string expected)
    {
        var date = new TimesheetWorkDate
        {
            StartTimeObject = TimeSpan.Parse(start),
            FinishTimeObject = TimeSpan.Parse(finish),
            BreakTimeObject = TimeSpan.FromMinutes(breakMinutes)
        };

        Assert.Equal(expected, date.TotalTime);
    }

    /// <summary>
    /// Only the first row expects true: more accrued than paid in the current year. Paid above
    /// accrued, or the same totals a year back, give false.
    /// </summary>
    [Theory]
    [InlineData(150, 100, 0, true)]
    [InlineData(100, 150, 0, false)]
    [InlineData(150, 100, -1, false)]
    public void RequestHolidayPayEnabledFollowsTotalsAndCalendarYear(double accrued, double paid, int yearOffset, bool expected)
    {
        // The year is built from DateTime.Now, so the rows hold in whatever year the test runs.
        var group = new HolidayPayGroup { TaxYear = DateTime.Now.Year + yearOffset, TotalAccruedAmount = accrued, TotalPaidAmount = paid };

        Assert.Equal(expected, group.RequestHolidayPayEnabled);
    }

    [Fact]
    public void AuthoritySignInJoinsInstanceDomainAndPolicy()
    {
        var settings = new ClientB2CSettings { Instance = "https://login.example.com", Domain = "tenant.example.com", SignInPolicy = "B2C_1_signin" };

        // The expected authority is Instance, then tfp, Domain and SignInPolicy, joined by
        // slashes.
        Assert.Equal("https://login.example.com/tfp/tenant.example.com/B2C_1_signin", settings.AuthoritySignIn);
    }
}

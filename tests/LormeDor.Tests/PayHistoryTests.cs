/*
 * Checks the pay history page against the back end: OnPayHistory signs in and opens the page, and
 * Sent asks the back end directly, so what the screen shows can be compared with what was sent.
 * The tests cover the totals, PDF download, refresh, holiday pay requests and grouping by tax
 * year.
 */
using IxdeDor.Core.Models;
using LormeDor.ViewModels;
using Newtonsoft.Json;

namespace LormeDor.Tests;

public class PayHistoryTests
{
    /// <summary>
    /// Waits for Home before tapping and for Download before returning, so each test begins with
    /// the list drawn; arrange, when given, is handed on to Started.SignedIn.
    /// </summary>
    static Started OnPayHistory(Action<Backend.BackendData> arrange = null)
    {
        var run = Started.SignedIn(arrange);
        run.Phone.WaitFor("Home");
        run.Phone.Tap("Pay History");
        run.Phone.WaitFor("Download");
        return run;
    }

    // What the back end sends for the app's request, the payslips of the last 10 weeks.
    static async Task<PayHistoryResponse> Sent(Started run)
    {
        using var http = new HttpClient();
        // Authorises with the first of the back end's accepted tokens.
        http.DefaultRequestHeaders.Authorization = new("Bearer", run.Read(d => d.AcceptedTokens[0]));
        var answer = await http.PostAsync(run.Server.Urls.First() + "/api/pay-history/pay", new StringContent("{\"Weeks\":10}"));
        return JsonConvert.DeserializeObject<PayHistoryResponse>(await answer.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task PayListShowsTotalsDownloadSavesTheBackEndsPdfAndRefreshReloads()
    {
        using var run = OnPayHistory();
        var sent = await Sent(run);
        // The first item sent is looked up in the back end's own data, so the test can change that
        // record later and see the change after a refresh.
        var latest = run.Read(d => d.Payslips.Single(p => p.PayslipId == sent.Items.First().PayslipId));

        var screen = run.Phone.Screen();
        // The totals share one row, labels and values joined by two spaces; net pay uses N2, two
        // decimals with group separators, so 1234.5 reads £1,234.50.
        Assert.Contains($"Tax Year  {DateTime.Today.Year}  Hours Worked  {sent.TotalHoursWorkedForCurrentTaxYear}  Net Pay  £{sent.TotalNetPayForCurrentTaxYear:N2}", screen);
        Assert.Contains($"Pay Period:  {latest.PayPeriod}", screen);

        run.Phone.Tap("Download");
        run.Phone.WaitFor("File Downloaded");
        // The file is named by the payslip id in the phone's downloads folder and must hold
        // exactly the bytes the back end makes for that payslip.
        var saved = File.ReadAllBytes(Path.Combine(run.Phone.DownloadsDir, $"{latest.PayslipId}.pdf"));
        Assert.Equal(run.Read(d => d.PayslipPdf(latest)), saved);
        run.Phone.Tap("Close");

        // The new net pay shows only after Refresh reloads the list.
        run.Read(d => latest.NetPay = 99.99);
        run.Phone.Refresh();
        run.Phone.WaitFor("£99.99");
    }

    [Fact]
    public void RequestHolidayPayIsRecordedByTheBackEndAndReadsSuccess()
    {
        using var run = OnPayHistory();

        run.Phone.Tap("Show Holiday Pay");
        run.Phone.WaitFor("Available to pay:");
        run.Phone.Tap("Request Holiday Pay");

        run.Phone.WaitFor("Your request has been successfully sent.");
        // Exactly one request is recorded, dated today.
        Assert.Equal([DateTime.Today], run.Read(d => d.HolidayPayRequests.Select(r => r.RequestDate.Date).ToList()));

        run.Phone.Tap("Close");
        // Going back to the list is confirmed by its Download button.
        run.Phone.Tap("Show Pay History");
        run.Phone.WaitFor("Download");
    }

    [Fact]
    public async Task PayslipsAreGroupedByTaxYearInTheOrderEachYearFirstAppears()
    {
        // A late payslip of the earlier tax year, paid last, comes first from the back end.
        using var run = OnPayHistory(d => d.Payslips.OrderByDescending(p => p.PayrollDate).First().TaxYear = DateTime.Today.Year - 1);
        // The arranged data must give two tax years with the earlier one first from the back end,
        // or the comparison below would prove nothing.
        var items = (await Sent(run)).Items.ToList();
        var years = items.Select(p => p.TaxYear).Distinct().ToList();
        Assert.Equal(2, years.Count);
        Assert.True(years[0] < years[1]);
        // Each expected line is a year and its payslip ids in the back end's order, for example
        // 2023: 7 then 2024: 1,2,3.
        var expected = years.Select(y => $"{y}: {string.Join(",", items.Where(p => p.TaxYear == y).Select(p => p.PayslipId))}");

        var page = run.Phone.CurrentPage;
        // The grouped list is read from the page's view model through Phone.Run, one line per
        // group made of its Title and the ids in it.
        var groups = run.Phone.Run(() => ((PayHistoryViewModel)page.BindingContext).CurrentHistory
            .Select(g => $"{g.Title}: {string.Join(",", g.Select(p => p.PayslipId))}").ToList());

        Assert.Equal(expected, groups);
        var screen = run.Phone.Screen();
        // The earlier year's header must also be drawn above the later one's.
        Assert.True(screen.IndexOf($"Tax Year {years[0]}") < screen.IndexOf($"Tax Year {years[1]}"));
    }
}

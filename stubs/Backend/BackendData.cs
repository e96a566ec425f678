// Stands in for the agency back end's database: the live data of the back-end stand-in, loaded from sampledata.json.
using System.Text;
using System.Text.RegularExpressions;
using IxdeDor.Core.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Backend;

public class SignUpCandidate
{
    public string Email { get; set; }
    public string CandCode { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public bool Registered { get; set; }
}

public class Registration
{
    public string VerificationId { get; set; }
    public string Email { get; set; }
    public string CandCode { get; set; }
    public string PasswordHash { get; set; }
    public DateTime RegisteredDate { get; set; }
}

public class UploadedFile
{
    public string ContentType { get; set; }
    public byte[] Bytes { get; set; }
}

public class BackendData
{
    public static readonly JsonSerializerSettings Json = new() { Converters = { new StringEnumConverter() } };

    public object Sync { get; } = new();
    public DateTime AnchorDate { get; set; }
    public List<string> AcceptedTokens { get; set; } = new();
    public Profile Profile { get; set; }
    public List<BookingItem> Bookings { get; set; } = new();
    public List<TimesheetItem> Timesheets { get; set; } = new();
    public List<PayHistoryItem> Payslips { get; set; } = new();
    public List<HolidayPayGroup> HolidayPay { get; set; } = new();
    public List<NotificationResponse> Notifications { get; set; } = new();
    public List<ExpiryDocumentItem> ExpiryDocuments { get; set; } = new();
    public List<SignUpCandidate> Candidates { get; set; } = new();
    public Dictionary<string, SignUpCandidate> Verifications { get; set; } = new();
    public List<Registration> Registrations { get; set; } = new();
    public List<DeviceRegistrationParams> Devices { get; set; } = new();
    public List<RequestHolidayPayParams> HolidayPayRequests { get; set; } = new();
    public List<string> DeletedUsers { get; set; } = new();
    public Dictionary<string, UploadedFile> Files { get; set; } = new();

    public int UnreadCount => Notifications.Count(n => !n.IsRead);

    // Dates in the file are written around AnchorDate; they move with today so that future shifts stay in the future.
    public static BackendData Load(string path)
    {
        var root = JObject.Parse(File.ReadAllText(path));
        var anchor = DateTime.Parse((string)root["AnchorDate"]);
        var days = (DateTime.Today - anchor.Date).Days;
        var years = DateTime.Today.Year - anchor.Year;
        foreach (var value in root.Descendants().OfType<JValue>().ToList())
        {
            var name = (value.Parent as JProperty)?.Name;
            if (name == "TaxYear" && value.Type == JTokenType.Integer)
                value.Value = (long)value + years;
            else if (value.Type == JTokenType.Date && name != "DateOfBirth" && name != "AnchorDate")
                value.Value = ((DateTime)value.Value).AddDays(days);
        }
        var data = root.ToObject<BackendData>(JsonSerializer.Create(Json));
        foreach (var file in root["Photos"]?.Children<JProperty>() ?? [])
            data.Files[file.Name] = new UploadedFile { ContentType = "image/png", Bytes = Convert.FromBase64String((string)file.Value) };
        data.Bookings.ForEach(Normalize);
        data.Timesheets.ForEach(Normalize);
        foreach (var group in data.HolidayPay)
            group.TotalRecords = group.Items?.Count() ?? 0;
        return data;
    }

    static string Time(int h, int m) => $"{h:00}:{m:00}";

    static decimal Hours(int sh, int sm, int fh, int fm, int bh, int bm)
    {
        var minutes = fh * 60 + fm - (sh * 60 + sm);
        if (minutes <= 0) minutes += 24 * 60;
        return Math.Max(0, minutes - bh * 60 - bm) / 60m;
    }

    public static void Normalize(BookingItem b)
    {
        var dates = b.WorkDates.OrderBy(d => d.BookingDate).ToList();
        foreach (var d in dates)
        {
            d.BookingCode = b.BookingCode;
            d.StartTime = Time(d.StartTimeHours, d.StartTimeMinutes);
            d.FinishTime = Time(d.FinishTimeHours, d.FinishTimeMinutes);
            d.TotalHours = Hours(d.StartTimeHours, d.StartTimeMinutes, d.FinishTimeHours, d.FinishTimeMinutes, d.BreakHours, d.BreakMinutes);
            d.DisplayBookingDate = d.BookingDate.ToString("ddd dd MMM yyyy");
            d.IsFirst = d == dates[0];
            d.IsLast = d == dates[^1];
        }
        b.WorkDates = new(dates);
        var first = dates[0];
        var last = dates[^1];
        b.BookingStartDate = first.BookingDate;
        b.BookingFinishDate = last.BookingDate;
        b.BookingStartTime = first.StartTime;
        b.BookingFinishTime = last.FinishTime;
        b.BookingDisplayDate = $"{first.BookingDate:dd/MM/yyyy} {first.StartTime} - {last.BookingDate:dd/MM/yyyy} {last.FinishTime}";
        b.TotalPay = Math.Round(b.PayRate * dates.Where(d => !d.IsCancelled).Sum(d => d.TotalHours), 2);
        b.CanAcceptBooking = b.CanRejectBooking = b.BookingStatus == BookingStatus.A;
        // An accepted booking with one future date left is cancelled whole; with more, date by date.
        foreach (var d in dates)
            d.CanCancel = b.BookingStatus == BookingStatus.U && !d.IsCancelled && d.BookingDate.Date > DateTime.Today;
        var open = dates.Count(d => d.CanCancel);
        b.CanCancelBooking = open == 1;
        b.CanCancelBookingDates = open > 1;
    }

    public static void Normalize(TimesheetItem t)
    {
        var dates = t.WorkDates.OrderBy(d => d.BookingDate).ToList();
        foreach (var d in dates)
        {
            d.BookingCode = t.BookingCode;
            d.CandCode = t.CandidateCode;
            d.StartTime = Time(d.StartTimeHours, d.StartTimeMinutes);
            d.FinishTime = Time(d.FinishTimeHours, d.FinishTimeMinutes);
            d.BreakTime = Time(d.BreakHours, d.BreakMinutes);
            d.TotalHours = Hours(d.StartTimeHours, d.StartTimeMinutes, d.FinishTimeHours, d.FinishTimeMinutes, d.BreakHours, d.BreakMinutes);
            d.DisplayBookingDate = d.BookingDate.ToString("ddd dd MMM yyyy");
            d.IsFirst = d == dates[0];
            d.IsLast = d == dates[^1];
        }
        t.WorkDates = new(dates);
        var first = dates[0];
        var last = dates[^1];
        t.BookingStartDate = first.BookingDate;
        t.BookingFinishDate = last.BookingDate;
        t.BookingStartTime = first.StartTime;
        t.BookingFinishTime = last.FinishTime;
        t.BookingComputedStartDate = first.BookingDate.Date.AddHours(first.StartTimeHours).AddMinutes(first.StartTimeMinutes);
        t.BookingComputedFinishDate = last.BookingDate.Date.AddHours(last.FinishTimeHours).AddMinutes(last.FinishTimeMinutes);
        t.BookingDisplayDate = $"{first.BookingDate:dd/MM/yyyy} {first.StartTime} - {last.BookingDate:dd/MM/yyyy} {last.FinishTime}";
        t.TotalHours = dates.Where(d => !d.IsCancelled).Sum(d => d.TotalHours);
        t.TotalPay = Math.Round(t.TotalHours * t.PayRate, 2);
    }

    public byte[] PayslipPdf(PayHistoryItem p)
    {
        var c = Profile.CandidateDetails;
        string[] lines =
        [
            $"Payslip {p.PayslipId}",
            $"Employee: {c.FirstName} {c.LastName} ({c.CandCode})",
            $"NI number: {c.NiNumber}",
            $"Tax year: {p.TaxYear}",
            $"Pay period: {p.PayPeriod}",
            $"Payroll date: {p.PayrollDate:dd/MM/yyyy}",
            $"Hours worked: {p.HoursWorked:0.00}",
            $"Gross pay: GBP {p.GrossPay:0.00}",
            $"Net pay: GBP {p.NetPay:0.00}",
        ];
        var text = new StringBuilder("BT /F1 12 Tf 16 TL 60 780 Td");
        foreach (var line in lines)
            text.Append(" (").Append(Regex.Replace(line, @"[()\\]", @"\$0")).Append(") Tj T*");
        text.Append(" ET");
        string[] objects =
        [
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            $"<< /Length {text.Length} >>\nstream\n{text}\nendstream",
        ];
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets)
            pdf.Append($"{offset:0000000000} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }
}

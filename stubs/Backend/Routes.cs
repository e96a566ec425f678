// Stands in for the agency back end's HTTP API: every route the app's ApiService calls, working on BackendData.
using System.Security.Cryptography;
using System.Text;
using IxdeDor.Core.Models;
using Newtonsoft.Json;

namespace Backend;

static class Routes
{
    static readonly string[] Anonymous = ["/account/verify-user", "/account/register-user", "/profile/photos/"];

    static IResult Json(object value, int status = 200) =>
        Results.Content(JsonConvert.SerializeObject(value, BackendData.Json), "application/json", Encoding.UTF8, status);

    static async Task<T> Body<T>(HttpRequest request)
    {
        using var reader = new StreamReader(request.Body);
        return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync(), BackendData.Json);
    }

    static T Fail<T>(string message) where T : BaseResponse, new() => new() { ErrorMessages = [message] };

    static IResult NotFound(string message) => Json(Fail<BaseResponse>(message), 404);

    public static void Map(WebApplication app)
    {
        var data = app.Services.GetRequiredService<BackendData>();

        app.Use(async (context, next) =>
        {
            var header = context.Request.Headers.Authorization.ToString();
            var token = header.StartsWith("Bearer ") ? header[7..].Trim() : null;
            bool accepted;
            lock (data.Sync) accepted = token != null && data.AcceptedTokens.Contains(token);
            var path = context.Request.Path.Value ?? "";
            if (!accepted && !Anonymous.Any(a => path.StartsWith(BackendHost.Prefix + a)))
            {
                context.Response.StatusCode = 401;
                // As an authentication layer answers: plain text, not a response model.
                context.Response.ContentType = "text/plain";
                await context.Response.WriteAsync(token == null ? "No access token was sent." : "The access token is not accepted.");
                return;
            }
            await next();
        });

        var api = app.MapGroup(BackendHost.Prefix);

        // Bookings
        api.MapPost("/bookings/by-filter", async (HttpRequest r) =>
        {
            var p = await Body<BookingsParams>(r);
            lock (data.Sync)
            {
                var items = data.Bookings.Where(b => p?.BookingType == null || b.BookingStatus.ToString() == p.BookingType)
                    .OrderBy(b => b.BookingStartDate).ToList();
                return Json(new BookingsResponse { IsSuccessful = true, Items = items, TotalRecords = items.Count, UnreadPushNotificationsCount = data.UnreadCount });
            }
        });

        api.MapGet("/bookings/{id:int}", (int id) =>
        {
            lock (data.Sync)
            {
                var booking = data.Bookings.FirstOrDefault(b => b.BookingId == id);
                return booking == null ? NotFound("Booking not found.") : Json(new BookingDetailsResponse { IsSuccessful = true, Booking = booking });
            }
        });

        api.MapPost("/bookings/accept", async (HttpRequest r) =>
        {
            var p = await Body<BookingActionParams>(r);
            lock (data.Sync)
            {
                var b = data.Bookings.FirstOrDefault(x => x.BookingId == p?.BookingId);
                if (b == null) return NotFound("Booking not found.");
                if (!b.CanAcceptBooking) return Json(Fail<BaseResponse>("This shift can no longer be accepted."));
                b.BookingStatus = BookingStatus.U;
                b.ConfirmedDate = DateTime.Now;
                BackendData.Normalize(b);
                return Json(new BaseResponse { IsSuccessful = true });
            }
        });

        api.MapPost("/bookings/reject", async (HttpRequest r) =>
        {
            var p = await Body<BookingActionParams>(r);
            lock (data.Sync)
            {
                var b = data.Bookings.FirstOrDefault(x => x.BookingId == p?.BookingId);
                if (b == null) return NotFound("Booking not found.");
                if (!b.CanRejectBooking) return Json(Fail<BaseResponse>("This shift can no longer be rejected."));
                b.BookingStatus = BookingStatus.R;
                b.RejectedDate = DateTime.Now;
                b.RejectedReason = p.CancelledReason;
                BackendData.Normalize(b);
                return Json(new BaseResponse { IsSuccessful = true });
            }
        });

        api.MapPost("/bookings/cancel", async (HttpRequest r) =>
        {
            var p = await Body<BookingActionParams>(r);
            lock (data.Sync)
            {
                var b = data.Bookings.FirstOrDefault(x => x.BookingId == p?.BookingId);
                if (b == null) return NotFound("Booking not found.");
                if (string.IsNullOrWhiteSpace(p.CancelledReason)) return Json(Fail<BaseResponse>("A reason for the cancellation is required."));
                if (!b.CanCancelBooking && !b.CanCancelBookingDates) return Json(Fail<BaseResponse>("This shift cannot be cancelled."));
                foreach (var d in b.WorkDates.Where(d => !d.IsCancelled))
                    (d.IsCancelled, d.CancelledDate, d.CancelledReason) = (true, DateTime.Now, p.CancelledReason);
                b.BookingStatus = BookingStatus.F;
                BackendData.Normalize(b);
                return Json(new BaseResponse { IsSuccessful = true });
            }
        });

        api.MapPost("/bookings/cancel-dates", async (HttpRequest r) =>
        {
            var p = await Body<DatesCancellationParams>(r);
            lock (data.Sync)
            {
                var b = data.Bookings.FirstOrDefault(x => x.BookingId == p?.BookingId);
                if (b == null) return NotFound("Booking not found.");
                if (string.IsNullOrWhiteSpace(p.CancelledReason)) return Json(Fail<BaseResponse>("A reason for the cancellation is required."));
                var ids = p.CancelledDateRecordIds?.ToList() ?? [];
                var dates = b.WorkDates.Where(d => ids.Contains(d.RecordId)).ToList();
                if (ids.Count == 0 || dates.Count != ids.Distinct().Count() || dates.Any(d => !d.CanCancel))
                    return Json(Fail<BaseResponse>("The chosen dates cannot be cancelled."));
                foreach (var d in dates)
                    (d.IsCancelled, d.CancelledDate, d.CancelledReason) = (true, DateTime.Now, p.CancelledReason);
                if (b.WorkDates.All(d => d.IsCancelled)) b.BookingStatus = BookingStatus.F;
                BackendData.Normalize(b);
                return Json(new BaseResponse { IsSuccessful = true });
            }
        });

        // Timesheets
        api.MapPost("/timesheets/by-filter", async (HttpRequest r) =>
        {
            var p = await Body<TimesheetsParams>(r);
            lock (data.Sync)
            {
                var items = data.Timesheets.Where(t => p?.TimesheetType == null || t.TimesheetStatus.ToString() == p.TimesheetType)
                    .OrderByDescending(t => t.BookingStartDate).ToList();
                return Json(new TimesheetsResponse { IsSuccessful = true, Items = items, TotalRecords = items.Count, UnreadPushNotificationsCount = data.UnreadCount });
            }
        });

        api.MapGet("/timesheets/{bookingId:int}", (int bookingId) =>
        {
            lock (data.Sync)
            {
                var t = data.Timesheets.FirstOrDefault(x => x.BookingId == bookingId);
                return t == null ? NotFound("Timesheet not found.") : Json(new TimesheetDetailsResponse { IsSuccessful = true, Timesheet = t });
            }
        });

        api.MapPost("/timesheets/update-hours", async (HttpRequest r) =>
        {
            var p = await Body<UpdateTimesheetHourParams>(r);
            lock (data.Sync)
            {
                var t = data.Timesheets.FirstOrDefault(x => x.BookingId == p?.BookingId);
                if (t == null) return NotFound("Timesheet not found.");
                if (!t.CanUpdateTimesheetHours) return Json(Fail<TimesheetDetailsResponse>("The hours of this timesheet can no longer be changed."));
                var changes = p.ChangedDates?.ToList() ?? [];
                var dates = changes.Select(c => t.WorkDates.FirstOrDefault(d => d.RecordId == c.RecordId)).ToList();
                if (changes.Count == 0 || dates.Any(d => d == null || d.IsCancelled))
                    return Json(Fail<TimesheetDetailsResponse>("The changed dates do not belong to this timesheet."));
                if (changes.Any(c => c.StartTimeHours is < 0 or > 23 || c.FinishTimeHours is < 0 or > 23 || c.StartTimeMinutes is < 0 or > 59
                                     || c.FinishTimeMinutes is < 0 or > 59 || c.BreakTime is < 0 or > 120))
                    return Json(Fail<TimesheetDetailsResponse>("The times sent are not valid."));
                for (var i = 0; i < changes.Count; i++)
                {
                    var (c, d) = (changes[i], dates[i]);
                    (d.StartTimeHours, d.StartTimeMinutes, d.FinishTimeHours, d.FinishTimeMinutes) = (c.StartTimeHours, c.StartTimeMinutes, c.FinishTimeHours, c.FinishTimeMinutes);
                    (d.BreakHours, d.BreakMinutes, d.UpdatedByCandidate) = (c.BreakTime / 60, c.BreakTime % 60, true);
                }
                BackendData.Normalize(t);
                return Json(new TimesheetDetailsResponse { IsSuccessful = true, Timesheet = t });
            }
        });

        // Pay history
        api.MapPost("/pay-history/pay", async (HttpRequest r) =>
        {
            var p = await Body<PayHistoryParams>(r);
            lock (data.Sync)
            {
                // The payslips of the last Weeks weeks; the totals are those of the whole current tax year.
                var all = data.Payslips.OrderByDescending(x => x.PayrollDate).ToList();
                var items = all.Where(x => x.PayrollDate >= DateTime.Today.AddDays(-7 * (p?.Weeks ?? 0))).ToList();
                var current = all.Where(x => x.TaxYear == DateTime.Today.Year).ToList();
                var last = all.FirstOrDefault();
                return Json(new PayHistoryResponse
                {
                    IsSuccessful = true,
                    Items = items,
                    TotalRecords = items.Count,
                    TotalHoursWorkedForCurrentTaxYear = current.Sum(x => x.HoursWorked),
                    TotalNetPayForCurrentTaxYear = current.Sum(x => x.NetPay),
                    LastCompletedPayrollPayPeriod = last == null ? null : new() { PayPeriod = last.PayPeriod, TaxYear = last.TaxYear, PayrollDate = last.PayrollDate },
                });
            }
        });

        api.MapGet("/pay-history/pay/{payslipId:int}/download", (int payslipId) =>
        {
            lock (data.Sync)
            {
                var payslip = data.Payslips.FirstOrDefault(x => x.PayslipId == payslipId);
                return payslip == null ? NotFound("Payslip not found.") : Results.File(data.PayslipPdf(payslip), "application/pdf", $"{payslipId}.pdf");
            }
        });

        api.MapPost("/pay-history/holiday-pay", async (HttpRequest r) =>
        {
            var p = await Body<HolidayPayParams>(r);
            lock (data.Sync)
            {
                var groups = data.HolidayPay.Where(g => p?.TaxYear == null || g.TaxYear == p.TaxYear).ToList();
                return Json(new HolidayPayHistoryResponse { IsSuccessful = true, Items = groups, TotalRecords = groups.Count });
            }
        });

        api.MapPost("/pay-history/holiday-pay-request", async (HttpRequest r) =>
        {
            var p = await Body<RequestHolidayPayParams>(r);
            lock (data.Sync)
            {
                if (p == null) return Json(Fail<BaseResponse>("The request date is missing."));
                data.HolidayPayRequests.Add(p);
                return Json(new BaseResponse { IsSuccessful = true });
            }
        });

        // Profile
        api.MapGet("/profile", () =>
        {
            lock (data.Sync) return Json(new ProfileResponse { IsSuccessful = true, Profile = data.Profile });
        });

        api.MapPut("/profile/update", async (HttpRequest r) =>
        {
            var p = await Body<UpdateProfileParams>(r);
            lock (data.Sync)
            {
                if (p == null) return Json(Fail<ProfileResponse>("No profile fields were sent."));
                var c = data.Profile.CandidateDetails;
                c.SocialNetworkProfileUrl = p.SocialNetworkProfileUrl;
                c.CandidateProfileSummary = p.CandidateProfileSummary;
                c.EmergencyContactName = p.EmergencyContactName;
                c.EmergencyContactRelationship = p.EmergencyContactRelationship;
                c.EmergencyContactPhone = p.EmergencyContactPhone;
                return Json(new ProfileResponse { IsSuccessful = true, Profile = data.Profile });
            }
        });

        api.MapPost("/profile/upload-photo", async (HttpRequest r) =>
        {
            var file = r.HasFormContentType ? (await r.ReadFormAsync()).Files.FirstOrDefault() : null;
            if (file == null || file.Length == 0) return Json(Fail<FileUploadResponse>("No file was sent."));
            using var bytes = new MemoryStream();
            await file.CopyToAsync(bytes);
            var extension = Path.GetExtension(file.FileName);
            var name = $"{Guid.NewGuid():N}{(string.IsNullOrEmpty(extension) ? ".png" : extension)}";
            var url = $"{r.Scheme}://{r.Host}{BackendHost.Prefix}/profile/photos/{name}";
            lock (data.Sync)
            {
                data.Files[name] = new UploadedFile { ContentType = file.ContentType ?? "application/octet-stream", Bytes = bytes.ToArray() };
                data.Profile.ProfilePictureUrl = new Uri(url);
            }
            return Json(new FileUploadResponse { IsSuccessful = true, ProfilePictureUrl = url });
        });

        api.MapGet("/profile/photos/{name}", (string name) =>
        {
            lock (data.Sync)
                return data.Files.TryGetValue(name, out var f) ? Results.File(f.Bytes, f.ContentType) : NotFound("File not found.");
        });

        // Account
        api.MapPost("/account/verify-user", async (HttpRequest r) =>
        {
            var p = await Body<VerifyUserParams>(r);
            lock (data.Sync)
            {
                var c = data.Candidates.FirstOrDefault(c =>
                    string.Equals(c.Email, p?.Email?.Trim(), StringComparison.OrdinalIgnoreCase)
                    && string.Equals(c.CandCode, p.CandCode?.Trim(), StringComparison.OrdinalIgnoreCase)
                    && (p.DateOfBirth == null || c.DateOfBirth == null || c.DateOfBirth.Value.Date == p.DateOfBirth.Value.Date));
                if (c == null)
                    return Json(Fail<VerificationResponse>("We could not find a worker with these details. Please check your e-mail, candidate code and date of birth."));
                if (c.Registered)
                    return Json(Fail<VerificationResponse>("An account already exists for these details. Please log in."));
                var id = Guid.NewGuid().ToString();
                data.Verifications[id] = c;
                return Json(new VerificationResponse { IsSuccessful = true, VerificationId = id });
            }
        });

        api.MapPost("/account/register-user", async (HttpRequest r) =>
        {
            var p = await Body<CreatePasswordParams>(r);
            lock (data.Sync)
            {
                if (p?.VerificationId == null || !data.Verifications.TryGetValue(p.VerificationId, out var c))
                    return Json(Fail<BaseResponse>("Your verification has expired. Please verify your details again."));
                if (string.IsNullOrEmpty(p.Password) || p.Password != p.ConfirmPassword)
                    return Json(Fail<BaseResponse>("The passwords do not match."));
                c.Registered = true;
                data.Verifications.Remove(p.VerificationId);
                data.Registrations.Add(new Registration
                {
                    VerificationId = p.VerificationId,
                    Email = c.Email,
                    CandCode = c.CandCode,
                    PasswordHash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(p.Password))),
                    RegisteredDate = DateTime.Now,
                });
                return Json(new BaseResponse { IsSuccessful = true });
            }
        });

        api.MapPost("/account/remove-user", async (HttpRequest r) =>
        {
            var p = await Body<DeletionParams>(r);
            lock (data.Sync)
            {
                if (p?.UserObjectId == null || p.UserObjectId != data.Profile.UserObjectId)
                    return Json(Fail<BaseResponse>("The account was not found."));
                data.DeletedUsers.Add(p.UserObjectId);
                data.Candidates.RemoveAll(c => c.CandCode == data.Profile.CandidateDetails.CandCode);
                return Json(new BaseResponse { IsSuccessful = true });
            }
        });

        api.MapPost("/account/set-device", async (HttpRequest r) =>
        {
            var p = await Body<DeviceRegistrationParams>(r);
            lock (data.Sync)
            {
                if (string.IsNullOrEmpty(p?.DeviceToken)) return Json(Fail<BaseResponse>("The device token is missing."));
                data.Devices.RemoveAll(d => d.DeviceToken == p.DeviceToken);
                data.Devices.Add(p);
                return Json(new BaseResponse { IsSuccessful = true });
            }
        });

        // Notifications
        api.MapGet("/push-notifications", () =>
        {
            lock (data.Sync)
                return Json(new NotificationsResponse { IsSuccessful = true, Items = data.Notifications.OrderByDescending(n => n.CreatedDate).ToList() });
        });

        api.MapPost("/push-notifications/mark-as-read", async (HttpRequest r) =>
        {
            var p = await Body<NotificationActionParams>(r);
            lock (data.Sync)
            {
                var id = p?.NotificationId;
                var targets = data.Notifications.Where(n => id == null ? !n.IsRead : n.NotificationId == id).ToList();
                if (id != null && targets.Count == 0)
                    return Json(Fail<NotificationActionResponse>("Notification not found."));
                var affected = targets.Count(n => !n.IsRead);
                targets.ForEach(n => n.IsRead = true);
                return Json(new NotificationActionResponse { IsSuccessful = true, RecordsAffected = affected, UnreadPushNotificationsCount = data.UnreadCount });
            }
        });

        api.MapGet("/push-notifications/count-unread", () =>
        {
            lock (data.Sync) return Json(new NotificationCountResponse { IsSuccessful = true, Count = data.UnreadCount });
        });

        // Documents
        api.MapGet("/candidate-document/expiry", () =>
        {
            lock (data.Sync)
            {
                var items = data.ExpiryDocuments.OrderBy(d => d.ExpiryDate).ToList();
                return Json(new ExpiryDocumentsResponse { IsSuccessful = true, Items = items, TotalRecords = items.Count });
            }
        });
    }
}

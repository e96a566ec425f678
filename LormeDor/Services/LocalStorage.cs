/*
 * Keeps a local LiteDB cache of bookings, timesheets, pay and holiday pay history, notifications,
 * the user profile and expiry documents, with one collection per kind and, for bookings and
 * timesheets, one collection per status. The constructor only stores the file path, so Init must
 * run before any other method. Without it the collections are null: some methods check for that
 * and return null early, and the rest throw inside their try blocks, where the error is tracked.
 * Status-filtered methods share one mapping from filter value to collection. Most failures go to
 * Crashes.TrackError and are swallowed, so callers get null or nothing instead of an exception.
 */
using IxdeDor.Core.Models;
using LiteDB;
using LormeDor.Common;
using Microsoft.AppCenter.Crashes;

namespace LormeDor.Services;

public class LocalStorage : ILocalStorage
{
    /// <summary>
    /// Opened by Init and disposed only in ClearData; the empty Dispose method leaves it open.
    /// </summary>
    private LiteDatabase db;
    private string _path;
    private ILiteCollection<BookingItem> _availableBookings;
    private ILiteCollection<BookingItem> _acceptedBookings;
    private ILiteCollection<BookingItem> _paidBookings;
    private ILiteCollection<BookingItem> _completedBookings;
    private ILiteCollection<BookingItem> _canceledBookings;
    private ILiteCollection<PayHistoryResponse> _payHistory;
    private ILiteCollection<HolidayPayGroup> _payHolidayHistory;
    private ILiteCollection<NotificationResponse> _notifications;
    private ILiteCollection<Profile> _userData;
    private ILiteCollection<TimesheetItem> _pendingTimesheets;
    private ILiteCollection<TimesheetItem> _approvedTimesheets;
    private ILiteCollection<TimesheetItem> _paidTimesheets;
    private ILiteCollection<ExpiryDocumentItem> _expiryDocuments;

    /// <summary>
    /// Only records the path. No file is opened until Init.
    /// </summary>
    public LocalStorage(string dbPath)
    {
        _path = dbPath;
    }

    public void Init()
    {
        // Shared connection mode lets several LiteDatabase instances use the same file. Each
        // collection generates Int32 ids for documents inserted without one, so the stored id is
        // separate from the BookingId that the lookups below match on.
        db = new LiteDatabase($"Filename={_path};Connection=Shared");
        _availableBookings = db.GetCollection<BookingItem>("AvailableBookings", BsonAutoId.Int32);
        _acceptedBookings = db.GetCollection<BookingItem>("AcceptedBookings", BsonAutoId.Int32);
        _paidBookings = db.GetCollection<BookingItem>("PaidBookings", BsonAutoId.Int32);
        _completedBookings = db.GetCollection<BookingItem>("CompletedBookings", BsonAutoId.Int32);
        _canceledBookings = db.GetCollection<BookingItem>("CanceledBookings", BsonAutoId.Int32);
        _payHistory = db.GetCollection<PayHistoryResponse>("PayHistory", BsonAutoId.Int32);
        _payHolidayHistory = db.GetCollection<HolidayPayGroup>("HolidayPayHistory", BsonAutoId.Int32);
        _userData = db.GetCollection<Profile>("UserData", BsonAutoId.Int32);
        _notifications = db.GetCollection<NotificationResponse>("Notifications", BsonAutoId.Int32);
        _pendingTimesheets = db.GetCollection<TimesheetItem>("PendingTimesheets", BsonAutoId.Int32);
        _approvedTimesheets = db.GetCollection<TimesheetItem>("ApprovedTimesheets", BsonAutoId.Int32);
        _paidTimesheets = db.GetCollection<TimesheetItem>("PaidTimesheets", BsonAutoId.Int32);
        _expiryDocuments = db.GetCollection<ExpiryDocumentItem>("ExpiryDocuments", BsonAutoId.Int32);
    }

    public void ClearData()
    {
        try
        {
            // This path is built here from LocalApplicationData and a fixed file name, not from
            // the path given to the constructor. The database is disposed and the file deleted
            // only when that file exists; otherwise nothing is closed. The collection fields are
            // not reset afterwards.
            String appDataLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            String databasePath = Path.Combine(appDataLocation, "IxdeDorData.db");
            if (File.Exists(databasePath))
            {
                db.Dispose();
                File.Delete(databasePath);
            }
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }
    }

    public BookingsData GetBookingsByFilter(BookingStatus filter)
    {
        var result = new BookingsData();
        try
        {
            // Filter U reads AcceptedBookings, S reads PaidBookings, C reads CompletedBookings and
            // F reads CanceledBookings. Any other value, including A, falls to AvailableBookings.
            // InsertBookings and DropData use the same mapping.
            switch (filter)
            {
                case BookingStatus.U: result.Bookings = _acceptedBookings.FindAll().ToList(); break;
                case BookingStatus.S: result.Bookings = _paidBookings.FindAll().ToList(); break;
                case BookingStatus.C: result.Bookings = _completedBookings.FindAll().ToList(); break;
                case BookingStatus.F: result.Bookings = _canceledBookings.FindAll().ToList(); break;
                default: result.Bookings = _availableBookings.FindAll().ToList(); break;
            }
            // The unread count comes from app preferences and is 0 when the key was never set.
            result.NewNotificationsCount = Preferences.Get(Keys.NewNotificationsCount, 0);
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
            // A failure returns null, while an empty collection still returns an object with an
            // empty list, so callers can tell the two apart.
            return null!;
        }

        return result;
    }

    public PayHistoryResponse GetHistory()
    {
        try
        {
            // Only the first stored document is returned, although InsertHistory can store
            // several; with none stored the result is null.
            if (_payHistory != null)
                return _payHistory.FindAll().FirstOrDefault()!;
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }

        return null!;
    }

    public IEnumerable<HolidayPayGroup> GetHolidayHistory()
    {
        try
        {
            // The list is materialised here, so the caller gets a snapshot, not a live query.
            if (_payHolidayHistory != null)
                return _payHolidayHistory.FindAll().ToList();
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }

        return null!;
    }

    public void InsertBookings(IEnumerable<BookingItem> items, BookingStatus filter)
    {
        try
        {
            // Items are appended to what is already stored. To replace a status list, call
            // DropData with the same filter first, or earlier copies stay alongside the new ones.
            switch (filter)
            {
                case BookingStatus.U: _acceptedBookings.InsertBulk(items); break;
                case BookingStatus.S: _paidBookings.InsertBulk(items); break;
                case BookingStatus.C: _completedBookings.InsertBulk(items); break;
                case BookingStatus.F: _canceledBookings.InsertBulk(items); break;
                default: _availableBookings.InsertBulk(items); break;
            }
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }
    }

    public void InsertHistory(IEnumerable<PayHistoryResponse> items)
    {
        try
        {
            if (_payHistory != null)
            {
                // Delete and insert are separate calls. If InsertBulk throws, the error is tracked
                // and the collection is left empty.
                _payHistory.DeleteAll();
                _payHistory.InsertBulk(items);
            }
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }
    }

    public void InsertHolidayHistory(IEnumerable<HolidayPayGroup> items)
    {
        try
        {
            if (_payHolidayHistory != null)
            {
                _payHolidayHistory.DeleteAll();
                _payHolidayHistory.InsertBulk(items);
            }
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }
    }

    public BookingItem GetBookingItem(int id, BookingStatus filter)
    {
        try
        {
            // Unlike the other booking methods, there is no default branch, so a filter outside U,
            // S, C, F and A skips the search and returns null.
            switch (filter)
            {
                case BookingStatus.U: return _acceptedBookings.Find(x => x.BookingId == id).FirstOrDefault();
                case BookingStatus.S: return _paidBookings.Find(x => x.BookingId == id).FirstOrDefault();
                case BookingStatus.C: return _completedBookings.Find(x => x.BookingId == id).FirstOrDefault();
                case BookingStatus.F: return _canceledBookings.Find(x => x.BookingId == id).FirstOrDefault();
                case BookingStatus.A: return _availableBookings.Find(x => x.BookingId == id).FirstOrDefault();
            }
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
            return null;
        }

        return null;
    }

    /// <summary>
    /// Searches every booking collection and returns the first document with the given BookingId,
    /// or null if none matches or a query throws.
    /// </summary>
    public BookingItem GetBookingItem(int id)
    {
        BookingItem bookingItem = null;

        try
        {
            // The collections are searched in the order accepted, paid, completed, available,
            // canceled. If the same BookingId sits in two of them, the earlier one wins.
            var acceptedBooking = _acceptedBookings.Find(x => x.BookingId == id).FirstOrDefault();
            if (acceptedBooking != null)
            {
                bookingItem = acceptedBooking;
                return bookingItem;
            }
            var paidBooking = _paidBookings.Find(x => x.BookingId == id).FirstOrDefault();
            if (paidBooking != null)
            {
                bookingItem = paidBooking;
                return bookingItem;
            }
            var completedBooking = _completedBookings.Find(x => x.BookingId == id).FirstOrDefault();
            if (completedBooking != null)
            {
                bookingItem = completedBooking;
                return bookingItem;
            }
            var availableBooking = _availableBookings.Find(x => x.BookingId == id).FirstOrDefault();
            if (availableBooking != null)
            {
                bookingItem = availableBooking;
                return bookingItem;
            }
            var canceledBooking = _canceledBookings.Find(x => x.BookingId == id).FirstOrDefault();
            if (canceledBooking != null)
            {
                bookingItem = canceledBooking;
                return bookingItem;
            }
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }

        return bookingItem;
    }

    public Profile GetProfile()
    {
        try
        {
            // Returns the first stored profile. InsertProfileData keeps at most one.
            if (_userData != null)
                return _userData.FindAll().FirstOrDefault()!;
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }

        return null;
    }

    public void InsertProfileData(Profile profile)
    {
        try
        {
            if (_userData != null)
            {
                // Clearing before the insert keeps the collection to a single profile for
                // GetProfile.
                _userData.DeleteAll();
                _userData.Insert(profile);
            }
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }
    }

    public void UpdateProfileData(Profile profile)
    {
        try
        {
            if (_userData != null)
            {
                // Update matches on the document id, and its result is ignored. A profile without
                // a stored match is neither inserted nor reported.
                _userData.Update(profile);
            }
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }
    }

    public void DropData(BookingStatus filter)
    {
        try
        {
            // Uses the same filter-to-collection mapping as GetBookingsByFilter, so A or any
            // unlisted value clears AvailableBookings.
            switch (filter)
            {
                case BookingStatus.U: _acceptedBookings.DeleteAll(); break;
                case BookingStatus.S: _paidBookings.DeleteAll(); break;
                case BookingStatus.C: _completedBookings.DeleteAll(); break;
                case BookingStatus.F: _canceledBookings.DeleteAll(); break;
                default: _availableBookings.DeleteAll(); break;
            }
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }
    }

    public void InsertNotifications(IEnumerable<NotificationResponse> items)
    {
        try
        {
            if (_notifications != null)
            {
                // The whole notification list is replaced on each call. If InsertBulk throws, the
                // error is tracked and the collection is left empty.
                _notifications.DeleteAll();
                _notifications.InsertBulk(items);
            }
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }
    }

    public IEnumerable<NotificationResponse> GetNotifications()
    {
        try
        {
            if (_notifications != null)
                return _notifications.FindAll().ToList();
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }

        return null;
    }

    public NotificationResponse GetNotification(long notificationId)
    {
        try
        {
            // Matches on NotificationId, not the stored document id, and returns the first match
            // or null.
            if (_notifications != null)
                return _notifications.Find(x => x.NotificationId == notificationId).FirstOrDefault();
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }

        return null;
    }

    /// <summary>
    /// Does nothing. Only ClearData disposes the database.
    /// </summary>
    public void Dispose()
    {
    }

    /// <summary>
    /// Moves a booking to the collection for its current status by deleting any earlier copy and
    /// then inserting the new one.
    /// </summary>
    public void AddShift(BookingItem notificationShift)
    {
        var oldShift = GetBookingItem(notificationShift.BookingId);
        if (oldShift != null)
        {
            // The collection to delete from is chosen from the stored copy's BookingStatus field,
            // not from the collection GetBookingItem found it in.
            switch (oldShift.BookingStatus)
            {
                // Errors from these deletes are not caught here and reach the caller. The documents
                // are matched on BookingId, as GetBookingItem found them, not on the stored id.
                case BookingStatus.U: _acceptedBookings.DeleteMany(x => x.BookingId == oldShift.BookingId); break;
                case BookingStatus.S: _paidBookings.DeleteMany(x => x.BookingId == oldShift.BookingId); break;
                case BookingStatus.C: _completedBookings.DeleteMany(x => x.BookingId == oldShift.BookingId); break;
                case BookingStatus.F: _canceledBookings.DeleteMany(x => x.BookingId == oldShift.BookingId); break;
                default: _availableBookings.DeleteMany(x => x.BookingId == oldShift.BookingId); break;
            }
        }

        try
        {
            // For example, booking 42 stored as U and arriving with status C is first removed from
            // AcceptedBookings by the switch above and then inserted into CompletedBookings here.
            switch (notificationShift.BookingStatus)
            {
                case BookingStatus.U: _acceptedBookings.Insert(notificationShift); break;
                case BookingStatus.S: _paidBookings.Insert(notificationShift); break;
                case BookingStatus.C: _completedBookings.Insert(notificationShift); break;
                case BookingStatus.F: _canceledBookings.Insert(notificationShift); break;
                default: _availableBookings.Insert(notificationShift); break;
            }
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }
    }

    public TimesheetsData GetTimesheetsByFilter(TimesheetStatus filter)
    {
        var result = new TimesheetsData();
        try
        {
            // Filter A reads ApprovedTimesheets and S reads PaidTimesheets. Any other value reads
            // PendingTimesheets. DropTimesheetData and InsertTimesheets use the same mapping.
            switch (filter)
            {
                case TimesheetStatus.A: result.Timesheets = _approvedTimesheets.FindAll().ToList(); break;
                case TimesheetStatus.S: result.Timesheets = _paidTimesheets.FindAll().ToList(); break;
                default: result.Timesheets = _pendingTimesheets.FindAll().ToList(); break;
            }
            // Same preference-backed unread count as in GetBookingsByFilter, defaulting to 0.
            result.NewNotificationsCount = Preferences.Get(Keys.NewNotificationsCount, 0);
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
            return null!;
        }

        return result;
    }

    /// <summary>
    /// Timesheets are looked up by BookingId across the three collections and the first match is
    /// returned, or null.
    /// </summary>
    public TimesheetItem GetTimesheetItem(int id)
    {
        TimesheetItem timesheetItem = null;

        try
        {
            // Search order is pending, approved, paid, so a BookingId present in more than one
            // collection resolves to the earliest.
            var pendingTimesheet = _pendingTimesheets.Find(x => x.BookingId == id).FirstOrDefault();
            if (pendingTimesheet != null)
            {
                timesheetItem = pendingTimesheet;
                return timesheetItem;
            }
            var approvedTimesheet = _approvedTimesheets.Find(x => x.BookingId == id).FirstOrDefault();
            if (approvedTimesheet != null)
            {
                timesheetItem = approvedTimesheet;
                return timesheetItem;
            }
            var paidTimesheet = _paidTimesheets.Find(x => x.BookingId == id).FirstOrDefault();
            if (paidTimesheet != null)
            {
                timesheetItem = paidTimesheet;
                return timesheetItem;
            }
            
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }

        return timesheetItem;
    }

    public void DropTimesheetData(TimesheetStatus filter)
    {
        try
        {
            // Any value other than A or S clears PendingTimesheets.
            switch (filter)
            {
                case TimesheetStatus.A: _approvedTimesheets.DeleteAll(); break;
                case TimesheetStatus.S: _paidTimesheets.DeleteAll(); break;
                default: _pendingTimesheets.DeleteAll(); break;
            }
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }
    }

    public void InsertTimesheets(IEnumerable<TimesheetItem> items, TimesheetStatus filter)
    {
        try
        {
            // Appends without clearing, so replacing a status list needs DropTimesheetData with
            // the same filter first.
            switch (filter)
            {
                case TimesheetStatus.A: _approvedTimesheets.InsertBulk(items); break;
                case TimesheetStatus.S: _paidTimesheets.InsertBulk(items); break;
                default: _pendingTimesheets.InsertBulk(items); break;
            }
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }
    }
    public ExpiryDocumentsData GetCandidateExpiryDocuments()
    {
        var result = new ExpiryDocumentsData();
        try
        {
            // There is no null check on the collection, so before Init this throws, the error is
            // tracked and the method returns null.
            result.Documents = _expiryDocuments.FindAll().ToList();
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
            return null!;
        }

        return result;
    }
    public void DropExpiryDocumentData()
    {
        try
        {

            // Clears every stored expiry document. There is no status split for this collection.
            _expiryDocuments.DeleteAll();

        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }
    }
    public void InsertExpiryDocuments(IEnumerable<ExpiryDocumentItem> items)
    {
        try
        {

            // Appends to any documents already stored, so a full refresh calls
            // DropExpiryDocumentData first.
            _expiryDocuments.InsertBulk(items);

        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
        }
    }
}

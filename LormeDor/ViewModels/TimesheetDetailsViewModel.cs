/*
 * Shows one timesheet, loaded by Id through the data service, and lets the user edit its work
 * dates in a sheet. EditDates copies each date's stored hour and minute fields into TimeSpan
 * properties. It then opens a sheet bound to this view model, whose commands work on those
 * TimeSpans. ConfirmDates compares the TimeSpans with the stored fields and sends only the dates
 * that differ. It then closes the sheet, syncs timesheets and reloads, so EditDates must run
 * before ConfirmDates.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdeDor.Core.Models;
using LormeDor.Services;
using LormeDor.Views.Popups.Sheets;

namespace LormeDor.ViewModels;

[QueryProperty(nameof(Id), nameof(Id))]
[QueryProperty(nameof(OpenedFromNotification), nameof(OpenedFromNotification))]
public partial class TimesheetDetailsViewModel(
    IPreferenceService localSettingsService,
    IApiService apiService,
    IDataService dataService,
    IPushNotificationsService notificationsService,
    IPermissionsService permissionsService)
    : BaseViewModel(localSettingsService, apiService, dataService, notificationsService, permissionsService),
        IQueryAttributable
{
    /// <summary>
    /// Set by EditDates and used by CancelEdit to dismiss the same sheet instance.
    /// </summary>
    private TimesheetEditDatesSheet _timesheetEditDatesSheet;

    [ObservableProperty] private TimesheetItem _shift;

    /// <summary>
    /// Filled from the "Id" navigation query parameter through the QueryProperty attribute;
    /// RefreshData loads the timesheet with it.
    /// </summary>
    public int Id { get; set; }

    public bool OpenedFromNotification { get; set; }

    public override async Task OnInitializeViewModel(bool forceUpdate = false)
    {
        IsBusy = true;
        await base.OnInitializeViewModel(forceUpdate);
        await RefreshData();
        IsBusy = false;
    }

    [RelayCommand]
    private async Task RefreshData()
    {
        IsRefreshing = false;
        IsBusy = true;
        // When the call returns null, Shift is left unchanged and the page keeps showing the
        // previous timesheet.
        var shift = await RunDataCall<TimesheetItem>(async () =>
        {
            return await DataService.GetTimesheetItem(Id);
        });
        if (shift != null)
        {
            Shift = shift;
            if (Shift.WorkDates?.Count > 0)
            {
                // With a single date, the same item gets both flags; an empty list has none.
                Shift.WorkDates.FirstOrDefault()!.IsFirst = true;
                Shift.WorkDates.LastOrDefault()!.IsLast = true;
            }
        }

        IsBusy = false;
    }

    [RelayCommand]
    private async Task EditDates()
    {
        if (Shift?.WorkDates != null)
            foreach (var workDate in Shift.WorkDates)
            {
                // Seeds the editable TimeSpans from the stored fields, e.g. 9 and 30 become
                // 09:30:00. ConfirmDates compares against these same fields, so an unseeded
                // default of zero would be read as an edit.
                workDate.StartTimeObject = new TimeSpan(workDate.StartTimeHours, workDate.StartTimeMinutes, 0);
                workDate.FinishTimeObject = new TimeSpan(workDate.FinishTimeHours, workDate.FinishTimeMinutes, 0);
                workDate.BreakTimeObject = new TimeSpan(workDate.BreakHours, workDate.BreakMinutes, 0);
            }

        _timesheetEditDatesSheet = new TimesheetEditDatesSheet();
        // Binding the sheet to this view model gives its controls access to Shift and to the
        // increment, decrement, cancel and confirm commands.
        _timesheetEditDatesSheet.BindingContext = this;
        await _timesheetEditDatesSheet.ShowAsync();
    }

    [RelayCommand]
    private Task CancelEdit()
    {
        return _timesheetEditDatesSheet?.DismissAsync();
    }

    [RelayCommand]
    private async Task ConfirmDates()
    {
        if (Shift?.WorkDates == null) return;
        // The list is referenced by updateParams before it is filled, so dates added in the loop
        // below are part of the request.
        List<TimesheetDateItem> changes = [];
        var updateParams = new UpdateTimesheetHourParams
        {
            BookingId = Shift!.BookingId,
            ChangedDates = changes
        };
        // A date is sent if any of its six hour or minute values was edited. For example, a start
        // changed from 8:00 to 8:15 differs in minutes (15 vs 0), so it is added.
        foreach (var workDate in Shift.WorkDates)
            if (workDate.StartTimeObject.Hours != workDate.StartTimeHours ||
                workDate.StartTimeObject.Minutes != workDate.StartTimeMinutes ||
                workDate.FinishTimeObject.Hours != workDate.FinishTimeHours ||
                workDate.FinishTimeObject.Minutes != workDate.FinishTimeMinutes ||
                workDate.BreakTimeObject.Hours != workDate.BreakHours ||
                workDate.BreakTimeObject.Minutes != workDate.BreakMinutes)
                changes.Add(new TimesheetDateItem
                {
                    StartTimeHours = workDate.StartTimeObject.Hours,
                    StartTimeMinutes = workDate.StartTimeObject.Minutes,
                    FinishTimeHours = workDate.FinishTimeObject.Hours,
                    FinishTimeMinutes = workDate.FinishTimeObject.Minutes,
                    BreakTime = (int)workDate.BreakTimeObject.TotalMinutes,
                    RecordId = workDate.RecordId,
                    BookingDate = workDate.BookingDate
                });

        // With no edited dates the sheet is simply closed and no API call is made.
        if (changes.Count < 1)
        {
            await CancelEdit();
            return;
        }

        var saveResult = await RunDataCall<TimesheetDetailsResponse>(async () =>
        {
            return await ApiService.UpdateTimesheetHours(updateParams);
        });

        if (saveResult.IsSuccessful)
            await Shell.Current.DisplayAlert("Success", "Timesheet updated successfully", "Ok");
        else
            await Shell.Current.DisplayAlert("Error", "Sorry, the timesheet was not updated due to the error", "Ok");
        // Reloads after either outcome so the screen shows what the server now holds; the cached
        // timesheets, which the details are read from when the cache is on, are synced first.
        await CancelEdit();
        await RunDataCall(DataService.SyncTimesheets);
        await RefreshData();
    }

    [RelayCommand]
    private void IncrementBreak(TimesheetWorkDate workDate)
    {
        if (workDate != null)
        {
            // The break moves in 15-minute steps capped at 120 minutes. For example, 1:45 plus 15
            // gives 120 and is accepted, while 2:00 plus 15 gives 135 and is ignored.
            var newTime = workDate.BreakTimeObject.Add(TimeSpan.FromMinutes(15));
            if (newTime.TotalMinutes <= 120) workDate.BreakTimeObject = newTime;
        }
    }

    [RelayCommand]
    private void DecrementBreak(TimesheetWorkDate workDate)
    {
        if (workDate != null)
        {
            // A step that would go below zero, such as 0:00 minus 15, is ignored, so the break
            // never turns negative.
            var newTime = workDate.BreakTimeObject.Add(TimeSpan.FromMinutes(-15));
            if (newTime.TotalMinutes >= 0) workDate.BreakTimeObject = newTime;
        }
    }

    public async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
    }
}

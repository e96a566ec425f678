/*
 * Backs a pay history screen. Initialization loads pay history items, groups them by tax year into
 * titled lists, and then loads holiday pay groups; a null result from either call leaves the
 * previous collection untouched. Refresh syncs history through the data service before rerunning
 * initialization, so the reload reads the synced data. ChangeState flips between the history and
 * holiday pay views. RequestHolidayPay and DownloadPayHistoryItem go through the API service, the
 * latter streaming a payslip into a file the user saves.
 */
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdeDor.Core.Models;
using LormeDor.Services;
using LormeDor.Tools;
using LormeDor.Views.Popups;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using AndroidX.Core.App;
using AndroidX.Core.Content;

namespace LormeDor.ViewModels;

public partial class PayHistoryViewModel : BaseViewModel
{
    [ObservableProperty]
    private HistoryState selectedState;

    [ObservableProperty]
    private ObservableCollection<GroupedList<PayHistoryItem>> currentHistory;

    [ObservableProperty]
    private ObservableCollection<HolidayPayGroup> holidayPayHistory;

    [ObservableProperty]
    private int currentFinancialYear;

    [ObservableProperty]
    private double totalHoursWorkedForCurrentTaxYear;

    [ObservableProperty]
    private double totalNetPayForCurrentTaxYear;

    public PayHistoryViewModel(IPreferenceService localSettingsService, IApiService apiService, IDataService dataService, IPushNotificationsService notificationsService, IPermissionsService permissionsService)
        : base(localSettingsService, apiService, dataService, notificationsService, permissionsService)
    {
        // The screen starts on the history view.
        SelectedState = HistoryState.History;
    }

    public override async Task OnInitializeViewModel(bool forceUpdate = false)
    {
        OnPropertyChanged(nameof(NewNotificationsCount));

        await base.OnInitializeViewModel(forceUpdate);

        IsBusy = true;

        // Taken from the device clock's calendar year, not from the response.
        CurrentFinancialYear = DateTime.Now.Year;

        PayHistoryResponse data = await RunDataCall(() => DataService.GetHistory(), throwWhenNoData: false);
        if (data is not null)
        {
            TotalNetPayForCurrentTaxYear = data.TotalNetPayForCurrentTaxYear;
            TotalHoursWorkedForCurrentTaxYear = data.TotalHoursWorkedForCurrentTaxYear;
            // LINQ GroupBy keeps the order in which each tax year first appears, so items ordered
            // A, A, B give a group A of two items and then a group B of one.
            var groupedData = data.Items.GroupBy(x => x.TaxYear);
            var newGroups = new List<GroupedList<PayHistoryItem>>();
            foreach (var group in groupedData)
            {
                // Each group holds at least one item, so the title is always the tax year as text.
                newGroups.Add(new GroupedList<PayHistoryItem>(group.FirstOrDefault()?.TaxYear.ToString(), group.ToList()));
            }
            // The whole collection is replaced rather than edited, so the bound view receives one
            // property change.
            CurrentHistory = new ObservableCollection<GroupedList<PayHistoryItem>>(newGroups);
        }

        IEnumerable<HolidayPayGroup> holidayPayEntries = await RunDataCall(() => DataService.GetHolidayHistory(), throwWhenNoData: false);
        if (holidayPayEntries is not null)
        {
            HolidayPayHistory = new ObservableCollection<HolidayPayGroup>(holidayPayEntries);
        }
        IsBusy = false;
    }
    [RelayCommand]
    private async Task Refresh()
    {
        // Clears the pull-to-refresh flag at once and shows progress through IsBusy instead.
        IsRefreshing = false;
        IsBusy = true;
        await RunDataCall(DataService.SyncHistory);
        await OnInitializeViewModel();
        IsBusy = false;
    }

    [RelayCommand]
    private void ChangeState(HistoryState state) => SelectedState = SelectedState == HistoryState.HolidayPay ? HistoryState.History : HistoryState.HolidayPay;

    [RelayCommand]
    private async Task RequestHolidayPay()
    {
        BaseResponse sendHolidayPayRequest = await RunDataCall(async () =>
        {
            return await ApiService.RequestHolidayPay(DateTime.Today);
        }, throwWhenNoData: false);
        // A null or unsuccessful response shows nothing here.
        if (sendHolidayPayRequest?.IsSuccessful == true)
            await Shell.Current.CurrentPage.ShowPopupAsync(new MessagePopup("Success", "Your request has been successfully sent."));
    }

    public async Task<bool> RequestPermissionAsync()
    {
        // Throws when no Android activity is available.
        var activity = Platform.CurrentActivity ?? throw new NullReferenceException("Current activity is null");
        var currentPermission = ContextCompat.CheckSelfPermission(activity, Android.Manifest.Permission.ReadExternalStorage);

        // When the permission is missing, the request is sent with code 1 and false returns at
        // once; the user's answer arrives later through the activity's permission callback.
        if (currentPermission != Android.Content.PM.Permission.Granted)
        {
            ActivityCompat.RequestPermissions(activity,
                            [Android.Manifest.Permission.ReadExternalStorage], 1);
            return false;
        }
        return true;
    }

    [RelayCommand]
    private async Task DownloadPayHistoryItem(int payslipId)
    {
        // Stops silently when the storage permission check fails.
        bool hasPermission = await PermissionsService.CheckStoragePermissions();
        if (!hasPermission)
        {
            return;
        }
        await RequestPermissionAsync();
        IsBusy = true;
        await RunDataCall(() => ApiService.DownloadPayHistoryItem(payslipId, async (HttpContent content) =>
        {
            try
            {
                await using (var stream = await content.ReadAsStreamAsync())
                {
                    // FileSaver asks the user where to save; payslip 42 is offered as "42.pdf".
                    var result = await FileSaver.Default.SaveAsync($"{payslipId}.pdf", stream, CancellationToken.None);
                    // Throws if saving failed or was cancelled, which the catches below absorb, so
                    // no popup appears.
                    result.EnsureSuccess();
                    if (Application.Current is not null)
                    {
                        // The callback may run off the UI thread, so the popup is dispatched to
                        // it.
                        await Application.Current.Dispatcher.DispatchAsync(async () =>
                        {
                            return await Shell.Current.CurrentPage.ShowPopupAsync(new MessagePopup("File Downloaded", "File has been downloaded successfully. You can now check it in your files"));
                        });
                    }
                }
            }
            catch (FolderPickerException)
            {
            }
            catch (Exception)
            {
            }
        }), throwWhenNoData: false);
        // Cleared once the download call has finished, whatever its outcome.
        IsBusy = false;
    }
}

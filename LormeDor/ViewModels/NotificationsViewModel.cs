/*
 * Shows the cached notification list and marks notifications as read. Opening an unread
 * notification marks it on the server, updates the shared unread count, resyncs the cache and then
 * opens its details; the bulk action does the same for all notifications and reloads the list. The
 * list is read only from DataService's cache, so server changes reach it through
 * SyncNotifications.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdeDor.Core.Models;
using LormeDor.Common;
using LormeDor.Services;

namespace LormeDor.ViewModels;

public partial class NotificationsViewModel(
    IPreferenceService localSettingsService,
    IApiService apiService,
    IDataService dataService,
    IPushNotificationsService notificationsService,
    IPermissionsService permissionsService)
    : BaseViewModel(localSettingsService, apiService, dataService, notificationsService, permissionsService)
{
    [ObservableProperty]
    private ObservableCollection<NotificationResponse> notifications = [];

    public override async Task OnInitializeViewModel(bool forceUpdate = false)
    {
        // The base loads the profile first, and IsBusy covers both loads.
        IsBusy = true;
        await base.OnInitializeViewModel(forceUpdate);
        await LoadNotifications();
        IsBusy = false;
    }

    private async Task LoadNotifications()
    {
        var items = await RunDataCall(() => DataService.GetNotifications(), false);
        // A failed read leaves an empty list. A new collection replaces the old one, so bindings
        // see a single property change.
        Notifications = items == null ? [] : [.. items];
    }

    [RelayCommand]
    private async Task OpenNotification(NotificationResponse notification)
    {
        if (notification == null) return;

        if (!notification.IsRead)
        {
            // Called with this notification's id alone.
            var result = await RunDataCall(() => ApiService.MarkAllAsRead(notification.NotificationId), false);
            if (result?.IsSuccessful == true)
            {
                // IsRead is observable, so the row updates at once without a reload.
                notification.IsRead = true;
                SetNewNotificationsCount(result.UnreadPushNotificationsCount);
                // The cached list is what this page reads when it appears again.
                await RunDataCall(DataService.SyncNotifications);
            }
        }

        // Navigation happens even when marking as read failed; the details page receives this same
        // object under "Notification".
        await NavigateTo(NavigationKeys.NotificationDetails, new Dictionary<string, object> { ["Notification"] = notification });
    }

    [RelayCommand]
    private async Task MarkAllAsRead()
    {
        IsBusy = true;
        var result = await RunDataCall(() => ApiService.MarkAllAsRead(), false);
        if (result?.IsSuccessful == true)
        {
            SetNewNotificationsCount(result.UnreadPushNotificationsCount);
            await RunDataCall(DataService.SyncNotifications);
            // The list is reloaded after the sync so the page shows the cache's new read states.
            await LoadNotifications();
        }
        IsBusy = false;
    }
}

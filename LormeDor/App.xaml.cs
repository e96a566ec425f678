/*
 * Builds the application: keeps the service provider in a static field so any code can resolve
 * services, registers the Shell routes for pages reached by URI, installs AppShell as the main
 * page and sets the default culture. When the app resumes, it asks the view model of the visible
 * page to refresh its new-notification count.
 */
using LormeDor.Common;
using LormeDor.Views;
using LormeDor.Views.Auth.SignUp;
using LormeDor.Views.Notifications;
using LormeDor.Views.Profile;
using LormeDor.Views.Settings;
using LormeDor.Views.Shifts;
using LormeDor.Views.Timesheets;
using Microsoft.Maui.Controls;
using IxdeDor.Core.Models;
using System.Globalization;

namespace LormeDor;

public partial class App : Application
{

    /// <summary>
    /// Set once in the constructor and null until an App instance exists.
    /// </summary>
    public static IServiceProvider Services;

    public App(IServiceProvider provider)
    {
        InitializeComponent();

        Services = provider;

        // Routes are registered before the shell is created, so they are in place before any
        // navigation from it.
        SetupRoutes();

        MainPage = new AppShell();

        SetCultureInfo();
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override async void OnResume()
    {
        base.OnResume();

        // Only view models derived from BaseViewModel hold the count; any other page is left
        // unchanged.
        if (Shell.Current.CurrentPage.BindingContext is ViewModels.BaseViewModel viewModel)
        {
            await viewModel.UpdateNewNotificationsCount();
        }
    }

    private void SetCultureInfo()
    {
        // Threads that have not set their own culture format values as en-GB, for example dates
        // day-first as 31/12/2024.
        CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-GB");
    }

    private void SetupRoutes()
    {
        Routing.RegisterRoute(NavigationKeys.PreLoad, typeof(PreloadPage));
        Routing.RegisterRoute(NavigationKeys.Profile, typeof(ProfilePage));
        Routing.RegisterRoute(NavigationKeys.SignUp, typeof(SignUpPage));
        Routing.RegisterRoute(NavigationKeys.ProfileDetails, typeof(ProfileDetailsPage));
        Routing.RegisterRoute(NavigationKeys.BankDetails, typeof(BankDetailsPage));
        Routing.RegisterRoute(NavigationKeys.Notifications, typeof(NotificationsPage));
        Routing.RegisterRoute(NavigationKeys.NotificationsPreferences, typeof(NotificationsPreferencesPage));
        Routing.RegisterRoute(NavigationKeys.Settings, typeof(SettingsPage));
        Routing.RegisterRoute(NavigationKeys.BankDetails, typeof(BankDetailsPage));
        Routing.RegisterRoute(NavigationKeys.ShiftDetails, typeof(ShiftDetailsPage));
        Routing.RegisterRoute(NavigationKeys.NotificationDetails, typeof(NotificationDetailsPage));
        Routing.RegisterRoute(NavigationKeys.TimesheetDetails, typeof(TimesheetDetailsPage));
    }

}

public class NavigationArgs
{
    public bool UpdateRequired { get; set; }
}

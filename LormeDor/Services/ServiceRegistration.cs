/*
 * Extension methods that register the app's services and screens with the dependency-injection
 * container, grouped into data access, API clients, an HTTP step and MAUI pages. Each returns the
 * same collection, so the calls can be chained. Services are singletons, so every resolver shares
 * one instance and its state for the app's lifetime. Pages and view models are transient and are
 * built fresh on each resolve.
 */
using LormeDor.Platforms.Services;
using LormeDor.ViewModels;
using LormeDor.Views;
using LormeDor.Views.Auth.SignUp;
using LormeDor.Views.History;
using LormeDor.Views.Home;
using LormeDor.Views.Notifications;
using LormeDor.Views.Settings;
using LormeDor.Views.Shifts;
using LormeDor.Views.Timesheets;
using Microsoft.Extensions.DependencyInjection;

namespace LormeDor.Services;

public static class ServiceRegistration
{
    public static IServiceCollection CreateDataAccessServices(this IServiceCollection services)
    {
        // The same file LocalStorage.ClearData deletes.
        var databasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IxdeDorData.db");
        // The factory runs the first time ILocalStorage is resolved, and that one instance is then
        // reused for every consumer.
        services.AddSingleton<ILocalStorage>(_ => new LocalStorage(databasePath));
        services.AddSingleton<IDataService, DataService>();
        return services;
    }

    public static IServiceCollection CreateClientApiServices(this IServiceCollection services)
    {
        // API client services are singletons, so any state they hold is shared by all pages.
        services.AddSingleton<IConfigurationService, ConfigurationService>();
        services.AddSingleton<IAuthService, AuthService>();
        services.AddSingleton<IApiService, ApiService>();
        return services;
    }

    /// <summary>
    /// BaseApiService builds its own HttpClient for each request, so nothing here resolves one.
    /// </summary>
    public static IServiceCollection CreateHttpClient(this IServiceCollection services) => services;

    /// <summary>
    /// AuthPage, ProfilePage and ProfileViewModel are registered in MauiProgram.
    /// </summary>
    public static IServiceCollection CreateMauiAppServices(this IServiceCollection services)
    {
        // Platform-facing services are singletons. Everything below is transient, so each resolve
        // gives a new page or view model whose state, such as a loaded Profile, starts empty.
        services.AddSingleton<IPreferenceService, PreferenceService>();
        services.AddSingleton<IPushNotificationsService, PushNotificationsService>();
        services.AddSingleton<IPermissionsService, PermissionsService>();

        services.AddTransient<InitialPage>();
        services.AddTransient<InitialViewModel>();
        services.AddTransient<PreloadPage>();
        services.AddTransient<PreloadViewModel>();
        services.AddTransient<AuthViewModel>();
        services.AddTransient<SignUpPage>();
        services.AddTransient<SignUpViewModel>();
        services.AddTransient<HomePage>();
        services.AddTransient<HomeViewModel>();
        services.AddTransient<ShiftsPage>();
        services.AddTransient<ShiftsViewModel>();
        services.AddTransient<ShiftDetailsPage>();
        services.AddTransient<ShiftDetailsViewModel>();
        // Injected into ShiftDetailsViewModel. Because they are transient, each instance of it
        // gets its own pair, so sheet event subscriptions are never shared between instances.
        services.AddTransient<AcceptShiftConfirmationViewModel>();
        services.AddTransient<PartialShiftCancellationViewModel>();
        services.AddTransient<TimesheetsPage>();
        services.AddTransient<TimesheetsViewModel>();
        services.AddTransient<TimesheetDetailsPage>();
        services.AddTransient<TimesheetDetailsViewModel>();
        services.AddTransient<PayHistoryPage>();
        services.AddTransient<PayHistoryViewModel>();
        services.AddTransient<Views.Profile.ProfileDetailsPage>();
        services.AddTransient<ProfileDetailsViewModel>();
        services.AddTransient<Views.Profile.BankDetailsPage>();
        services.AddTransient<BankDetailsViewModel>();
        services.AddTransient<NotificationsPage>();
        services.AddTransient<NotificationsViewModel>();
        services.AddTransient<NotificationDetailsPage>();
        services.AddTransient<NotificationDetailsViewModel>();
        services.AddTransient<NotificationsPreferencesPage>();
        services.AddTransient<NotificationsPreferencesViewModel>();
        services.AddTransient<SettingsPage>();
        services.AddTransient<SettingsViewModel>();
        return services;
    }
}

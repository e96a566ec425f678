using CommunityToolkit.Maui;
using LormeDor.Common;
using LormeDor.Platforms.Services;
using LormeDor.Services;
using LormeDor.ViewModels;
using LormeDor.Views.Profile;
using Newtonsoft.Json;
using Microsoft.Maui.LifecycleEvents;
using Microsoft.Maui.Handlers;
#if ANDROID
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
#endif
using Plugin.Firebase.Auth;
using Microsoft.Identity.Client;
using Plugin.Firebase.Bundled.Platforms.Android;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Plugin.Firebase.CloudMessaging;
#if ANDROID
using Android.Graphics;

using Android.Content.Res;
using AndroidX.AppCompat.Widget;
#endif
using System.Linq;
using System.Windows.Input;
using IxdeDor.Core.Models;
using Plugin.Firebase.CloudMessaging.EventArgs;
using AndroidX.Core.Content;
using Plugin.Firebase.Crashlytics;
using Microsoft.AppCenter.Crashes;
using Firebase;
using Plugin.Firebase.Bundled.Shared;
#if ANDROID
using Color = Android.Graphics.Color;
#endif
using Microsoft.AppCenter;

namespace LormeDor;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .RegisterFirebaseServices()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
            });

#if ANDROID
        // Every picker, entry, editor and date picker in the app gets these native tweaks when its
        // handler is created, not only the ones on certain pages.
        TimePickerHandler.Mapper.AppendToMapping(nameof(ChangeAppearance), ChangeAppearance);
        PickerHandler.Mapper.AppendToMapping(nameof(ChangeAppearance), ChangeAppearance);
        EntryHandler.Mapper.AppendToMapping(nameof(ChangeAppearance), ChangeAppearance);
        EditorHandler.Mapper.AppendToMapping(nameof(ChangeAppearance), ChangeAppearance);
        DatePickerHandler.Mapper.AppendToMapping(nameof(ChangeAppearance), ChangeAppearance);
#endif

        builder.Services.AddSingleton<Views.Auth.AuthPage>();

        builder.Services.CreateDataAccessServices();
        builder.Services.CreateClientApiServices();
        builder.Services.CreateHttpClient();
        builder.Services.CreateMauiAppServices();

        // Profile Screen
        builder.Services.AddTransient<ProfilePage>();
        builder.Services.AddTransient<ProfileViewModel>();

        return builder.Build();
    }

    private static MauiAppBuilder RegisterFirebaseServices(this MauiAppBuilder builder)
    {
        // Resolves to the plugin's shared instance, so every consumer gets the same Firebase auth
        // object.
        builder.Services.AddSingleton<IFirebaseAuth>(_ => CrossFirebaseAuth.Current);

        builder.ConfigureLifecycleEvents(events =>
        {
            events.AddAndroid(android =>
            {
                // Firebase must be initialised in the activity's OnCreate before Crashlytics or
                // messaging calls can use it.
                android.OnCreate((activity, _) =>
                {
                    CrossFirebase.Initialize(activity, CreateCrossFirebaseSettings());
                    CrossFirebaseCrashlytics.Current.SetCrashlyticsCollectionEnabled(true);
                });

            });
        });

        // Handlers are attached while the app is being built, so they are live before any page
        // exists; they are never detached.
        CrossFirebaseCloudMessaging.Current.NotificationReceived += Current_NotificationReceived;
        CrossFirebaseCloudMessaging.Current.NotificationTapped += Current_NotificationTapped;

        return builder;
    }

    private static async void Current_NotificationReceived(object sender, FCMNotificationReceivedEventArgs e)
    {
        // Runs on whatever thread raises the event; with no shell or page yet there is no count to
        // update.
        if (Shell.Current?.CurrentPage?.BindingContext is ViewModels.BaseViewModel viewModel)
        {
            await viewModel.UpdateNewNotificationsCount();
        }
    }

    private static void Current_NotificationTapped(object sender, FCMNotificationTappedEventArgs e)
    {
        if (e.Notification.Data != null)
        {
            // ActionType and RecordId are checked, but NotificationId is read without a check; if
            // it is missing, or any value fails to parse, the error is tracked and nothing opens.
            if (e.Notification.Data.Any(x => x.Key.Equals("ActionType")))
            {
                if (e.Notification.Data.Any(x => x.Key.Equals("RecordId")))
                {
                    try
                    {
                        var notificationData = new NotificationData
                        {
                            ActionType = Enum.Parse<ActionType>(e.Notification.Data["ActionType"]),
                            RecordId = int.Parse(e.Notification.Data["RecordId"]),
                            NotificationId = long.Parse(e.Notification.Data["NotificationId"])
                        };

                        // Both ids are saved before navigation so a page opened later, such as after
                        // a cold start, can read them.
                        Preferences.Set(Keys.ShiftPushNotification, notificationData.RecordId);
                        Preferences.Set(Keys.PushNotification, notificationData.NotificationId);

                        //if app is running
                        if (Shell.Current?.CurrentItem?.Route == "mainPage")
                        {
                            //if app is on shift details page
                            if (Shell.Current.CurrentPage.BindingContext is ViewModels.ShiftDetailsViewModel viewModel)
                            {
                                // When the shift details page is already showing, it is reloaded
                                // in place instead of pushing a second copy.
                                viewModel.Id = notificationData.RecordId;
                                viewModel.OnInitializeViewModel();
                            }
                            else //go to shift details page
                            {
                                // The returned task is not awaited, so a navigation failure is not
                                // caught by this try block.
                                Shell.Current.GoToAsync($"{NavigationKeys.ShiftDetails}?Id={notificationData.RecordId}&OpenedFromNotification=true");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }
                }
            }
        }
    }

#if ANDROID
    private static void ChangeAppearance(ITimePickerHandler handler, ITimePicker view)
    {
        // The native background is cleared, then set transparent, and its tint is also made
        // transparent, so no underline or fill remains.
        handler.PlatformView.Background = null;
        handler.PlatformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
        handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Colors.Transparent.ToAndroid());
        return;
    }

    private static void ChangeAppearance(IPickerHandler handler, IPicker view)
    {
        handler.PlatformView.Background = null;
        handler.PlatformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
        handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Colors.Transparent.ToAndroid());
        return;
    }

    private static void ChangeAppearance(IEntryHandler handler, IEntry view)
    {
        // Padding is in device pixels on the native view, not device-independent units.
        handler.PlatformView.SetPadding(5, 5, 5, 5);
        handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White);
        return;
    }

    private static void ChangeAppearance(IEditorHandler handler, IEditor view)
    {
        handler.PlatformView.SetPadding(5, 5, 5, 5);
        handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Transparent);
        return;
    }

    private static void ChangeAppearance(IDatePickerHandler handler, IDatePicker view)
    {
        handler.PlatformView.SetPadding(5, 5, 5, 5);
        handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White);
        return;
    }
#endif

    private static CrossFirebaseSettings CreateCrossFirebaseSettings()
    {
        // The settings are passed by position only, so their order must match the constructor's
        // parameter order.
        return new CrossFirebaseSettings(
            false,
            false,
            true,
            true,
            false,
            false,
            false,
            false,
            false
            );
    }
}

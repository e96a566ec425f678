/*
 * Route strings for the app's pages, one constant per destination, so navigation calls and route
 * registrations share identical text.
 */
namespace LormeDor.Common
{
    public static class NavigationKeys
    {
        #region Navigation Constants

        /// <summary>
        /// In .NET MAUI Shell a route starting with // or /// replaces the navigation stack, while
        /// one starting with a single / is pushed onto it, so Authorization, PreLoad and Main begin
        /// fresh stacks.
        /// </summary>
        public const string Authorization = "///authPage";

        public const string SignUp = "/signUpPage";

        public const string PreLoad = "//preloadPage";

        public const string Main = "///mainPage/home";

        public const string Profile = "/profilePage";

        public const string ProfileDetails = "/profileDetailsPage";

        public const string BankDetails = "/bankDetailsPage";

        public const string Settings = "/settingsPage";

        public const string Notifications = "/notificationsPage";

        public const string NotificationDetails = "/notificationDetailsPage";

        public const string NotificationsPreferences = "/notificationsPreferencesPage";

        public const string Security = "/securityPage";

        public const string Initial = "/initialPage";

        public const string ShiftDetails = "/shiftDetailsPage";

        public const string AcceptShiftPopup = "acceptShiftPopup";

        public const string TimesheetDetails = "/timesheetDetailsPage";

        #endregion Navigation Constants
    }
}

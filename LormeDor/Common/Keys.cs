/*
 * Holds constant string keys in one place so every reader and writer uses the same spelling; note
 * MessageReceived and NewNotificationsCount are capitalized, unlike the other values.
 */
namespace LormeDor.Common
{
    public static class Keys
    {
        public const string Token = "loginToken";

        public const string AllowNotifications = "allowNotifications";

        public const string ShiftPushNotification = "shiftPushNotification";

        public const string PushNotification = "pushNotification";

        public const string MessageReceived = "MessageReceived";

        public const string NewNotificationsCount = "NewNotificationsCount";

        public const string TimesheetPushNotification = "timesheetPushNotification";
    }
}

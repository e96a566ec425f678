/*
 * Keeps two app settings in the platform's key-value Preferences store, so they survive restarts.
 */
using LormeDor.Common;
using LormeDor.Services;

namespace LormeDor.Services
{
    public class PreferenceService : IPreferenceService
    {
        public DateTime LastSyncDate 
        {
            get
            {
                // DateTime.MinValue is returned until a sync date has been stored, meaning no sync
                // yet.
                return Preferences.Get("lastSync", DateTime.MinValue);
            }
            set
            {
                Preferences.Set("lastSync", value);
            }
        }

        public bool AllowNotifications 
        {
            get
            {
                // Notifications count as allowed until set otherwise.
                return Preferences.Get(Keys.AllowNotifications, true);
            }
            set
            {
                Preferences.Set(Keys.AllowNotifications, value);
            }
        }
    }
}

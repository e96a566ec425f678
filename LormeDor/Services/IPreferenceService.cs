using System;

namespace LormeDor.Services
{
    /// <summary>
    /// Preference service providing key-values related to application state and preferences
    /// </summary>
    public interface IPreferenceService
    {
        /// <summary>
        /// Last sync date with data from bookings and history
        /// </summary>
        public DateTime LastSyncDate { get; set; }

        /// <summary>
        /// Allow notifications
        /// </summary>
        public bool AllowNotifications { get; set; }
    }
}

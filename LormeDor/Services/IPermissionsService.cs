using System.Threading.Tasks;

namespace LormeDor.Services
{
    /// <summary>
    /// Service to check the app permissions
    /// </summary>
    public interface IPermissionsService
    {
        /// <summary>
        /// Check all required permissions
        /// </summary>
        /// <returns></returns>
        Task CheckPermissions();

        /// <summary>
        /// Check Storage permissions
        /// </summary>
        /// <returns></returns>
        Task<bool> CheckStoragePermissions();

        /// <summary>
        /// Check Camera permissions
        /// </summary>
        /// <returns></returns>
        Task<bool> CheckCameraPermissions();

		/// <summary>
		/// Check Notifications permissions
		/// </summary>
		/// <returns></returns>
		Task<bool> CheckNotificationsPermissions();
	}
}

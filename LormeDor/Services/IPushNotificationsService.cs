/*
 * Push token contract: an async fetch of the registration token, plus an update hook.
 */
using System.Threading.Tasks;

namespace LormeDor.Services
{
    public interface IPushNotificationsService
    {
        void UpdateToken(string token);

        Task<string> GetRegistrationToken();
    }
}

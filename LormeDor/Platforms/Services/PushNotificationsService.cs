/*
 * Supplies the device's Firebase Cloud Messaging registration token through
 * IPushNotificationsService.
 */
using LormeDor.Services;
using Plugin.Firebase.CloudMessaging;
using System;
using System.Threading.Tasks;

namespace LormeDor.Platforms.Services
{
    public class PushNotificationsService : IPushNotificationsService
    {
        public PushNotificationsService(){
        }

        public async Task<string> GetRegistrationToken()
        {
            // CheckIfValidAsync is awaited first, so if it throws, no token is requested.
            await CrossFirebaseCloudMessaging.Current.CheckIfValidAsync();
            return await CrossFirebaseCloudMessaging.Current.GetTokenAsync();
        }

        public void UpdateToken(string token)
        {
            
        }
    }
}

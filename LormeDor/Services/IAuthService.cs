using Microsoft.Identity.Client;
using System.Threading;
using System.Threading.Tasks;

namespace LormeDor.Services
{
    /// <summary>
    /// Authentication service to login using MSAL by Microsoft 
    /// </summary>
    public interface IAuthService
    {
        /// <summary>
        /// Configuration initialization from resource bundle 
        /// </summary>
        /// <returns></returns>
        Task Init();

        /// <summary>
        /// Login request to B2C by authentication provider
        /// </summary>
        /// <returns></returns>
        Task<AuthenticationResult> LoginAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Acquire token silently (cached)
        /// </summary>
        /// <returns></returns>
        Task<AuthenticationResult> AcquireTokenSilentAsync();

        /// <summary>
        /// Sign Out
        /// </summary>
        /// <returns></returns>
        Task SignOutAsync();
    }
}

/*
 * Signs users in and out through MSAL against an Azure AD B2C authority and gets access tokens for
 * the configured scopes. Init must run first: it reads the B2C settings from a packaged file and
 * builds the client that LoginAsync and AcquireTokenSilentAsync use, while SignOutAsync returns at
 * once if Init has not run. LoginAsync removes every cached account and forces an interactive
 * sign-in; AcquireTokenSilentAsync reuses the first cached account and reports any failure as
 * TokenExpiredException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IxdeDor.Core.Models;
using Microsoft.Identity.Client;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

namespace LormeDor.Services
{
    public class AuthService : IAuthService
    {
        IPublicClientApplication _authenticationClient;
        ClientB2CSettings _clientB2CSettings;

        public IConfigurationService ConfigurationService { get; set; }

        public AuthService(IConfigurationService configurationService)
        {
            ConfigurationService = configurationService;
        }

        public async Task Init()
        {
            using var file = await FileSystem.OpenAppPackageFileAsync(ConfigurationService.B2CFilePath);
            using StreamReader stream = new StreamReader(file);
            var result = await stream.ReadToEndAsync();
            var jsonSettings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.All
            };
            _clientB2CSettings = JsonConvert.DeserializeObject<ClientB2CSettings>(result, jsonSettings);

            _authenticationClient = PublicClientApplicationBuilder.Create(_clientB2CSettings.ClientId)
                    .WithB2CAuthority(_clientB2CSettings.AuthoritySignIn)
                    .WithIosKeychainSecurityGroup(_clientB2CSettings.ApplicationId)
                    .WithRedirectUri($"{_clientB2CSettings.ApplicationId}://auth")
                    .Build();
        }

        public async Task<AuthenticationResult> LoginAsync(CancellationToken cancellationToken)
        {
            try
            {
                var accounts = (await _authenticationClient.GetAccountsAsync()).ToList();

                // Removing every cached account first means the interactive call starts with no
                // signed-in user, and ForceLogin makes the user enter credentials again.
                foreach (var account in accounts)
                {
                    await _authenticationClient.RemoveAsync(account).ConfigureAwait(false);
                }
                accounts = (await _authenticationClient.GetAccountsAsync()).ToList();
                return await _authenticationClient.AcquireTokenInteractive(_clientB2CSettings.Scopes)
                    .WithPrompt(Prompt.ForceLogin)
                    .WithParentActivityOrWindow(Platform.CurrentActivity)
                    .ExecuteAsync(cancellationToken);
            }
            catch (MsalClientException)
            {
                // Client-side MSAL failures, such as a cancelled sign-in, come back as null rather
                // than as an exception; other exceptions propagate.
                return null;
            }
        }

        public async Task<AuthenticationResult> AcquireTokenSilentAsync()
        {
            try
            {
                IEnumerable<IAccount> accounts = await _authenticationClient.GetAccountsAsync()
                                        .ConfigureAwait(false);
                // With no cached account this is null, the silent call then fails, and the catch
                // below turns that into TokenExpiredException like every other failure.
                IAccount firstAccount = accounts.FirstOrDefault();
                return await _authenticationClient.AcquireTokenSilent(_clientB2CSettings.Scopes, firstAccount)
                        .ExecuteAsync()
                        .ConfigureAwait(false);
            }
            catch (Exception)
            {
                throw new TokenExpiredException();
            }
        }

        public async Task SignOutAsync()
        {
            if (_authenticationClient == null)
                return;
            var accounts = await _authenticationClient.GetAccountsAsync().ConfigureAwait(false);
            if (accounts != null)
            {
                foreach (var account in accounts)
                {
                    await _authenticationClient.RemoveAsync(account).ConfigureAwait(false);
                }
            }
        }
    }
}

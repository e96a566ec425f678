/*
 * Holds sign-in client settings as change-notifying properties and builds authority strings from
 * them, which JSON serialization skips.
 */
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models
{
    public partial class ClientB2CSettings : ObservableObject
    {
        [ObservableProperty]
        private string clientId;

        [ObservableProperty]
        private string[] scopes;  

        [ObservableProperty]
        private string instance;

        [ObservableProperty]
        private string domain;

        [ObservableProperty]
        private string signInPolicy;

        [ObservableProperty]
        private string applicationId;

        /// <summary>
        /// With Instance "I", Domain "D" and SignInPolicy "P", this gives "I/tfp/D/", and
        /// AuthoritySignIn gives "I/tfp/D/P".
        /// </summary>
        [JsonIgnore]
        public string AuthorityBase => $"{Instance}/tfp/{Domain}/";

        [JsonIgnore]
        public string AuthoritySignIn => $"{AuthorityBase}{SignInPolicy}";
    }
}

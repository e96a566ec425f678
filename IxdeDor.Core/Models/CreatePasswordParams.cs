/*
 * Carries a new password, its confirmation and a verification id as observable properties that
 * raise change notifications when set.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models
{
    public partial class CreatePasswordParams : ObservableObject
    {
        [ObservableProperty]
        private string password;

        [ObservableProperty]
        private string confirmPassword;

        [ObservableProperty]
        private string verificationId;
    }
}

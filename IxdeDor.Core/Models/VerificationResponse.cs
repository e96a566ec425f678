/*
 * Adds a verification id, as a generated property, to the BaseResponse fields.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models;

public partial class VerificationResponse : BaseResponse
{
    [ObservableProperty]
    private string verificationId = null!;
}

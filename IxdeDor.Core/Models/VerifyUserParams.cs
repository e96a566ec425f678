/*
 * Groups email, date of birth and candCode as generated observable properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models;

public partial class VerifyUserParams : ObservableObject
{
    [ObservableProperty]
    private string email = null!;

    /// <summary>
    /// Nullable, so an unset date stays null.
    /// </summary>
    [ObservableProperty]
    private DateTime? dateOfBirth;

    [ObservableProperty]
    private string candCode = null!;
}

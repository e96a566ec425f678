/*
 * Holds editable profile text and emergency contact details. The toolkit's source generator turns
 * each private field into a public property that raises change notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models;

public partial class UpdateProfileParams : ObservableObject
{
    [ObservableProperty]
    private string socialNetworkProfileUrl = null!;

    [ObservableProperty]
    private string candidateProfileSummary = null!;

    [ObservableProperty]
    private string emergencyContactName = null!;

    [ObservableProperty]
    private string emergencyContactRelationship = null!;

    [ObservableProperty]
    private string emergencyContactPhone = null!;
}

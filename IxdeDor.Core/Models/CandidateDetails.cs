/*
 * Holds a candidate's personal, contact, emergency-contact and bank details as observable state.
 * The CommunityToolkit source generator turns each [ObservableProperty] field into a PascalCase
 * public property that raises PropertyChanged when its value changes. FullName is computed on read
 * from the two name properties. Their change notifications keep bound views showing the current
 * FullName.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Text.Json.Serialization;

namespace IxdeDor.Core.Models;

public partial class CandidateDetails : ObservableObject
{
    /// <summary>
    /// FullName is derived and has no setter, so it is left out of JSON and only the name parts are
    /// stored.
    /// </summary>
    [JsonIgnore]
    public string FullName
    {
        // String concatenation treats null as empty, so "Ann" and "Lee" give "Ann Lee" while a
        // null LastName gives "Ann " with a trailing space.
        get => FirstName + " " + LastName;
    }

    [ObservableProperty]
    private int candidateId;

    [ObservableProperty]
    private string candCode;

    [ObservableProperty]
    private string email;

    [ObservableProperty]
    private string title;

    /// <summary>
    /// Setting FirstName or LastName also notifies FullName so bound views refresh it.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(FullName))]
    private string firstName;

    [ObservableProperty]
    private string middleName;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(FullName))]
    private string lastName;

    [ObservableProperty]
    private DateTimeOffset dateOfBirth;

    [ObservableProperty]
    private string gender;

    [ObservableProperty]
    private string address;

    [ObservableProperty]
    private string postCode;

    [ObservableProperty]
    private string country;

    [ObservableProperty]
    private string homePhone;

    [ObservableProperty]
    private string mobilePhone;

    [ObservableProperty]
    private string niNumber;

    [ObservableProperty]
    private string nationality;

    [ObservableProperty]
    private string socialNetworkProfileUrl;

    [ObservableProperty]
    private string candidateProfileSummary;

    [ObservableProperty]
    private string emergencyContactName;

    [ObservableProperty]
    private string emergencyContactRelationship;

    [ObservableProperty]
    private string emergencyContactPhone;

    [ObservableProperty]
    private string bankName;

    [ObservableProperty]
    private string bankAccountHolder;

    [ObservableProperty]
    private string bankSortCode;

    [ObservableProperty]
    private string bankAccountNumber;

    [ObservableProperty]
    private string buildingSocietyRollNumber;
}

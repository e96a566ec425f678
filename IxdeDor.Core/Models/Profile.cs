/*
 * Stores a user's profile (candidate details, picture URL and user object id) as observable
 * properties, keyed in LiteDB by an id that JSON serialization leaves out.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LiteDB;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace IxdeDor.Core.Models
{
    public partial class Profile : ObservableObject
    {
        [BsonId, JsonIgnore]
        int id;
        [ObservableProperty, AllowNull]
        CandidateDetails candidateDetails;
        [ObservableProperty, AllowNull]
        Uri profilePictureUrl;

        [ObservableProperty, AllowNull]
        string userObjectId;
    }
}

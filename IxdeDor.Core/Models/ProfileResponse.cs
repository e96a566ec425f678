/*
 * Wraps one Profile in a BaseResponse, exposing it as an observable property that may be null.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LiteDB;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace IxdeDor.Core.Models
{
    public partial class ProfileResponse : BaseResponse
    {
        [ObservableProperty, AllowNull] Profile profile;
        
    }
}

/*
 * Shared result shape for API answers: a success flag and a list of error messages, both
 * observable for binding.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;

namespace IxdeDor.Core.Models;

public partial class BaseResponse : ObservableObject
{
    [ObservableProperty]
    bool isSuccessful;

    [ObservableProperty]
    List<string> errorMessages = new();
}

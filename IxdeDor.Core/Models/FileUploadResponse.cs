/*
 * Extends BaseResponse with a change-notifying profile picture URL.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models
{
    public partial class FileUploadResponse : BaseResponse
    {
        [ObservableProperty]
        private string profilePictureUrl;
    }
}

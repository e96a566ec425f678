/*
 * Bundles what a device registration needs: a user object id, a device token, tags, a notification
 * opt-in flag and the device type, all exposed as change-notifying properties generated by the
 * toolkit.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models
{
    public partial class  DeviceRegistrationParams : ObservableObject
    {
        [ObservableProperty]
        private string userObjectId;

        [ObservableProperty]
        private string deviceToken;

        [ObservableProperty]
        private IEnumerable<string> tags;

        [ObservableProperty]
        private bool allowNotifications;

        [ObservableProperty]
        private MobileDeviceType deviceTypeId;
    }
}

using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using IxdeDor.Core.Models;
using Microsoft.Maui.Devices;

namespace LormeDor.Helpers
{
    public static class Extentions
    {
        /// <summary>
        /// Gets the description attribute from enum ex. [Description("Text")] enum_item = 0
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetDescription(this Enum value)
        {
            Type type = value.GetType();
            // Enum.GetName returns null for a value with no named member, such as a combined flags
            // value or a cast integer.
            string name = Enum.GetName(type, value);
            if (name != null)
            {
                FieldInfo field = type.GetField(name);
                if (field != null)
                {
                    if (Attribute.GetCustomAttribute(field,
                            typeof(DescriptionAttribute)) is DescriptionAttribute attr)
                    {
                        return attr.Description;
                    }
                }
            }
            // Null is returned, not the member name, when the value has no member or no
            // Description attribute, so callers must handle null.
            return null;
        }

        /// <summary>
        /// Returns the device platform type used on device registration
        /// </summary>
        /// <returns></returns>
        public static MobileDeviceType DeviceInfoToEnum()
        {
            // Any platform other than iOS or Android, for example Windows or Mac Catalyst, maps to
            // Windows.
            if (DeviceInfo.Platform.Equals(DevicePlatform.iOS))
            {
                return MobileDeviceType.Ios;
            }

            if (DeviceInfo.Platform.Equals(DevicePlatform.Android))
            {
                return MobileDeviceType.Android;
            }

            return MobileDeviceType.Windows;
        }

        /// <summary>
        /// Returns true if the string is not null, empty or whitespace.
        /// </summary>
        public static bool IsNotEmpty(this string str)
        {
            // The whitespace check alone already covers null and empty; the result is false for
            // null, "" and "   ".
            return !string.IsNullOrEmpty(str) && !string.IsNullOrWhiteSpace(str);
        }
    }
}

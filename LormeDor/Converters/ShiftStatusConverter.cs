/*
 * Maps a BookingStatus to the label shown for a shift; any status without a case, A included,
 * reads as Available, and a value that is not a BookingStatus, such as null, reads as Unknown.
 */
using System;
using System.Globalization;
using IxdeDor.Core.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace LormeDor.Converters
{
    public class ShiftStatusConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is BookingStatus status)
            {
                switch (status)
                {
                    case BookingStatus.U:
                        return "Accepted";
                    case BookingStatus.C:
                        return "Completed";
                    case BookingStatus.S:
                        return "Paid";
                    case BookingStatus.R:
                        return "Rejected";
                    case BookingStatus.F:
                        return "Cancelled";
                }

                // Reached for every BookingStatus without a case above, so a newly added enum
                // member shows as Available until it gets its own case.
                return "Available";
            }

            return "Unknown";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}

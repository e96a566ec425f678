/*
 * Maps a TimesheetStatus to its display label: A to Approved, P to Pending, S to Paid; other
 * statuses and values that are not a status, null included, give Unknown.
 */
using System;
using System.Globalization;
using IxdeDor.Core.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace LormeDor.Converters
{
    public class TimesheetStatusToStringConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TimesheetStatus status)
            {
                switch (status)
                {
                    case TimesheetStatus.A:
                        return "Approved";
                    case TimesheetStatus.P:
                        return "Pending";
                    case TimesheetStatus.S:
                        return "Paid";
                    // The default breaks out of the switch instead of returning, so unlisted
                    // members reach the shared Unknown return below, just like input that is not a
                    // status.
                    default:
                        break;
                }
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

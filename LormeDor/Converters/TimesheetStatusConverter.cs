/*
 * Converts a TimesheetStatus to a bool for bindings: equality with the TimesheetStatus parameter
 * when one is supplied, otherwise true only for P; values that are not a TimesheetStatus give
 * false.
 */
using System;
using System.Globalization;
using IxdeDor.Core.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace LormeDor.Converters
{
    public class TimesheetStatusConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TimesheetStatus status)
            {
                if (parameter is TimesheetStatus statusParam)
                {
                    return status == statusParam;
                }

                // A string parameter from XAML is not a TimesheetStatus, so it too lands on this P
                // check.
                return status == TimesheetStatus.P;
            }

            return false;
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

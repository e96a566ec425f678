/*
 * Binding converter that turns a BookingStatus into a bool: true when it equals the BookingStatus
 * passed as the converter parameter, or equals BookingStatus.A when no such parameter is given;
 * other values give false.
 */
using System;
using System.Globalization;
using IxdeDor.Core.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace LormeDor.Converters
{
    public class BookingConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is BookingStatus status)
            {
                if (parameter is BookingStatus statusParam)
                {
                    return status == statusParam;
                }

                // A parameter of any other type, such as a plain string written in XAML, also
                // falls through to this default check.
                return status == BookingStatus.A;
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

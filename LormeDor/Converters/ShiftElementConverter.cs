/*
 * Converter that returns true for every input, ignoring value, parameter and culture; implementing
 * IMarkupExtension lets XAML use it inline, with ProvideValue handing back this same instance.
 */
using System;
using System.Globalization;
using IxdeDor.Core.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace LormeDor.Converters
{
    public class ShiftElementConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: binding back throws.
            throw new NotImplementedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}

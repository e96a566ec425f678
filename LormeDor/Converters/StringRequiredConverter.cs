/*
 * Gives a required text field one color when the value holds text and another when it is null or
 * empty.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Xaml;

namespace LormeDor.Converters
{
    public class StringRequiredConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws InvalidCastException for a non-string value, and whitespace-only
            // text counts as filled because only IsNullOrEmpty is checked.
            if (!string.IsNullOrEmpty((string)value))
            {
                return Color.FromArgb("#f2f2f2");
            }

            return Color.FromArgb("#EA4545");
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

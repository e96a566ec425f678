/*
 * Turns a user name into a greeting chosen by the device's local hour, for use in bindings; values
 * that are not strings pass through unchanged.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace LormeDor.Converters
{
    public class GreetingConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string user)
            {
                // Hours 4 through 11 give morning and 12 through 16 give day; everything else,
                // including 0 to 3 after midnight, falls to evening, so at 02:30 the text is Good
                // evening.
                if (DateTime.Now.Hour >= 4 && DateTime.Now.Hour < 12)
                {
                    return $"Good morning, {user}!";
                }

                if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 17)
                {
                    return $"Good day, {user}!";
                }

                return $"Good evening, {user}!";
            }

            return value;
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

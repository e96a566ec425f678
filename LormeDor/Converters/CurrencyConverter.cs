/*
 * Value converter that formats numbers as pound currency for display; it converts one way only and
 * can be used inline as a XAML markup extension.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace LormeDor.Converters
{
    /// <summary>
    /// An amount as pounds, e.g. 1234.5 gives "£1,234.50".
    /// </summary>
    public class CurrencyConverter : IValueConverter, IMarkupExtension
    {
        static readonly CultureInfo Pounds = new CultureInfo("en-GB");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-string IConvertible goes through decimal and the fixed en-GB culture,
            // whatever the binding's culture is, so 7 gives "£7.00"; strings and other values pass
            // through unchanged.
            return value is IConvertible amount && value is not string
                ? System.Convert.ToDecimal(amount, CultureInfo.InvariantCulture).ToString("C", Pounds)
                : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning this instance lets XAML use the converter inline without declaring it as a
            // resource.
            return this;
        }
    }
}

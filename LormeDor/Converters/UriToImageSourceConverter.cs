/*
 * Turns a bound Uri or URL string into an image source, falling back to an image file named by the
 * converter parameter. It converts one way only and can be used inline as a XAML markup extension.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace LormeDor.Converters
{
    /// <summary>
    /// An image from the url, or the image file named by the parameter when there is no url.
    /// </summary>
    public class UriToImageSourceConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Uri uri)
            {
                return ImageSource.FromUri(uri);
            }

            if (value is string url && Uri.TryCreate(url, UriKind.Absolute, out var parsed))
            {
                return ImageSource.FromUri(parsed);
            }

            // With no string parameter there is no placeholder, and null is returned.
            return parameter is string placeholder ? ImageSource.FromFile(placeholder) : null;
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

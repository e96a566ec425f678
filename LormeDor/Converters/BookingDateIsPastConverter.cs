using System;
using System.Globalization;
using IxdeDor.Core.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace LormeDor.Converters
{
    /// <summary>
    /// Returns true when the booking's start moment is before the local current time; non-booking
    /// values give false.
    /// </summary>
    public class BookingDateIsPastConverter : IValueConverter, IMarkupExtension
    {
        /// <summary>
        /// Compares two dates ex. BookingDate - date of booking, BookingDateIsPast - provided date to compare with, returns true if date is in the past
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is BookingWorkDate booking)
            {
                // Start moment is the booking date plus start hours and minutes, e.g. date 10 June
                // 00:00 with 9 h and 30 min gives 10 June 09:30.
                var bookingStartDate = booking.BookingDate;
                bookingStartDate = bookingStartDate.AddHours(booking.StartTimeHours);
                // Compared with DateTime.Now, so the result depends on the device's local clock
                // and time zone and is evaluated only when the binding updates.
                var bookingDateIsPast = bookingStartDate.AddMinutes(booking.StartTimeMinutes) < DateTime.Now;

                if (bookingDateIsPast)
                {
                    return true;
                }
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

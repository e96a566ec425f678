/*
 * Returns true when a TimesheetWorkDate's start, its BookingDate plus StartTimeHours and
 * StartTimeMinutes, lies before the device's current local time; any other value gives false.
 */
using System;
using System.Globalization;
using IxdeDor.Core.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace LormeDor.Converters
{
    public class TimesheetDateIsPastConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TimesheetWorkDate booking)
            {
                var bookingStartDate = booking.BookingDate;
                // Example: a BookingDate at midnight with StartTimeHours 9 and StartTimeMinutes 30
                // gives 09:30 that day, which counts as past only once the clock is strictly after
                // it.
                bookingStartDate = bookingStartDate.AddHours(booking.StartTimeHours);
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

/*
 * Turns a bound TimeSpan into a short label that names only its largest nonzero unit of days,
 * hours, minutes or seconds. The unit takes a plural s unless the count is one, and any value that
 * is not a TimeSpan gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace EvvaTo.Converters
{
    public class TimeSpanToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TimeSpan timeSpan)
            {
                // Example: 1 day 5 hours gives "1 Day", 2 minutes 30 seconds gives "2 Minutes",
                // and a zero span gives "0 Seconds". Negative components fail every check above
                // and fall through to the seconds label.
                if (timeSpan.Days > 0)
                    return $"{timeSpan.Days} Day{(timeSpan.Days != 1 ? "s" : "")}";
                if (timeSpan.Hours > 0)
                    return $"{timeSpan.Hours} Hour{(timeSpan.Hours != 1 ? "s" : "")}";
                if (timeSpan.Minutes > 0)
                    return $"{timeSpan.Minutes} Minute{(timeSpan.Minutes != 1 ? "s" : "")}";
                return $"{timeSpan.Seconds} Second{(timeSpan.Seconds != 1 ? "s" : "")}";
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

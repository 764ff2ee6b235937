/*
 * Converts a bound user object to a Visibility for a logout control, one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Joystix_Pro_Communication.Class;
using Joystix_Pro_Communication.Enums;

namespace EvvaTo.Converters
{
    public sealed class LogoutVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // Visible only for an AppUser whose Status is In_Trial or Active. Null, any other type
            // or any other status all fall through to Collapsed.
            if (value is AppUser)
            {
                var user = value as AppUser;
                if (user.Status == AuthorizationStatus.In_Trial ||
                    user.Status == AuthorizationStatus.Active)
                    return System.Windows.Visibility.Visible;
            }
            return System.Windows.Visibility.Collapsed;

        }

        /// <summary>
        /// Throws, so bindings using this converter must not write back to the source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

/*
 * Shows an element only for an AppUser who is both Authorized and on a Trial account. A null
 * value, a non-user value or any other status or account type collapses it, and ConvertBack
 * throws, so only one-way bindings can use it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Joystix_Pro_Communication.Class;
using Joystix_Pro_Communication.Enums;

namespace EvvaTo.Converters
{
    public sealed class TrialVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is AppUser currentuser && currentuser.Status == AuthorizationStatus.Authorized &&
                currentuser.AccountType == AccountType.Trial) return Visibility.Visible;

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

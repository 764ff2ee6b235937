/*
 * WPF value converter that turns the bound user into a number: 1 when the value is an AppUser with
 * a Trial account type, and 2 for any other account type, a null value or a value of another type.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Joystix_Pro_Communication.Class;
using Joystix_Pro_Communication.Enums;

namespace EvvaTo.Converters
{
    public sealed class AccountTypeToLogoSpanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is AppUser currentuser && currentuser.AccountType == AccountType.Trial) return 1;

            return 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

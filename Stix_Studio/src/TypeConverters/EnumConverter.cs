using System;
using System.Windows;
using System.Windows.Data;

namespace Stix_Studio.TypeConverters
{
    public class EnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            var parameterString = parameter as string;
            if (parameterString == null) return DependencyProperty.UnsetValue;

            // Returns UnsetValue for a number that has no named enum member, so no radio button is
            // checked; a null value throws here.
            if (!Enum.IsDefined(value.GetType(), value))
                return DependencyProperty.UnsetValue;

            // True only when the parameter names the bound value, which lets one enum property
            // drive a group of radio buttons.
            return Enum.Parse(value.GetType(), parameterString).Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var parameterString = parameter as string;
            // Only a checked radio button writes back its parameter's enum value; an unchecked one
            // leaves the property alone. An unparsable name throws.
            if (Equals(value, false)) return Binding.DoNothing;
            if (parameterString != null) return Enum.Parse(targetType, parameterString);
            return DependencyProperty.UnsetValue;
        }
    }
}

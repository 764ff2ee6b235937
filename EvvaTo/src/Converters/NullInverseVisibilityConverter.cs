// ReSharper disable CommentTypo

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace EvvaTo.Converters
{
    public class NullInverseVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a null value shows the element. Any other value collapses it, even an empty
            // string or zero.
            if (value == null)
                return Visibility.Visible;

            return Visibility.Collapsed;
        }

        /// <summary>
        /// ConvertBack throws NotImplementedException, so this converter works only in one-way
        /// bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

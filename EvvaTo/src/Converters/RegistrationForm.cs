/*
 * Packs the registration view's two password boxes and its marketing opt-in flag into one
 * RegistrationForm object. A multi-value converter builds that object from three bound values, so
 * a single bound object carries all of them.
 */
using System.Windows.Data;
using Xceed.Wpf.Toolkit;

namespace EvvaTo.Converters
{
    public class RegistrationForm
    {
        #region Properties

        /// <summary>
        ///     User entered text for password.
        /// </summary>
        public WatermarkPasswordBox PasswordBox { get; set; }

        /// <summary>
        ///     User entered text for confirm password.
        /// </summary>
        public WatermarkPasswordBox ConfirmPasswordBox { get; set; }        

        /// <summary>
        /// Compares the boxes' current Password text each time it is read, not the text they held
        /// when the form was built. Both boxes must be set first.
        /// </summary>
        public bool AreEqual => PasswordBox.Password == ConfirmPasswordBox.Password;

        public bool AllowMarketing { get; set; }

        #endregion
    }

    public class MultiplePasswordBoxConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Values must arrive in the order password box, confirm box, marketing flag. Any count
            // other than three gives null, and a value of the wrong type at a position makes its
            // cast throw.
            if (values.Length == 3)
                return new RegistrationForm
                {
                    PasswordBox = (WatermarkPasswordBox) values[0],
                    ConfirmPasswordBox = (WatermarkPasswordBox) values[1],
                    AllowMarketing = (bool) values[2]
                };
            return null;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}

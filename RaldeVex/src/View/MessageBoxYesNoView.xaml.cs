/*
 * Code-behind for a yes/no message window: each button sets DialogResult, true for yes and false
 * for no, then closes the window, leaving the choice in DialogResult.
 */
using System.Windows;

namespace RaldeVex.View
{
    public partial class MessageBoxYesNoView
    {
        public MessageBoxYesNoView()
        {
            InitializeComponent();
        }

        private void BtnNoClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void BtnYesClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}

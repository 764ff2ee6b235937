/*
 * A registration view that opens hyperlinks outside the app and maps keys: Escape is swallowed,
 * and Return submits the form.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using EvvaTo.Converters;
using EvvaTo.ViewModel;


namespace EvvaTo.Controls
{
    /// <summary>
    /// Interaction logic for JSPRegistration.xaml
    /// </summary>
    public partial class JSPRegistration : UserControl
    {
        
        public JSPRegistration()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The link's absolute URI is handed to Process.Start, and the event is marked handled.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The cast runs for every key, so a DataContext of another type throws even for keys
            // that are ignored.
            var vm = (RegistrationViewModel)DataContext;
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
            }

            if (e.Key == Key.Return)
            {
                // The password box controls themselves go into the form rather than their text.
                // The command runs without a CanExecute check first.
                vm.RegisterCommand.Execute(new RegistrationForm() { ConfirmPasswordBox = ConfirmPasswordBox, PasswordBox = PasswordBox });
                e.Handled = true;
            }
        }
    }
}

/*
 * A login view whose only code filters keys: Escape is always swallowed, and Return is swallowed
 * while the login command cannot run.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EvvaTo.Controls
{
    /// <summary>
    /// Interaction logic for JSPLogin.xaml
    /// </summary>
    public partial class JSPLogin : UserControl
    {
        
        public JSPLogin()
        {
            InitializeComponent();
        }

        private void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // DataContext must be a LoginViewModel, since a null or different context throws on
            // the first key. The command's CanExecute is asked with the sender as its parameter.
            if ((!((ViewModel.LoginViewModel)DataContext).LoginButtonClickCommand.CanExecute(sender) && e.Key == Key.Return) ||
                e.Key == Key.Escape)
            {
                e.Handled = true;
            }
        }
    }
}

/*
 * Dialog where OK closes with a true DialogResult only if the view model accepts the edit, and
 * Cancel always closes with false.
 */
using Stix_Studio.ViewModel;
using System.Windows;

namespace Stix_Studio.View
{
    /// <summary>
    /// Interaction logic for BindingEditorView.xaml
    /// </summary>
    public partial class BindingEditorView : Window
    {
        public BindingEditorView()
        {
            InitializeComponent();
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            // The cast throws unless DataContext is a BindingEditorViewModel; if OnOk returns
            // false, the window stays open.
            if (((BindingEditorViewModel)DataContext).OnOk())
            {
                DialogResult = true;
                Close();
            }

        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}

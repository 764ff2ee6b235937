/*
 * Editor window whose code-behind only loads its XAML content.
 */
using System.Windows;

namespace Stix_Studio.View
{
    public partial class StikEditorView : Window
    {
        public StikEditorView()
        {
            InitializeComponent();
        }
    }
}

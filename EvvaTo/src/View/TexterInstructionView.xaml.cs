/*
 * Instruction window whose hyperlinks are opened outside the app by passing each link's URI string
 * to Process.Start.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

namespace EvvaTo.View
{
    /// <summary>
    /// Interaction logic for TexterInstructionView.xaml
    /// </summary>
    public partial class TexterInstructionView : Window
    {
        public TexterInstructionView()
        {
            InitializeComponent();
        }

        private void NavigateUri(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }
    }
}

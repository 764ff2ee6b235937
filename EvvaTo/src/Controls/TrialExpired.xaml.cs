using System.Windows;

namespace EvvaTo.Controls
{
    /// <summary>
    /// Interaction logic for TrialExpired.xaml
    /// </summary>
    public partial class TrialExpired : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Only loads the content defined in this control's XAML.
        /// </summary>
        public TrialExpired()
        {
            InitializeComponent();
        }
    }
}

using System.Windows;

namespace EvvaTo.View
{
    /// <summary>
    /// Interaction logic for AdvancedView.xaml
    /// </summary>
    public partial class AdvancedView : Window
    {
        public AdvancedView()
        {
            InitializeComponent();
        }
    }
}

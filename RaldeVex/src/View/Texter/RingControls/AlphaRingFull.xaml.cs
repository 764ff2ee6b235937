/*
 * Code-behind for a user control whose only logic is loading the element tree declared in its XAML
 * markup, with no further state.
 */
namespace RaldeVex.View.Texter.RingControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;

    /// <summary>
    /// Interaction logic for AlphaRingFull.xaml
    /// </summary>
    public partial class AlphaRingFull : UserControl
    {
        public AlphaRingFull()
        {
            this.InitializeComponent();
        }
    }
}

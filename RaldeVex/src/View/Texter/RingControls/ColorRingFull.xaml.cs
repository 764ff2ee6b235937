/*
 * Code-behind for a user control that only builds its XAML-declared content in the constructor and
 * holds no state or handlers.
 */
namespace RaldeVex.View.Texter.RingControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;

    /// <summary>
    /// Interaction logic for ColorRingFull.xaml
    /// </summary>
    public partial class ColorRingFull : UserControl
    {
        public ColorRingFull()
        {
            this.InitializeComponent();
        }
    }
}

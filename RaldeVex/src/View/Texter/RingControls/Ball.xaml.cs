namespace RaldeVex.View.Texter.RingControls
{
    using System.Windows;
    using System.Windows.Controls;


    /// <summary>
    /// Interaction logic for Ball.xaml
    /// </summary>
    public partial class Ball : UserControl
    {
        public Ball()
        {
            // Creates the single ControllerBall ellipse declared in the XAML; nothing else is set
            // up.
            this.InitializeComponent();
        }
    }
}

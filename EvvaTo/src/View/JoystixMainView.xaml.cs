/*
 * Code-behind of the main window. It hands closing, activation and loading to the
 * JoystixMainViewModel held in DataContext, and it runs a one-second timer that blinks a rectangle
 * between transparent and red while the view model reports no controller. The timer starts on load
 * and restarts through LostController when the detection text becomes "Please Attach Controller".
 * Once ControllerFound is true, the timer stops and leaves the rectangle transparent. Every cast
 * expects DataContext to be a JoystixMainViewModel.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using EvvaTo.ViewModel;

namespace EvvaTo.View
{
    /// <summary>
    /// Interaction logic for JoystixMainView.xaml
    /// </summary>
    public partial class JoystixMainView : Window
    {
        private DispatcherTimer _TimerControllerNotFound;
        private readonly SolidColorBrush _ControllerRectSolidColor;
        /// <summary>
        /// Only these two brush instances are ever assigned to the rectangle's Fill, which lets the
        /// tick compare Fill by reference.
        /// </summary>
        private SolidColorBrush _ControllerRectBlinkColor;

        public JoystixMainView()
        {
            InitializeComponent();
            _ControllerRectSolidColor = new SolidColorBrush(Colors.Transparent);
            _ControllerRectBlinkColor = new SolidColorBrush(Colors.Red);
            txtDetecting.TextChanged += txtDetecting_TextChanged;
        }

        /// <summary>
        /// A text of exactly "Please Attach Controller" starts the blink timer again; any other text
        /// leaves it as it is.
        /// </summary>
        private void txtDetecting_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (txtDetecting.Text == "Please Attach Controller")
                LostController();
        }

        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ((JoystixMainViewModel)DataContext).WindowClosing.Execute(null);
        }

        /// <summary>
        /// Lets the view model check for a purchase made in the browser after Buy Now.
        /// </summary>
        private void WindowActivated(object sender, System.EventArgs e)
        {
            ((JoystixMainViewModel)DataContext).WindowActivated.Execute(null);
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Opens the hyperlink's target outside the app by passing its URI string to
            // Process.Start.
            Process.Start(e.Uri.ToString());
        }

        /// <summary>
        /// The native window handle is available once the window has loaded, so the handle and the
        /// window are passed to the view model here rather than in the constructor.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            ((JoystixMainViewModel)DataContext).SetParent(new WindowInteropHelper(this).Handle);
            ((JoystixMainViewModel)DataContext).Parent = this;

            StartFindControllerTimer();
        }

        /// <summary>
        /// Each call stops the previous timer and creates and starts a new one, so only one ticks.
        /// </summary>
        public void StartFindControllerTimer()
        {
            _TimerControllerNotFound?.Stop();
            _TimerControllerNotFound = new DispatcherTimer() { Interval = System.TimeSpan.FromSeconds(1) };
            _TimerControllerNotFound.Tick += _TimerControllerNotFound_Tick;
            _TimerControllerNotFound.Start();
        }

        public void LostController()
        {
            // Dispatcher.Invoke lets callers on any thread restart the timer; the call blocks
            // until the restart has run on the UI thread.
            Dispatcher.Invoke(StartFindControllerTimer);
        }

        private void _TimerControllerNotFound_Tick(object sender, System.EventArgs e)
        {
            // Checked once per second; once the controller is found, the timer stops and the
            // rectangle stays transparent until LostController starts blinking again.
            if (((JoystixMainViewModel)DataContext).ControllerFound)
            {
                _TimerControllerNotFound.Stop();

                Dispatcher.Invoke(() =>
                    rectControllerDetection.Fill = _ControllerRectSolidColor
                );
            }
            else
                rectControllerDetection.Dispatcher.Invoke(() =>
                {
                    // Toggling on each tick gives one second of red and then one second of
                    // transparent.
                    if (rectControllerDetection.Fill == _ControllerRectBlinkColor)
                        rectControllerDetection.Fill = _ControllerRectSolidColor;
                    else
                        rectControllerDetection.Fill = _ControllerRectBlinkColor;
                });
        }
    }
}

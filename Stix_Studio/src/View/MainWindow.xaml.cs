/*
 * Code-behind for the main window: it loads the XAML layout and puts keyboard focus in NewStikName
 * each time NewStikCanvas becomes visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Stix_Studio.ViewModel;
using System.Windows.Threading;

namespace Stix_Studio.View
{
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void NewStikCanvas_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (NewStikCanvas.Visibility == Visibility.Visible)
            {
                // Queued at Render priority so focus is set once the newly shown panel can take
                // it.
                Dispatcher.BeginInvoke(new Action(() => { FocusManager.SetFocusedElement(this, NewStikName); }), DispatcherPriority.Render);
            }
        }
    }
}

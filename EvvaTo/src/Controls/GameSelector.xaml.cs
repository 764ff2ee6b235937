/*
 * A WPF user control that exposes two command slots, one for playing and one for viewing controls,
 * both taking a Stik argument, so its XAML and the hosting view can bind them. It has no logic of
 * its own beyond loading its markup.
 */
using GalaSoft.MvvmLight.Command;
using Joystix_Pro.Stix;
using System.Windows;
using System.Windows.Controls;

namespace EvvaTo.Controls
{
    /// <summary>
    /// Interaction logic for GameSelector.xaml
    /// </summary>
    public partial class GameSelector : UserControl
    {
        /// <summary>
        /// Registered with a null default, so the command stays null until a binding or setter
        /// supplies one.
        /// </summary>
        public static readonly DependencyProperty PlayCommandProperty = DependencyProperty.Register(nameof(PlayCommand), typeof(RelayCommand<Stik>), typeof(GameSelector), new PropertyMetadata(null));

        public static readonly DependencyProperty ViewControlsCommandProperty = DependencyProperty.Register(nameof(ViewControlsCommand), typeof(RelayCommand<Stik>), typeof(GameSelector), new PropertyMetadata(null));

        /// <summary>
        /// The CLR wrappers only forward to GetValue and SetValue, so bindings that bypass them
        /// still see the same value.
        /// </summary>
        public RelayCommand<Stik> PlayCommand
        {
            get => (RelayCommand<Stik>)GetValue(PlayCommandProperty);
            set => SetValue(PlayCommandProperty, value);
        }
        public RelayCommand<Stik> ViewControlsCommand
        {
            get => (RelayCommand<Stik>)GetValue(ViewControlsCommandProperty);
            set => SetValue(ViewControlsCommandProperty, value);
        }

        public GameSelector()
        {
            InitializeComponent();
        }


    }
}

/*
 * A WPF user control for one tile that offers both routed events and command properties for play
 * and view-controls actions, each carrying a Stik. The events use the routed event system, so
 * handlers can be attached on the tile or on any element above it. The commands are dependency
 * properties that default to null. Nothing shown here raises the events or runs the commands.
 */
using GalaSoft.MvvmLight.Command;
using Joystix_Pro.Stix;
using System;
using System.Windows;
using System.Windows.Controls;

namespace EvvaTo.Controls
{
    /// <summary>
    /// Interaction logic for GameTile.xaml
    /// </summary>
    public partial class GameTile : UserControl
    {
        /// <summary>
        /// Bubble routing lets an ancestor such as a list or window handle the request without
        /// subscribing to each tile. The handler type is EventHandler&lt;Stik&gt;, so handlers take
        /// a Stik argument.
        /// </summary>
        public static readonly RoutedEvent PlayRequestedEvent = EventManager.RegisterRoutedEvent(nameof(PlayRequested), RoutingStrategy.Bubble, typeof(EventHandler<Stik>), typeof(GameTile));

        public static readonly RoutedEvent ViewControlsRequestedEvent = EventManager.RegisterRoutedEvent(nameof(ViewControlsRequested), RoutingStrategy.Bubble, typeof(EventHandler<Stik>), typeof(GameTile));

        public static readonly DependencyProperty PlayCommandProperty = DependencyProperty.Register(nameof(PlayCommand), typeof(RelayCommand<Stik>), typeof(GameTile), new PropertyMetadata(null));

        public static readonly DependencyProperty ViewControlsCommandProperty = DependencyProperty.Register(nameof(ViewControlsCommand), typeof(RelayCommand<Stik>), typeof(GameTile), new PropertyMetadata(null));

        /// <summary>
        /// The accessors go through AddHandler and RemoveHandler, so subscribing with += joins the
        /// routed event rather than a private delegate list.
        /// </summary>
        public event EventHandler<Stik> PlayRequested
        {
            add { AddHandler(PlayRequestedEvent, value); }
            remove { RemoveHandler(PlayRequestedEvent, value); }
        }
        public event EventHandler<Stik> ViewControlsRequested
        {
            add { AddHandler(ViewControlsRequestedEvent, value); }
            remove { RemoveHandler(ViewControlsRequestedEvent, value); }
        }

        /// <summary>
        /// These duplicate the selector's command properties, so each tile can carry its own
        /// binding.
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

        public GameTile()
        {
            InitializeComponent();

        }
    }
}

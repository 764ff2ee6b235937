/*
 * Shows, over a controller baseplate image, the action names bound to each controller button for
 * the active mode of a Stik. The constructor fills the labels for mode 0, picks the baseplate
 * picture from the service's controller info, and subscribes to the service's mode change event.
 * Each mode change empties every label, then writes one label (plus an optional "long" label) per
 * mapping of that mode. Mode changes arriving off the UI thread are re-queued onto the control's
 * Dispatcher before any label is touched.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Autofac;
using GalaSoft.MvvmLight.Messaging;
using Joystix_Pro;
using Joystix_Pro.Enums;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Stix;
using RaldeVex.Model;
using Xceed.Wpf.Toolkit;
using Path = System.IO.Path;

namespace EvvaTo.Controls
{
    /// <summary>
    /// Interaction logic for StikBindingShowcase.xaml
    /// </summary>
    public partial class StikBindingShowcase : UserControl
    {
        private bool _LeftStickOnBottom;

        /// <summary>
        /// Holds ModeChanged as a typed delegate so it can be passed to Dispatcher.BeginInvoke,
        /// which takes a Delegate rather than a method group; it must be set before ModeChanged can
        /// run off the UI thread.
        /// </summary>
        private readonly Joystix_Pro.Services.JoystixProServiceDelegates.OnModeChange _ModeChangeHandler;

        /// <summary>
        /// The binding set whose ButtonMappings supply the label text; read-only after construction
        /// and exposed through Stik.
        /// </summary>
        private readonly Stik _stik;

        public Stik Stik
        {
            get { return _stik; }
        }
    

        /// <summary>
        /// Builds only the XAML tree: _stik stays null, nothing is subscribed and no label is
        /// filled.
        /// </summary>
        public StikBindingShowcase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order matters: _stik is stored before ModeChanged reads its mappings,
        /// InitializeComponent creates the label fields before they are cleared, and
        /// _ModeChangeHandler is assigned before the event can fire.
        /// </summary>
        public StikBindingShowcase(Stik stik, Joystix_Pro.Interfaces.IJoystixProService joystixProService)
        {
            _stik = stik;
            InitializeComponent();
            ClearAllLabels();
            _ModeChangeHandler = ModeChanged;
            // ModeChanged accepts calls from any thread, so the service may raise this event from
            // a background thread.
            joystixProService.ModeChange += ModeChanged;
            // Paints mode 0 straight away so the labels are filled before the first mode change
            // event.
            ModeChanged(0);
            string controllerImagePath;
            // A known controller whose name lacks "VX-CT" uses a folder named by its product id,
            // e.g. product id 1234 gives ControllerPath\1234\Baseplate.png. A null ControllerInfo,
            // or a name containing "VX-CT", falls back to the XBOX360_CONTROLLER folder.
            if (joystixProService.ControllerInfo != null && !joystixProService.ControllerInfo.Name.Contains("VX-CT"))
                controllerImagePath = Path.Combine(Globals.ControllerPath, joystixProService.ControllerInfo.ProductId.ToString(), "Baseplate.png");
            else
                controllerImagePath = Path.Combine(Globals.ControllerPath, "XBOX360_CONTROLLER", "Baseplate.png");
            // new Uri accepts the combined path only if it is absolute; a relative path throws
            // UriFormatException.
            controllerImage.Source =  new BitmapImage(new Uri(controllerImagePath));
        }

        /// <summary>
        /// Redraws every label for newMode. It first checks the calling thread, because WPF
        /// controls may only be changed on the thread that owns their Dispatcher.
        /// </summary>
        private void ModeChanged(int newMode)
        {
            if (Dispatcher.Thread != System.Threading.Thread.CurrentThread)
            {
                // BeginInvoke queues the same method back onto the UI thread at Normal priority
                // and returns at once. The labels therefore update later, and in the order the
                // changes were queued.
                Dispatcher.BeginInvoke(_ModeChangeHandler, System.Windows.Threading.DispatcherPriority.Normal, newMode);
                return;
            }
            // Clearing first means a button with no mapping in the new mode shows blank rather
            // than the text left from the previous mode.
            ClearAllLabels();
            // newMode is used directly as the key into ButtonMappings, so it must name an entry
            // that ButtonMappings holds. If a mode maps the same button twice, the later mapping
            // overwrites the earlier label.
            foreach (var mapping in _stik.ButtonMappings[newMode])
            {
                SetButtonActionOnLabel(mapping);
            }
        }

        /// <summary>
        /// Routes one mapping to the label placed over its button. Buttons not listed in the switch
        /// are ignored.
        /// </summary>
        private void SetButtonActionOnLabel(ControllerToButtonMapping mapping)
        {
            switch (mapping.GamePadbutton)
            {
                // The face buttons follow the Xbox layout: A is bottom, B is right, X is left and
                // Y is top. The Long label shows the optional second action joined with " + ". For
                // example, names "Jump" and "Dash" give "Jump" and " + Dash". A null or empty long
                // name gives "".
                case (ControllerButtons.AButton):
                    bottomFaceButtonLabel.Content = mapping.FriendlyActionName;
                    bottomFaceButtonLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : (" + " + mapping.LongFriendlyActionName);
                    break;
                case (ControllerButtons.BButton):
                    rightFaceButtonLabel.Content = mapping.FriendlyActionName;
                    rightFaceButtonLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : (" + " + mapping.LongFriendlyActionName);
                    break;
                case (ControllerButtons.XButton):
                    leftFaceButtonLabel.Content = mapping.FriendlyActionName;
                    leftFaceButtonLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : (" + " + mapping.LongFriendlyActionName);
                    break;
                case (ControllerButtons.YButton):
                    topFaceButtonLabel.Content = mapping.FriendlyActionName;
                    topFaceButtonLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : (" + " + mapping.LongFriendlyActionName);
                    break;
                // Thumbstick directions have no Long label, so only FriendlyActionName is shown
                // for them.
                case (ControllerButtons.LeftThumbStickUp):
                    leftStickUpLabel.Content = mapping.FriendlyActionName;
                    break;
                case (ControllerButtons.LeftThumbStickLeft):
                    leftStickLeftLabel.Content = mapping.FriendlyActionName;
                    break;
                case (ControllerButtons.LeftThumbStickDown):
                    leftStickDownLabel.Content = mapping.FriendlyActionName;
                    break;
                case (ControllerButtons.LeftThumbStickRight):
                    leftStickRightLabel.Content = mapping.FriendlyActionName;
                    break;
                case (ControllerButtons.RightThumbStickUp):
                    rightStickUpLabel.Content = mapping.FriendlyActionName;
                    break;
                case (ControllerButtons.RightThumbStickLeft):
                    rightStickLeftLabel.Content = mapping.FriendlyActionName;
                    break;
                case (ControllerButtons.RightThumbStickDown):
                    rightStickDownLabel.Content = mapping.FriendlyActionName;
                    break;
                case (ControllerButtons.RightThumbStickRight):
                    rightStickRightLabel.Content = mapping.FriendlyActionName;
                    break;
                case (ControllerButtons.DPadUp):
                    dPadUpLabel.Content = mapping.FriendlyActionName;
                    dPadUpLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : (" + " + mapping.LongFriendlyActionName);
                    break;
                case (ControllerButtons.DPadLeft):
                    dPadLeftLabel.Content = mapping.FriendlyActionName;
                    dPadLeftLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : (" + " + mapping.LongFriendlyActionName);
                    break;
                case (ControllerButtons.DPadDown):
                    dPadDownLabel.Content = mapping.FriendlyActionName;
                    dPadDownLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : (" + " + mapping.LongFriendlyActionName);
                    break;
                case (ControllerButtons.DPadRight):
                    dPadRightLabel.Content = mapping.FriendlyActionName;
                    dPadRightLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : (" + " + mapping.LongFriendlyActionName);
                    break;
                // SelButton is shown on the label named for the Back button.
                case (ControllerButtons.SelButton):
                    backButtonLabel.Content = mapping.FriendlyActionName;
                    backButtonLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : (" + " + mapping.LongFriendlyActionName);
                    break;
                case (ControllerButtons.StartButton):
                    startButtonLabel.Content = mapping.FriendlyActionName;
                    startButtonLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : (" + " + mapping.LongFriendlyActionName);
                    break;
                case (ControllerButtons.LeftTriggerButton):
                    leftTriggerLabel.Content = mapping.FriendlyActionName;
                    leftTriggerLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : (" + " + mapping.LongFriendlyActionName);
                    break;
                case (ControllerButtons.RightTriggerButton):
                    rightTriggerLabel.Content = mapping.FriendlyActionName;
                    rightTriggerLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : (" + " + mapping.LongFriendlyActionName);
                    break;
                case (ControllerButtons.LeftShoulderButton):
                    leftShoulderButtonLabel.Content = mapping.FriendlyActionName;
                    leftShoulderButtonLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : (" + " + mapping.LongFriendlyActionName);
                    break;
                case (ControllerButtons.RightShoulderButton):
                    rightShoulderButtonLabel.Content = mapping.FriendlyActionName;
                    rightShoulderButtonLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : (" + " + mapping.LongFriendlyActionName);
                    break;
                case (ControllerButtons.LeftThumbButton):
                    leftStickClickLabel.Content = mapping.FriendlyActionName;
                    leftStickClickLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : (" + " + mapping.LongFriendlyActionName);
                    break;
                case (ControllerButtons.RightThumbButton):
                    rightStickClickLabel.Content = mapping.FriendlyActionName;
                    rightStickClickLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : (" + " + mapping.LongFriendlyActionName);
                    break; 
            }
        }


        /// <summary>
        /// Sets every short label and every Long label to string.Empty, so labels keep no text from
        /// an earlier mode or from the XAML defaults. It runs in the constructor and again at the
        /// start of each ModeChanged.
        /// </summary>
        private void ClearAllLabels()
        {
            bottomFaceButtonLabel.Content = string.Empty;
            rightFaceButtonLabel.Content = string.Empty;
            leftFaceButtonLabel.Content = string.Empty;
            topFaceButtonLabel.Content = string.Empty;
            leftStickUpLabel.Content = string.Empty;
            leftStickLeftLabel.Content = string.Empty;
            leftStickDownLabel.Content = string.Empty;
            leftStickRightLabel.Content = string.Empty;
            rightStickUpLabel.Content = string.Empty;
            rightStickLeftLabel.Content = string.Empty;
            rightStickDownLabel.Content = string.Empty;
            rightStickRightLabel.Content = string.Empty;
            dPadUpLabel.Content = string.Empty;
            dPadLeftLabel.Content = string.Empty;
            dPadDownLabel.Content = string.Empty;
            dPadRightLabel.Content = string.Empty;
            backButtonLabel.Content = string.Empty;
            startButtonLabel.Content = string.Empty;
            leftTriggerLabel.Content = string.Empty;
            rightTriggerLabel.Content = string.Empty;
            leftShoulderButtonLabel.Content = string.Empty;
            rightShoulderButtonLabel.Content = string.Empty;
            leftStickClickLabel.Content = string.Empty;
            rightStickClickLabel.Content = string.Empty;
            // The Long labels exist only for buttons that can carry a second action; the stick
            // directions have none.
            bottomFaceButtonLabelLong.Content = string.Empty;
            rightFaceButtonLabelLong.Content = string.Empty;
            leftFaceButtonLabelLong.Content = string.Empty;
            topFaceButtonLabelLong.Content = string.Empty;
            dPadUpLabelLong.Content = string.Empty;
            dPadLeftLabelLong.Content = string.Empty;
            dPadDownLabelLong.Content = string.Empty;
            dPadRightLabelLong.Content = string.Empty;
            backButtonLabelLong.Content = string.Empty;
            startButtonLabelLong.Content = string.Empty;
            leftTriggerLabelLong.Content = string.Empty;
            leftTriggerLabelLong.Content = string.Empty;
            rightTriggerLabelLong.Content = string.Empty;
            leftShoulderButtonLabelLong.Content = string.Empty;
            rightShoulderButtonLabelLong.Content = string.Empty;
            leftStickClickLabelLong.Content = string.Empty;
            rightStickClickLabelLong.Content = string.Empty;
        }
    }
}

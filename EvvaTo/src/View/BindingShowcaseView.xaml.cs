/*
 * Shows which game action each controller input is bound to for a Stik, over a picture of the
 * attached controller. The constructor fills the labels for mode 0 and subscribes to the service's
 * ModeChange event. Each mode change clears every label and then writes the mappings of the new
 * mode, so inputs with no mapping in that mode show blank. ModeChanged may be raised off the UI
 * thread, and it re-queues itself on the window's dispatcher before touching any label.
 */
using Joystix_Pro.Enums;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Services;
using Joystix_Pro.Stix;
using RaldeVex.Model;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace EvvaTo.View
{
    /// <summary>
    /// Interaction logic for BindingShowcaseView.xaml
    /// </summary>
    public partial class BindingShowcaseView : Window
    {
        private bool _LeftStickOnBottom;
        /// <summary>
        /// Cached delegate for ModeChanged, used because Dispatcher.BeginInvoke takes a Delegate
        /// rather than a method group; it is assigned before the event subscription, so it is set
        /// before any ModeChange call can arrive.
        /// </summary>
        private readonly JoystixProServiceDelegates.OnModeChange _ModeChangeHandler;
        /// <summary>
        /// Source of the per-mode mapping lists, indexed by the mode number passed to ModeChanged.
        /// </summary>
        private readonly Stik _Stik;
        
        public BindingShowcaseView(Stik stik, IJoystixProService joystixProService)
        {
            // The labels used below exist only after InitializeComponent, so it must run before
            // ClearAllLabels or any mapping is shown.
            InitializeComponent();
            ClearAllLabels();
            _ModeChangeHandler = ModeChanged;
            _Stik = stik;
            // The service may raise this event on another thread; ModeChanged handles that by
            // dispatching itself to the UI thread.
            joystixProService.ModeChange += ModeChanged;
            // For example, a window titled "Bindings" and a game named "Racer" gives "Bindings -
            // Racer".
            Title += " - " + stik.GameName;
            // Shows mode 0 when the window opens; this runs at once because the constructor is
            // already on the UI thread.
            ModeChanged(0);

            string path;
            // Any controller whose name contains "Mano" uses the Joystix360MiniFolder; every
            // other controller is looked up by its product id, so a product id with no folder
            // gives a path to a missing file.
            if (!joystixProService.ControllerInfo.Name.Contains("Mano"))
                path = Path.Combine(Globals.ControllerPath, joystixProService.ControllerInfo.ProductId.ToString(), Globals.ControllerPng);
            else
                path = Path.Combine(Globals.ControllerPath, Globals.Joystix360MiniFolder, Globals.ControllerPng);

            // new Uri(path) needs an absolute path, so Globals.ControllerPath must yield one; the
            // image is loaded from the file chosen by the branch above.
            controllerImage.Source = new BitmapImage(new System.Uri(path));
        }

        private void ModeChanged(int newMode)
        {
            // The labels belong to the dispatcher thread. A call from another thread is queued
            // with BeginInvoke and returns at once, so the labels change later, after the caller
            // has moved on.
            if (Dispatcher.Thread != Thread.CurrentThread)
            {
                Dispatcher.BeginInvoke(_ModeChangeHandler, DispatcherPriority.Normal, newMode);
                return;
            }

            // Clearing first stops labels from the previous mode staying visible for inputs that
            // the new mode does not map.
            ClearAllLabels();
            // Mappings are applied in order, so if two mappings in one mode name the same input,
            // the text of the later one is what stays shown.
            foreach (var mapping in _Stik.ButtonMappings[newMode])
            {
                SetButtonActionOnLabel(mapping);
            }
        }

        private void SetButtonActionOnLabel(ControllerToButtonMapping mapping)
        {
            // A mapping with no gamepad input has no label to fill, so it is skipped.
            if(!mapping.GamePadbutton.HasValue)
                return;
            
            // Face buttons are placed by position: A bottom, B right, X left, Y top. Thumb-stick
            // directions set only a short label. Every other case also sets a Long label, which
            // gets ": " before the long name, or stays empty when that name is null or empty; for
            // example, a long name "Open map" shows as ": Open map". Inputs with no case here are
            // ignored.
            switch (mapping.GamePadbutton)
            {
                case ControllerButtons.AButton:
                    bottomFaceButtonLabel.Content = mapping.FriendlyActionName;
                    bottomFaceButtonLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : ": " + mapping.LongFriendlyActionName;
                    break;
                case ControllerButtons.BButton:
                    rightFaceButtonLabel.Content = mapping.FriendlyActionName;
                    rightFaceButtonLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : ": " + mapping.LongFriendlyActionName;
                    break;
                case ControllerButtons.XButton:
                    leftFaceButtonLabel.Content = mapping.FriendlyActionName;
                    leftFaceButtonLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : ": " + mapping.LongFriendlyActionName;
                    break;
                case ControllerButtons.YButton:
                    topFaceButtonLabel.Content = mapping.FriendlyActionName;
                    topFaceButtonLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : ": " + mapping.LongFriendlyActionName;
                    break;
                case ControllerButtons.LeftThumbStickUp:
                    leftStickUpLabel.Content = mapping.FriendlyActionName;
                    break;
                case ControllerButtons.LeftThumbStickLeft:
                    leftStickLeftLabel.Content = mapping.FriendlyActionName;
                    break;
                case ControllerButtons.LeftThumbStickDown:
                    leftStickDownLabel.Content = mapping.FriendlyActionName;
                    break;
                case ControllerButtons.LeftThumbStickRight:
                    leftStickRightLabel.Content = mapping.FriendlyActionName;
                    break;
                case ControllerButtons.RightThumbStickUp:
                    rightStickUpLabel.Content = mapping.FriendlyActionName;
                    break;
                case ControllerButtons.RightThumbStickLeft:
                    rightStickLeftLabel.Content = mapping.FriendlyActionName;
                    break;
                case ControllerButtons.RightThumbStickDown:
                    rightStickDownLabel.Content = mapping.FriendlyActionName;
                    break;
                case ControllerButtons.RightThumbStickRight:
                    rightStickRightLabel.Content = mapping.FriendlyActionName;
                    break;
                case ControllerButtons.DPadUp:
                    dPadUpLabel.Content = mapping.FriendlyActionName;
                    dPadUpLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : ": " + mapping.LongFriendlyActionName;
                    break;
                case ControllerButtons.DPadLeft:
                    dPadLeftLabel.Content = mapping.FriendlyActionName;
                    dPadLeftLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : ": " + mapping.LongFriendlyActionName;
                    break;
                case ControllerButtons.DPadDown:
                    dPadDownLabel.Content = mapping.FriendlyActionName;
                    dPadDownLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : ": " + mapping.LongFriendlyActionName;
                    break;
                case ControllerButtons.DPadRight:
                    dPadRightLabel.Content = mapping.FriendlyActionName;
                    dPadRightLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : ": " + mapping.LongFriendlyActionName;
                    break;
                // SelButton is shown on the back button label.
                case ControllerButtons.SelButton:
                    backButtonLabel.Content = mapping.FriendlyActionName;
                    backButtonLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : ": " + mapping.LongFriendlyActionName;
                    break;
                case ControllerButtons.StartButton:
                    startButtonLabel.Content = mapping.FriendlyActionName;
                    startButtonLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : ": " + mapping.LongFriendlyActionName;
                    break;
                case ControllerButtons.LeftTriggerButton:
                    leftTriggerLabel.Content = mapping.FriendlyActionName;
                    leftTriggerLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : ": " + mapping.LongFriendlyActionName;
                    break;
                case ControllerButtons.RightTriggerButton:
                    rightTriggerLabel.Content = mapping.FriendlyActionName;
                    rightTriggerLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : ": " + mapping.LongFriendlyActionName;
                    break;
                case ControllerButtons.LeftShoulderButton:
                    leftShoulderButtonLabel.Content = mapping.FriendlyActionName;
                    leftShoulderButtonLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : ": " + mapping.LongFriendlyActionName;
                    break;
                case ControllerButtons.RightShoulderButton:
                    rightShoulderButtonLabel.Content = mapping.FriendlyActionName;
                    rightShoulderButtonLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : ": " + mapping.LongFriendlyActionName;
                    break;
                // Stick clicks, unlike stick directions, do have a Long label.
                case ControllerButtons.LeftThumbButton:
                    leftStickClickLabel.Content = mapping.FriendlyActionName;
                    leftStickClickLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : ": " + mapping.LongFriendlyActionName;
                    break;
                case ControllerButtons.RightThumbButton:
                    rightStickClickLabel.Content = mapping.FriendlyActionName;
                    rightStickClickLabelLong.Content = string.IsNullOrEmpty(mapping.LongFriendlyActionName) ? "" : ": " + mapping.LongFriendlyActionName;
                    break;
            }
        }

       /// <summary>
       /// Empties every short label and then each Long label; the stick direction labels have no
       /// Long counterpart, so the second group is shorter.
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

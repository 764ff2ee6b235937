/*
 * Captures one key, mouse button or wheel step as a KeyItem and reports it through OnKeysCaptured.
 * A key-down or mouse-down stores the latest non-modifier input as held in _Keys, while modifier
 * presses only update _ModifierKeys. The matching key-up or mouse-up runs KeyUpResolver, which
 * builds the item once nothing is held and then resets both. Pressing and releasing a modifier
 * alone captures that modifier, and a wheel turn is reported at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Joystix_Pro.Containers;
using Joystix_Pro.Enums;
using MouseButton = System.Windows.Input.MouseButton;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;

namespace Stix_Studio.View
{
    public partial class SetKeyView
    {
        public delegate void KeysCaptured(KeyItem keyItem);

        /// <summary>
        /// Tracked non-modifier inputs mapped to whether they are still held; each press clears it
        /// first, so it holds at most one entry.
        /// </summary>
        private Dictionary<VirtualKeyCode, bool> _Keys;
        /// <summary>
        /// Modifier state seen on the last key-down, read when the capture completes and reset
        /// after it.
        /// </summary>
        private ModifierKeys _ModifierKeys;
        private bool _Done;

        public event KeysCaptured OnKeysCaptured;
        public void OnOnKeysCaptured()
        {
            // Copied to a local so the null check and the call use the same subscribers.
            KeysCaptured handler = OnKeysCaptured;
            if (handler != null) handler(CapturedKeyItem);
        }

        public SetKeyView()
        {
            _Keys = new Dictionary<VirtualKeyCode, bool>();
            InitializeComponent();
            CapturedKeyItem = new KeyItem();
        }

        public KeyItem CapturedKeyItem { get; set; }

        private void WindowKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;

            // A modifier press, or a key that arrives under a different modifier state than the
            // one recorded, only records the new state and captures nothing. Example: Ctrl down
            // sets Control, and a following A down sees no change and is recorded.
            if (_ModifierKeys != Keyboard.Modifiers || IsModifierKey(e.Key, e))
            {
                _ModifierKeys = Keyboard.Modifiers;
                return;
            }

           
            // Alt combinations arrive as Key.System with the real key in SystemKey. The Win32
            // virtual-key number is parsed as a numeric string into VirtualKeyCode.
            var virtualKeyCode = e.Key != Key.System
                ? (VirtualKeyCode)Enum.Parse(typeof(VirtualKeyCode), KeyInterop.VirtualKeyFromKey(e.Key).ToString(), true)
                : (VirtualKeyCode)Enum.Parse(typeof(VirtualKeyCode), KeyInterop.VirtualKeyFromKey(e.SystemKey).ToString(), true);

            // Only the latest press is kept, so a second key pressed while the first is held
            // replaces it.
            if (_Keys.Count > 0)
            {
                _Keys.Clear();
            }

            if (!_Keys.ContainsKey(virtualKeyCode))
            {
                _Keys.Add(virtualKeyCode, true);
                return;
            }
            _Keys[virtualKeyCode] = true;
        }

        private void WindowKeyUp(object sender, KeyEventArgs e)
        {
            VirtualKeyCode virtualKeyCode = e.Key != Key.System
                ? (VirtualKeyCode)Enum.Parse(typeof(VirtualKeyCode), KeyInterop.VirtualKeyFromKey(e.Key).ToString(), true)
                : (VirtualKeyCode)Enum.Parse(typeof(VirtualKeyCode), KeyInterop.VirtualKeyFromKey(e.SystemKey).ToString(), true);

            KeyUpResolver(virtualKeyCode);
        }

        private void WindowMouseDown(object sender, MouseButtonEventArgs e)
        {
            var virtualKeyCode = MouseResult(e);
            if (_Keys.Count > 0)
            {
                _Keys.Clear();
            }

            if (!_Keys.ContainsKey(virtualKeyCode))
            {
                _Keys.Add(virtualKeyCode, true);
                return;
            }
            _Keys[virtualKeyCode] = true;
        }

        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var virtualKeyCode = MouseResult(e);

            KeyUpResolver(virtualKeyCode);
        }

        /// <summary>
        /// Left, right and middle map to their virtual-key codes, and any other button yields
        /// VirtualKeyCode.None.
        /// </summary>
        private VirtualKeyCode MouseResult(MouseButtonEventArgs e)
        {
            var virtualKeyCode = VirtualKeyCode.None;
            if (e.ChangedButton == MouseButton.Left)
            {
                virtualKeyCode = VirtualKeyCode.Lbutton;
            }
            if (e.ChangedButton == MouseButton.Right)
            {
                virtualKeyCode = VirtualKeyCode.Rbutton;
            }
            if (e.ChangedButton == MouseButton.Middle)
            {
                virtualKeyCode = VirtualKeyCode.Mbutton;
            }

            return virtualKeyCode;
        }

        private void KeyUpResolver(VirtualKeyCode virtualKeyCode)
        {
            // Releasing an untracked input, such as a modifier or a key already replaced, changes
            // nothing here.
            if (_Keys.ContainsKey(virtualKeyCode))
            {
                _Keys[virtualKeyCode] = false;
            }

            // True when no tracked input is still held, and also when _Keys is empty; while
            // anything is held, the capture waits for more releases.
            _Done = (from isHeld in _Keys.Values where isHeld select isHeld).All(v => !v);
            if (!_Done)
            {
                return;
            }

            // Only modifiers were pressed, so one becomes the capture, checked in the order Alt,
            // Control, Shift; with none, nothing is raised. The loop below finds no keys and keeps
            // this item.
            if (_Keys.Count == 0)
            {
                if (_ModifierKeys.HasFlag(ModifierKeys.Alt))
                {
                    CapturedKeyItem = new KeyItem { Key = VirtualKeyCode.Menu };
                }
                else if (_ModifierKeys.HasFlag(ModifierKeys.Control))
                {
                    CapturedKeyItem = new KeyItem { Key = VirtualKeyCode.Control };
                }
                else if (_ModifierKeys.HasFlag(ModifierKeys.Shift))
                {
                    CapturedKeyItem = new KeyItem { Key = VirtualKeyCode.Shift };
                }
                else
                {
                    return;
                }
            }

            // With at most one tracked input, this builds one item with the modifiers in Alt,
            // Control, Shift order. Example: Ctrl+Shift, then A, gives Key A and Modifiers
            // [Control, Shift].
            foreach (var key in _Keys.Keys)
            {
                var modifiers = new List<VirtualKeyCode>();
                if (_ModifierKeys.HasFlag(ModifierKeys.Alt))
                {
                    modifiers.Add(VirtualKeyCode.Menu);
                }
                if (_ModifierKeys.HasFlag(ModifierKeys.Control))
                {
                    modifiers.Add(VirtualKeyCode.Control);
                }
                if (_ModifierKeys.HasFlag(ModifierKeys.Shift))
                {
                    modifiers.Add(VirtualKeyCode.Shift);
                }

                var keyItem = new KeyItem { Key = key, Modifiers = modifiers };
                CapturedKeyItem = keyItem;
            }
            OnOnKeysCaptured();
            // Cleared after raising so the next press starts a fresh capture, and the release of
            // a modifier held for this capture raises no second one of the bare modifier.
            _Keys.Clear();
            _ModifierKeys = ModifierKeys.None;
        }

        private void WindowMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Reported at once without modifiers, leaving _Keys and _ModifierKeys untouched; a
            // zero delta counts as Down.
            CapturedKeyItem = new KeyItem();
            if (e.Delta > 0)
            {
                CapturedKeyItem.MouseWheelMove = Joystix_Pro.Enums.MouseWheel.Up;
            }
            else
            {
                CapturedKeyItem.MouseWheelMove = Joystix_Pro.Enums.MouseWheel.Down;
            }

            OnOnKeysCaptured();
        }

        /// <summary>
        /// Alt is checked through SystemKey as well, because it arrives as Key.System.
        /// </summary>
        private static bool IsModifierKey(Key key, KeyEventArgs kEvent)
        {
            return (key == Key.LeftShift || key == Key.RightShift || key == Key.LeftCtrl || key == Key.RightCtrl
                    || (key == Key.LeftAlt) || (key == Key.RightAlt) ||
                    ((key == Key.System && kEvent.SystemKey == Key.LeftAlt)) ||
                    (key == Key.System && kEvent.SystemKey == Key.RightAlt));
        }
    }
}

/*
 * Turns two zone selections, each 0-7, into keyboard events. Callers report a color zone and a
 * text zone through ColorZoneChange and TextZoneChange. Once both are set, the pair is looked up
 * in a fixed 64-entry table of Zone keys, and the matching KeyItem is raised through KeyPress.
 * Controller buttons take a separate path: RightThumbButton raises ExitTexterMode on press, and
 * LeftShoulderButton sends Shift as KeyDown and KeyUp. The only state shared between calls is the
 * single mutable _Zone holding the current pair.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Joystix_Pro.Containers;
using Joystix_Pro.Enums;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Interfaces.TexterDelegates;
using SlimDX.DirectInput;

namespace Joystix_Pro.TexterClasses {
    public class TexterService : ITexterService {
        #region Events

        public event KeypressDelegate KeyPress;

        public event KeyDownDelegate KeyDown;

        public event KeyUpDelegate KeyUp;

        public event ExitTexterModeDelegate ExitTexterMode;

        #endregion

        #region Public Properties

        public TexterInfo CurrentTexterInfo { get; protected set; }
        #endregion

        #region Constructors

        /// <summary>
        /// The table is filled once here and never changed afterwards; _Zone starts with both parts
        /// null, so no key fires until both zone setters have given a value.
        /// </summary>
        public TexterService(TexterInfo texterInfo) {
            CurrentTexterInfo = texterInfo;
            _Zone = new Zone();
            // SortedList orders and finds keys through Zone.CompareTo, so a lookup matches by
            // color and text value, not by object reference.
            _KeyMap = new SortedList<Zone, KeyItem>();
            BuildUpTexter(_KeyMap);
        }
        #endregion

        #region Public Methods
        public void ColorZoneChange(int? zone) {
            // Lifted comparisons with a null zone are false, so null passes this check; the
            // equality test then returns early if Color is already null, or else clears Color and
            // HandleZoneChange returns without raising anything.
            if (zone < 0
                || zone > 7) {
                throw new ArgumentException("Zone is not in the accepted range (0-7)");
            }
            // Repeating the current value does nothing, so a zone held steady yields one KeyPress
            // rather than one per report.
            if (_Zone.Color == zone) {
                return;
            }

            _Zone.Color = zone;
            HandleZoneChange();
        }

        /// <summary>
        /// Mirrors ColorZoneChange for the text half; either setter can complete the pair and
        /// trigger the key.
        /// </summary>
        public void TextZoneChange(int? zone) {
            if (zone < 0
                || zone > 7) {
                throw new ArgumentException("Zone is not in the accepted range (0-7)");
            }
            if (_Zone.Text == zone) {
                return;
            }

            _Zone.Text = zone;
            HandleZoneChange();
        }

        /// <summary>
        /// Press and release share one handler, told apart by the down flag.
        /// </summary>
        public void ControllerButtonPress(ControllerButtons button) {
            HandleControllerButtonPress(button, true);
        }

        public void ControllerButtonRelease(ControllerButtons button) {
            HandleControllerButtonPress(button, false);

        }

        /// <summary>
        /// Only two buttons are handled: RightThumbButton raises ExitTexterMode on press and
        /// ignores release, and LeftShoulderButton maps to Shift; any other button leaves key null,
        /// so nothing is raised.
        /// </summary>
        private void HandleControllerButtonPress(ControllerButtons button, bool down) {
            KeyItem key = null;

            switch (button) {
                case ControllerButtons.RightThumbButton:
                    if (down) {
                        OnExitTexterMode();
                        return;
                    }
                    break;
                case ControllerButtons.LeftShoulderButton:
                    // A new KeyItem is built on each call, so the item passed to KeyUp is a
                    // different object from the one passed to KeyDown, though its Key is the same.
                    key = new KeyItem {
                        Key = VirtualKeyCode.Shift
                    };
                    break;
            }

            if (down 
                && key != null) {
                KeyDown?.Invoke(key);
            } else if (!down 
                && key != null) {
                KeyUp?.Invoke(key);
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Both halves must be set. Example: Color 4 and Text 0 give the code 40, equal to Zone(4,
        /// 0), so KeyPress receives the VkU item; ContainsKey guards the indexer, which throws on a
        /// missing key.
        /// </summary>
        private void HandleZoneChange() {
            if (!_Zone.Color.HasValue || !_Zone.Text.HasValue) {
                return;
            }

            if (_KeyMap.ContainsKey(_Zone)) {
                OnKeyPress(_KeyMap[_Zone]);
            }
        }

        public void OnKeyPress(KeyItem item) {
            // Copying the delegate to a local means a handler removed between the check and the
            // call cannot cause a null invocation.
            KeypressDelegate handler = KeyPress;
            handler?.Invoke(item);
        }

        public void OnExitTexterMode() {
            ExitTexterModeDelegate handler = ExitTexterMode;
            handler?.Invoke();
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// This is the current selection; it is only used to look keys up and is never stored in
        /// the map, so changing it in place leaves the sorted order intact.
        /// </summary>
        private readonly Zone _Zone;

        private IDictionary<Zone, KeyItem> _KeyMap;
        #endregion

        #region Private Methods
        /// <summary>
        /// Eight colors by eight texts give 64 entries; Add throws if a pair appears twice, because
        /// CompareTo treats equal codes as the same key.
        /// </summary>
        private static void BuildUpTexter(IDictionary<Zone, KeyItem> keyMap) {
            keyMap.Add(new Zone(0, 0), new KeyItem { Key = VirtualKeyCode.VkY });
            keyMap.Add(new Zone(0, 1), new KeyItem { Key = VirtualKeyCode.OemComma });
            keyMap.Add(new Zone(0, 2), new KeyItem { Key = VirtualKeyCode.Vk6 });
            keyMap.Add(new Zone(0, 3), new KeyItem { Key = VirtualKeyCode.Vk1 });
            keyMap.Add(new Zone(0, 4), new KeyItem { Key = VirtualKeyCode.VkE });
            keyMap.Add(new Zone(0, 5), new KeyItem { Key = VirtualKeyCode.VkJ });
            keyMap.Add(new Zone(0, 6), new KeyItem { Key = VirtualKeyCode.VkO });
            keyMap.Add(new Zone(0, 7), new KeyItem { Key = VirtualKeyCode.VkT });
            keyMap.Add(new Zone(1, 0), new KeyItem { Key = VirtualKeyCode.OemMinus });
            keyMap.Add(new Zone(1, 1), new KeyItem { Key = VirtualKeyCode.F11 });
            keyMap.Add(new Zone(1, 2), new KeyItem { Key = VirtualKeyCode.Oem6 });
            keyMap.Add(new Zone(1, 3), new KeyItem { Key = VirtualKeyCode.Home });
            keyMap.Add(new Zone(1, 4), new KeyItem { Key = VirtualKeyCode.Oem1 });
            keyMap.Add(new Zone(1, 5), new KeyItem { Key = VirtualKeyCode.Oem5 });
            keyMap.Add(new Zone(1, 6), new KeyItem { Key = VirtualKeyCode.Oem4 });
            keyMap.Add(new Zone(1, 7), new KeyItem { Key = VirtualKeyCode.Oem3 });
            keyMap.Add(new Zone(2, 0), new KeyItem { Key = VirtualKeyCode.Space });
            keyMap.Add(new Zone(2, 1), new KeyItem { Key = VirtualKeyCode.Delete });
            keyMap.Add(new Zone(2, 2), new KeyItem { Key = VirtualKeyCode.Return });
            keyMap.Add(new Zone(2, 3), new KeyItem { Key = VirtualKeyCode.End });
            keyMap.Add(new Zone(2, 4), new KeyItem { Key = VirtualKeyCode.Back });
            keyMap.Add(new Zone(2, 5), new KeyItem { Key = VirtualKeyCode.Control });
            keyMap.Add(new Zone(2, 6), new KeyItem { Key = VirtualKeyCode.Tab });
            keyMap.Add(new Zone(2, 7), new KeyItem { Key = VirtualKeyCode.Menu });
            keyMap.Add(new Zone(3, 0), new KeyItem { Key = VirtualKeyCode.F9 });
            keyMap.Add(new Zone(3, 1), new KeyItem { Key = VirtualKeyCode.F1 });
            // This is the only entry with a Modifiers list (Shift); all the others set Key alone.
            keyMap.Add(new Zone(3, 2), new KeyItem { Key = VirtualKeyCode.OemPlus, Modifiers = new List<VirtualKeyCode> { VirtualKeyCode.Shift} });
            keyMap.Add(new Zone(3, 3), new KeyItem { Key = VirtualKeyCode.Escape });
            keyMap.Add(new Zone(3, 4), new KeyItem { Key = VirtualKeyCode.Insert });
            keyMap.Add(new Zone(3, 5), new KeyItem { Key = VirtualKeyCode.F3 });
            keyMap.Add(new Zone(3, 6), new KeyItem { Key = VirtualKeyCode.F5 });
            keyMap.Add(new Zone(3, 7), new KeyItem { Key = VirtualKeyCode.F7 });
            keyMap.Add(new Zone(4, 0), new KeyItem { Key = VirtualKeyCode.VkU });
            keyMap.Add(new Zone(4, 1), new KeyItem { Key = VirtualKeyCode.VkZ });
            keyMap.Add(new Zone(4, 2), new KeyItem { Key = VirtualKeyCode.Vk0 });
            keyMap.Add(new Zone(4, 3), new KeyItem { Key = VirtualKeyCode.Vk5 });
            keyMap.Add(new Zone(4, 4), new KeyItem { Key = VirtualKeyCode.VkA });
            keyMap.Add(new Zone(4, 5), new KeyItem { Key = VirtualKeyCode.VkF });
            keyMap.Add(new Zone(4, 6), new KeyItem { Key = VirtualKeyCode.VkK });
            keyMap.Add(new Zone(4, 7), new KeyItem { Key = VirtualKeyCode.VkP });
            keyMap.Add(new Zone(5, 0), new KeyItem { Key = VirtualKeyCode.VkV });
            keyMap.Add(new Zone(5, 1), new KeyItem { Key = VirtualKeyCode.Oem2 });
            keyMap.Add(new Zone(5, 2), new KeyItem { Key = VirtualKeyCode.Vk9 });
            keyMap.Add(new Zone(5, 3), new KeyItem { Key = VirtualKeyCode.Vk4 });
            keyMap.Add(new Zone(5, 4), new KeyItem { Key = VirtualKeyCode.VkB });
            keyMap.Add(new Zone(5, 5), new KeyItem { Key = VirtualKeyCode.VkG });
            keyMap.Add(new Zone(5, 6), new KeyItem { Key = VirtualKeyCode.VkL });
            keyMap.Add(new Zone(5, 7), new KeyItem { Key = VirtualKeyCode.VkQ });
            keyMap.Add(new Zone(6, 0), new KeyItem { Key = VirtualKeyCode.VkW });
            keyMap.Add(new Zone(6, 1), new KeyItem { Key = VirtualKeyCode.Oem7 });
            keyMap.Add(new Zone(6, 2), new KeyItem { Key = VirtualKeyCode.Vk8 });
            keyMap.Add(new Zone(6, 3), new KeyItem { Key = VirtualKeyCode.Vk3 });
            keyMap.Add(new Zone(6, 4), new KeyItem { Key = VirtualKeyCode.VkC });
            keyMap.Add(new Zone(6, 5), new KeyItem { Key = VirtualKeyCode.VkH });
            keyMap.Add(new Zone(6, 6), new KeyItem { Key = VirtualKeyCode.VkM });
            keyMap.Add(new Zone(6, 7), new KeyItem { Key = VirtualKeyCode.VkR });
            keyMap.Add(new Zone(7, 0), new KeyItem { Key = VirtualKeyCode.VkX });
            keyMap.Add(new Zone(7, 1), new KeyItem { Key = VirtualKeyCode.OemPeriod });
            keyMap.Add(new Zone(7, 2), new KeyItem { Key = VirtualKeyCode.Vk7 });
            keyMap.Add(new Zone(7, 3), new KeyItem { Key = VirtualKeyCode.Vk2 });
            keyMap.Add(new Zone(7, 4), new KeyItem { Key = VirtualKeyCode.VkD });
            keyMap.Add(new Zone(7, 5), new KeyItem { Key = VirtualKeyCode.VkI });
            keyMap.Add(new Zone(7, 6), new KeyItem { Key = VirtualKeyCode.VkN });
            keyMap.Add(new Zone(7, 7), new KeyItem { Key = VirtualKeyCode.VkS });
        }

        #endregion
    }

    /// <summary>
    /// A mutable pair of nullable zone indexes, used both as the current selection and as table
    /// keys.
    /// </summary>
    public class Zone : IComparable<Zone> {
        #region Public Properties
        public int? Color { get; set; }

        public int? Text { get; set; }
        #endregion

        #region Constructors
        public Zone() {
        }

        public Zone(int? color, int? text) {
            Color = color;
            Text = text;
        }
        #endregion

        #region IComparable implementation
        /// <summary>
        /// A complete pair is encoded as color * 10 + text, so (3, 2) becomes 32, and parts in 0-7
        /// give distinct codes from 0 to 77. A pair with either part null becomes -100, so all
        /// incomplete zones compare equal and sort below every complete one.
        /// </summary>
        public int CompareTo(Zone other) {
            int left = -100;
            int right = -100;

            if (Color.HasValue && Text.HasValue) {
                left = Color.Value * 10 + Text.Value;
            }

            if (other.Color.HasValue && other.Text.HasValue) {
                right = other.Color.Value * 10 + other.Text.Value;
            }

            // For codes built from 0-7 parts, the difference stays between -177 and 177;
            // SortedList uses only its sign.
            return left - right;
        }
        #endregion
    }
}

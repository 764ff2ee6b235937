using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using System.Text;
using Joystix_Pro.Containers;
using Joystix_Pro.Enums;
using Joystix_Pro.Utility;

namespace Joystix_Pro.Stix
{
    /// <summary>
    /// Custom class object holding controller to keyboard mappings
    /// </summary>
    public class ControllerToButtonMapping
    {
        private string _ActionName;
        private List<KeyItem> _KeyItems;

        private MouseWheel? _MouseWheelMove = null;
        private int? _ModeChange = null;

        private bool _Toggle;
        private bool _Texter;

        private string _LongActionName;
        private List<KeyItem> _LongKeyItems;

        private MouseWheel? _LongMouseWheelMove = null;
        private int? _LongModeChange = null;

        private bool _LongToggle;
        private bool _LongTexter;

        private ControllerButtons? _GamePadbutton = null;

        public ControllerButtons? GamePadbutton
        {
            get { return _GamePadbutton; }
            set { _GamePadbutton = value; }
        }

        /// <summary>
        /// Starts both lists empty; the MouseWheelMove, ModeChange and Texter setters clear and
        /// refill these lists without a null check.
        /// </summary>
        public ControllerToButtonMapping()
        {
            KeyItems = new List<KeyItem>();
            LongKeyItems = new List<KeyItem>();
        }

        /// <summary>
        /// Any wheel, mode or texter long action also makes this true, because those setters put
        /// one item in the list.
        /// </summary>
        public bool HasLongButton()
        {
            return (LongKeyItems != null && LongKeyItems.Count > 0);
        }

        public string ActionName
        {
            get { return _ActionName ?? String.Empty; }
            set { _ActionName = value; }
        }
        /// <summary>
        /// Plain key actions return the raw name, which can be null here even though ActionName
        /// never returns null.
        /// </summary>
        public String FriendlyActionName
        {
            get
            {
                if (!this.IsModeKey() && !this.Toggle)
                    return _ActionName;

                // Mode change is checked before toggle, so a toggled mode key shows the mode
                // label.
                if (this.ModeChange.HasValue)
                {
                    switch (this.ModeChange)
                    {
                        case (int)Modes.Second_Mode: return Language.GetString("mainwindow_string23");
                        case (int)Modes.Third_Mode: return Language.GetString("mainwindow_string24");

                        default: return String.Empty;
                    }
                }

                if (this.Toggle)
                    return "Toggle " + _ActionName;

                if (this.Texter)
                    return "Windows Texter";

                return String.Empty;
            }
        }
        /// <summary>
        /// The short-press action is one kind only: a wheel move, a mode change, the texter, or
        /// plain keys.
        /// </summary>
        public List<KeyItem> KeyItems
        {
            get { return _KeyItems; }
            set
            {
                // First match wins in the order wheel, mode, texter, so a list holding both a
                // wheel item and a mode item keeps only the wheel. For those three kinds the given
                // list is not stored; the setter rebuilds the list as a single item. Unlike
                // LongKeyItems, a null value here throws.
                if (value.Any(v => v.MouseWheelMove.HasValue))
                    this.MouseWheelMove = value.First(v => v.MouseWheelMove.HasValue).MouseWheelMove;

                else if (value.Any(v => v.Mode.HasValue))
                    this.ModeChange = value.First(v => v.Mode.HasValue).Mode;

                else if (value.Any(v => v.Texter))
                    this.Texter = true;

                else
                    this._KeyItems = value;
            }
        }
        public MouseWheel? MouseWheelMove
        {
            get { return _MouseWheelMove; }
            set
            {
                // The field is stored before the null check, so setting null clears the flag but
                // leaves the old single wheel item in the list.
                _MouseWheelMove = value;

                if (value == null)
                    return;

                // Replaces any keys with one item carrying the wheel move, so the list stays
                // consistent with the flag.
                this._KeyItems.Clear();
                this._KeyItems.Add(new KeyItem() { MouseWheelMove = value });
            }
        }
        public int? ModeChange
        {
            get { return _ModeChange; }
            set
            {
                _ModeChange = value;

                if (value == null)
                    return;

                this._KeyItems.Clear();
                this._KeyItems.Add(new KeyItem() { Mode = value });
            }
        }
        public bool Toggle
        {
            get { return _Toggle; }
            set
            {
                _Toggle = value;
            }
        }
        public bool Texter
        {
            get { return _Texter; }
            set
            {
                _Texter = value;

                if (!value)
                    return;

                this._KeyItems.Clear();
                this._KeyItems.Add(new KeyItem() { Texter = value });
            }
        }

        /// <summary>
        /// A list filled by a wheel, mode or texter setter is not counted as keyboard keys.
        /// </summary>
        public bool IsKeyboardKey()
        {
            if (IsModeKey() || IsMouseWheel() || IsTexter())
                return false;

            return (KeyItems.Count > 0);
        }
        public bool IsModeKey()
        {
            return (ModeChange != null);
        }
        public bool IsToggle()
        {
            return Toggle;
        }
        public bool IsMouseWheel()
        {
            return (MouseWheelMove != null);
        }
        public bool IsTexter()
        {
            return Texter;
        }

        //Long button actions
        public String LongActionName
        {
            get { return _LongActionName ?? String.Empty; }
            set { _LongActionName = value; }
        }
        public String LongFriendlyActionName
        {
            get
            {
                if (!this.IsLongModeKey() && !this._LongToggle)
                    return _LongActionName;

                if (this.LongModeChange.HasValue)
                {
                    switch (this.LongModeChange)
                    {
                        case (int)Modes.Second_Mode: return "Mode - 1";
                        case (int)Modes.Third_Mode: return "Mode - 2";

                        default: return String.Empty;
                    }
                }

                if (this._LongToggle)
                    return "Toggle " + _LongActionName;

                if (this.LongTexter)
                    return "Windows Texter";

                return String.Empty;
            }
        }
        public List<KeyItem> LongKeyItems
        {
            get { return _LongKeyItems; }
            set
            {
                // Null becomes an empty list so ClearLongItems can reset the long action without
                // leaving the list null.
                if (value == null)
                    value = new List<KeyItem>();

                if (value.Any(v => v.MouseWheelMove.HasValue))
                    this.LongMouseWheelMove = value.First(v => v.MouseWheelMove.HasValue).MouseWheelMove;

                else if (value.Any(v => v.Mode.HasValue))
                    this.LongModeChange = value.First(v => v.Mode.HasValue).Mode;

                else if (value.Any(v => v.Texter))
                    this.LongTexter = true;

                else
                    this._LongKeyItems = value;
            }
        }
        public MouseWheel? LongMouseWheelMove
        {
            get { return _LongMouseWheelMove; }
            set
            {
                _LongMouseWheelMove = value;

                if (value == null)
                    return;

                this._LongKeyItems.Clear();
                this._LongKeyItems.Add(new KeyItem() { MouseWheelMove = value });
            }
        }
        public int? LongModeChange
        {
            // Reads the field directly and does not look at LongKeyItems, so clearing the list
            // alone does not clear the mode.
            get { return _LongModeChange; }
            set
            {
                _LongModeChange = value;

                if (value == null)
                    return;

                this._LongKeyItems.Clear();
                this._LongKeyItems.Add(new KeyItem() { Mode = value });
            }
        }
        /// <summary>
        /// Nullable only so callers can pass null; null is stored as false, and the getter never
        /// returns null.
        /// </summary>
        public bool? LongToggle
        {
            get { return _LongToggle; }
            set
            {
                if (value != null)
                    _LongToggle = (bool)value;
                else
                    _LongToggle = false;
            }
        }
        public bool LongTexter
        {
            get { return _LongTexter; }
            set
            {
                _LongTexter = value;

                if (!value)
                    return;

                this._LongKeyItems.Clear();
                this._LongKeyItems.Add(new KeyItem() { Texter = value });
            }
        }

        public bool IsLongKeyboardKey()
        {
            if (IsLongModeKey() || IsLongMouseWheel() || IsLongTexter())
                return false;

            return (LongKeyItems.Count > 0);
        }
        public bool IsLongModeKey()
        {
            return (LongModeChange != null);
        }
        public bool IsLongToggle()
        {
            return _LongToggle;
        }
        public bool IsLongMouseWheel()
        {
            return (LongMouseWheelMove != null);
        }
        public bool IsLongTexter()
        {
            return LongTexter;
        }

        /// <summary>
        /// Order matters: the list is reset first, so the later null and false setters return early
        /// and add nothing back.
        /// </summary>
        public void ClearLongItems()
        {
            LongActionName = null;
            LongKeyItems = null;
            LongModeChange = null;
            LongMouseWheelMove = null;
            LongTexter = false;
            LongToggle = null;
        }
    }
}

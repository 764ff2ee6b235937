using Joystix_Pro.Enums;
using Joystix_Pro.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Joystix_Pro.Utility;

namespace Joystix_Pro.Stix
{
    /// <summary>
    /// Holds mappings per mode plus shared mouse, texter and long-press settings, and tracks the
    /// active mode.
    /// </summary>
    public class ControllerToButtonMappingCollection : IControllerToButtonMappingCollection
    {
        /// <summary>
        /// Active mode index; it starts at 0 and is changed only through SetMode.
        /// </summary>
        private int _Mode = 0;
        private Dictionary<ControllerButtons, int> _ModeBinding;
        private Dictionary<Int32, List<ControllerToButtonMapping>> _ButtonMappings;

        private int _MouseSpeedX;
        private int _MouseSpeedY;
        private Enums.ThumbSticks? _MouseThumbStick;
        private bool? _WindowsTexter;

        private int _TimeToLong;

        public int MouseSpeedX
        {
            get { return _MouseSpeedX; }
            set { _MouseSpeedX = value; }
        }
        public int MouseSpeedY
        {
            get { return _MouseSpeedY; }
            set { _MouseSpeedY = value; }
        }
        public ThumbSticks? MouseThumbStick
        {
            get { return _MouseThumbStick; }
            set { _MouseThumbStick = value; }
        }
        public bool? WindowsTexter
        {
            get { return _WindowsTexter; }
            set { _WindowsTexter = value; }
        }
        public int TimeToLong
        {
            get { return _TimeToLong; }
            set { _TimeToLong = value; }
        }

        public ControllerToButtonMappingCollection()
        {
            this.MouseSpeedX = 10;
            this.MouseSpeedY = 10;
            this.MouseThumbStick = ThumbSticks.Right;

            // Presses held at least this long count as long presses; the default is a quarter
            // second.
            this.TimeToLong = 250; //in milliseconds
        }

        /// <summary>
        /// Counts dictionary keys, so SetMode assumes the modes are keyed 0 to ModeCount minus 1
        /// with no gaps.
        /// </summary>
        public int ModeCount
        {
            get { return (ButtonMappings == null) ? 0 : ButtonMappings.Keys.Count; }
        }
        public Dictionary<ControllerButtons, Int32> ModeBinding
        {
            get { return _ModeBinding; }
            set { _ModeBinding = value; }
        }
        public Dictionary<Int32, List<ControllerToButtonMapping>> ButtonMappings
        {
            get { return _ButtonMappings; }
            set { _ButtonMappings = value; }
        }

        public ControllerToButtonMapping GetButtonMapping(ControllerButtons button)
        {
            return GetButtonMapping(button, this._Mode);
        }
        public ControllerToButtonMapping GetButtonMapping(ControllerButtons button, Int32 mode)
        {

            // A null ButtonMappings throws here; a mode key that is missing throws
            // KeyNotFoundException.
            if (ButtonMappings.Count == 0)
                return null;

            // Entries with no button are skipped; with duplicates, the first one in list order is
            // used, and null means no match.
            return ButtonMappings[mode].Where(v => v.GamePadbutton != null).Where(b => b.GamePadbutton.Value == button).FirstOrDefault();
        }

        public Boolean SetMode(Int32 newMode)
        {
            // Example: with 2 modes, only 0 and 1 pass; 2 or -1 throws.
            if ((ModeCount - 1) < newMode || newMode < 0)
                throw new ArgumentException(Language.GetString("ctmc_string1"));

            // Returns false when the mode is unchanged, letting callers skip mode-switch work.
            if (newMode == this._Mode)
                return false;

            this._Mode = newMode;

            return true;
        }
    }
}

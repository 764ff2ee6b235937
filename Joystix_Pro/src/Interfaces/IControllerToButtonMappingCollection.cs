/*
 * Holds one stick's button mappings grouped by mode. It also holds the mouse speed on each axis,
 * the thumbstick that drives the mouse, a nullable texter flag and a TimeToLong value. SetMode
 * reports success as a bool.
 */
using System.Collections.Generic;
using Joystix_Pro.Enums;
using Joystix_Pro.Stix;

namespace Joystix_Pro.Interfaces
{
    public interface IControllerToButtonMappingCollection
    {
        #region Properties

        int MouseSpeedX { get; set; }
        int MouseSpeedY { get; set; }
        ThumbSticks? MouseThumbStick { get; set; }
        bool? WindowsTexter { get; set; }
        int TimeToLong { get; set; }
        int ModeCount { get; }
        /// <summary>
        /// ModeBinding maps a controller button to a mode number, and ButtonMappings maps each mode
        /// number to its list of mappings.
        /// </summary>
        Dictionary<ControllerButtons, int> ModeBinding { get; set; }
        Dictionary<int, List<ControllerToButtonMapping>> ButtonMappings { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// This overload takes no mode; the next one names the mode to look in.
        /// </summary>
        ControllerToButtonMapping GetButtonMapping(ControllerButtons button);
        ControllerToButtonMapping GetButtonMapping(ControllerButtons button, int mode);
        bool SetMode(int newMode);

        #endregion
    }
}

/*
 * Holds the pressed state for one controller snapshot. There is one bool for each button and D-pad
 * direction, a ThumbStickState for each stick, and a Buttons list of ControllerButtons. Events
 * report buttons added to or removed from that set and each thumbstick's changes. TexterMode
 * carries the texter flag.
 */
using System.Collections.Generic;
using Joystix_Pro.Controller;
using Joystix_Pro.Enums;

namespace Joystix_Pro.Interfaces
{
    public interface IControllerStateItems
    {
        event ControllerStateItemsEventDelegates.OnButtonsChange ButtonAdded;
        event ControllerStateItemsEventDelegates.OnButtonsChange ButtonRemoved;
        event ControllerStateItemsEventDelegates.OnThumbStickStateChange OnLeftThumbStickStateChange;
        event ControllerStateItemsEventDelegates.OnThumbStickStateChange OnRightThumbStickStateChange;
        /// <summary>
        /// Buttons has only a getter, so the list can't be replaced, though its contents can still
        /// change.
        /// </summary>
        List<ControllerButtons> Buttons { get; }
        bool AButton { get; set; }
        bool BButton { get; set; }
        bool XButton { get; set; }
        bool YButton { get; set; }
        bool SelButton { get; set; }
        bool StartButton { get; set; }
        bool LeftThumbButton { get; set; }
        bool RightThumbButton { get; set; }
        bool LeftBumperButton { get; set; }
        bool RightBumperButton { get; set; }
        bool LeftTriggerButton { get; set; }
        bool RightTriggerButton { get; set; }
        bool DPadUp { get; set; }
        bool DPadRight { get; set; }
        bool DPadDown { get; set; }
        bool DPadLeft { get; set; }
        ThumbStickState LeftThumbStick { get; set; }
        ThumbStickState RightThumbStick { get; set; }
        bool TexterMode { get; set; }
    }
}

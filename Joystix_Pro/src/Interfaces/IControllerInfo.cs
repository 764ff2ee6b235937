/*
 * Describes one controller model so that raw input can be read as logical buttons. Each int
 * property holds the raw button number behind a logical button. The D-pad has a point-of-view
 * index and four direction values. Each trigger and each stick axis names a joystick state
 * reading, and a flag sets which sign counts as pressed, or as up or left. The string properties
 * hold the model name, the UseXInput setting and the image and callout text.
 */
using System;
using Joystix_Pro.Enums;

namespace Joystix_Pro.Interfaces
{
    public interface IControllerInfo
    {
        #region Properties

        string Name { get; set; }
        Guid ProductId { get; set; }
        string UseXInput { get; set; }
        float? LeftDeadZone { get; set; }
        float? RightDeadZone { get; set; }
        int AButton { get; set; }
        int BButton { get; set; }
        int XButton { get; set; }
        int YButton { get; set; }
        int StartButton { get; set; }
        int SelectButton { get; set; }
        int LeftThumbStickButton { get; set; }
        int RightThumbStickButton { get; set; }
        int LeftBumperButton { get; set; }
        int RightBumperButton { get; set; }
        int DPadIndicatorPoV { get; set; }
        int DPadUpValue { get; set; }
        int DPadDownValue { get; set; }
        int DPadLeftValue { get; set; }
        int DPadRightValue { get; set; }
        SlimDxDirectInputJoystickStateProperties LeftTriggerButton { get; set; }
        SlimDxDirectInputJoystickStateProperties RightTriggerButton { get; set; }
        bool LeftTriggerPositive { get; set; }
        bool RightTriggerPositive { get; set; }
        /// <summary>
        /// TriggersAreButtons sits beside the nullable trigger button numbers, which are the only
        /// nullable button numbers here.
        /// </summary>
        bool TriggersAreButtons { get; set; }
        int? LeftTriggerAsButton { get; set; }
        int? RightTriggerAsButton { get; set; }
        SlimDxDirectInputJoystickStateProperties LeftThumbStickY { get; set; }
        SlimDxDirectInputJoystickStateProperties LeftThumbStickX { get; set; }
        SlimDxDirectInputJoystickStateProperties RightThumbStickY { get; set; }
        SlimDxDirectInputJoystickStateProperties RightThumbStickX { get; set; }
        bool LeftThumbStickYUpPositive { get; set; }
        bool LeftThumbStickXLeftPositive { get; set; }
        bool RightThumbStickYUpPositive { get; set; }
        bool RightThumbStickXLeftPositive { get; set; }
        string ControllerImage { get; set; }
        string VisitWebsiteImage { get; set; }
        string EmailDealImage { get; set; }
        string HowToUseImage { get; set; }
        string MoveImage { get; set; }
        string ResizeImage { get; set; }
        string ControllerCallouts { get; set; }
        string ControllerCalloutsPrint { get; set; }

        #endregion
    }
}

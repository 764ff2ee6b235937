/*
 * Holds one controller's input mapping and display settings as a mutable data object behind
 * IControllerInfo. It records button indices, D-pad values, which joystick state property feeds
 * each trigger and stick axis, per-axis direction flags, two dead zones, and image and callout
 * strings. The dead zone setters are the only members that check their input; every other property
 * stores whatever it is given.
 */
using System;
using Joystix_Pro.Interfaces;

namespace Joystix_Pro.Controller
{
    public class ControllerInfo : IControllerInfo
    {
        #region Fields

        /// <summary>
        /// Both dead zones stay at 0 until their setter runs, so a fresh instance reports 0 rather
        /// than null or the 0.25 fallback.
        /// </summary>
        private float _LeftDeadZone;
        private float _RightDeadZone;

        #endregion

        #region Constructors

        public ControllerInfo() { }

        #endregion

        #region IControllerInfo Members

        public string Name { get; set; }

        public Guid ProductId { get; set; }

        public string UseXInput { get; set; }

        /// <summary>
        /// The getter wraps the float, so it never returns null even after null was assigned.
        /// </summary>
        public float? LeftDeadZone
        {
            get { return _LeftDeadZone; }
            // A value is kept only when its magnitude is in (0, 1], so the sign passes through:
            // -0.3 is stored as -0.3. Null, 0, or 1.5 all become 0.25.
            set { _LeftDeadZone = (value.HasValue && (Math.Abs(value.Value) <= 1f) && (Math.Abs(value.Value) > 0f)) ? value.Value : 0.25f; }
        }

        public float? RightDeadZone
        {
            get { return _RightDeadZone; }
            // Uses the same (0, 1] magnitude rule and 0.25 fallback as the left dead zone.
            set { _RightDeadZone = (value.HasValue && (Math.Abs(value.Value) <= 1f) && (Math.Abs(value.Value) > 0f)) ? value.Value : 0.25f; }
        }

        public int AButton { get; set; }

        public int BButton { get; set; }

        public int XButton { get; set; }

        public int YButton { get; set; }

        public int StartButton { get; set; }

        public int SelectButton { get; set; }

        public int LeftThumbStickButton { get; set; }

        public int RightThumbStickButton { get; set; }

        public int LeftBumperButton { get; set; }

        public int RightBumperButton { get; set; }

        public int DPadIndicatorPoV { get; set; }

        public int DPadUpValue { get; set; }

        public int DPadDownValue { get; set; }

        public int DPadLeftValue { get; set; }

        public int DPadRightValue { get; set; }

        public Enums.SlimDxDirectInputJoystickStateProperties LeftTriggerButton { get; set; }

        public Enums.SlimDxDirectInputJoystickStateProperties RightTriggerButton { get; set; }

        public bool LeftTriggerPositive { get; set; }

        public bool RightTriggerPositive { get; set; }

        public bool TriggersAreButtons { get; set; }

        /// <summary>
        /// Nullable, unlike the other button indices, and not checked against TriggersAreButtons.
        /// </summary>
        public int? LeftTriggerAsButton { get; set; }

        public int? RightTriggerAsButton { get; set; }

        public Enums.SlimDxDirectInputJoystickStateProperties LeftThumbStickY { get; set; }

        public Enums.SlimDxDirectInputJoystickStateProperties LeftThumbStickX { get; set; }

        public Enums.SlimDxDirectInputJoystickStateProperties RightThumbStickY { get; set; }

        public Enums.SlimDxDirectInputJoystickStateProperties RightThumbStickX { get; set; }

        public bool LeftThumbStickYUpPositive { get; set; }

        public bool LeftThumbStickXLeftPositive { get; set; }

        public bool RightThumbStickYUpPositive { get; set; }

        public bool RightThumbStickXLeftPositive { get; set; }

        /// <summary>
        /// The image and callout strings are stored as given, with no check for null or empty.
        /// </summary>
        public string ControllerImage { get; set; }

        public string VisitWebsiteImage { get; set; }

        public string EmailDealImage { get; set; }

        public string HowToUseImage { get; set; }

        public string MoveImage { get; set; }

        public string ResizeImage { get; set; }

        public string ControllerCallouts { get; set; }

        public string ControllerCalloutsPrint { get; set; }

        #endregion
    }
}

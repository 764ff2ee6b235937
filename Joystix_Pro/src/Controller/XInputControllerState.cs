/*
 * Reads one XInput controller and writes its buttons, triggers and both thumbsticks into a shared
 * IControllerStateItems. The factory must be used to build an instance: it first sets that static
 * item set and the static choice of which stick drives the mouse, so every instance writes into
 * the object given by the latest factory call. Each UpdateState call takes a fresh snapshot,
 * stores its button flags, fills in the button values, then turns the raw stick axes into
 * positions, angles and zones with a dead zone applied.
 */
using System;
using System.Runtime.CompilerServices;
using Joystix_Pro.Enums;
using Joystix_Pro.ExtensionMethods;
using Joystix_Pro.Interfaces;
using SlimDX;
using SlimDX.XInput;

namespace Joystix_Pro.Controller
{
    public class XInputControllerState : IControllerState, IDisposable
    {
        #region Properties


        private SlimDX.XInput.Controller _Controller;
        private Joystix_Pro.Interfaces.IControllerInfo _ControllerInfo;
        private SlimDX.XInput.GamepadButtonFlags _ButtonFlags;
        private static ThumbSticks? _MouseThumbStick = null;
        private short _LeftDeadZone = 7849;
        private short _RightDeadZone = 8689;
        /// <summary>
        /// Static, so it is shared by every instance and replaced on each factory call.
        /// </summary>
        public static IControllerStateItems LocalControllerStateItems { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }


        #endregion

        #region Construction
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IControllerState ControllerStateFactory(SlimDX.XInput.Controller controller, IControllerInfo controllerInfo, IControllerStateItems controllerStateItems, ThumbSticks? mouseThumbstick)
        {
            LocalControllerStateItems = controllerStateItems;
            _MouseThumbStick = mouseThumbstick;

            return new XInputControllerState(controller, controllerInfo);

        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private XInputControllerState(SlimDX.XInput.Controller controller, IControllerInfo controllerInfo)
        {
            _Controller = controller;
            _ControllerInfo = controllerInfo;
        }
        #endregion

        #region Methods Update

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateState(float minChangeValueLeft, float minChangeValueRight)
        {
            var state = _Controller.GetState();
            // Update buttons
            _ButtonFlags = state.Gamepad.Buttons;
            // Must run after _ButtonFlags is set, because ButtonPressed reads that field rather
            // than the snapshot.
            GetButtonState(state);

            // Update thumbsticks
            GetThumbstickState(state, minChangeValueLeft, minChangeValueRight);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetButtonState(State state)
        {
            LocalControllerStateItems.AButton = ButtonPressed(GamepadButtonFlags.A);
            LocalControllerStateItems.BButton = ButtonPressed(GamepadButtonFlags.B);
            LocalControllerStateItems.XButton = ButtonPressed(GamepadButtonFlags.X);
            LocalControllerStateItems.YButton = ButtonPressed(GamepadButtonFlags.Y);
            LocalControllerStateItems.SelButton = ButtonPressed(GamepadButtonFlags.Back);
            LocalControllerStateItems.StartButton = ButtonPressed(GamepadButtonFlags.Start);
            LocalControllerStateItems.LeftThumbButton = ButtonPressed(GamepadButtonFlags.LeftThumb);
            LocalControllerStateItems.RightThumbButton = ButtonPressed(GamepadButtonFlags.RightThumb);
            LocalControllerStateItems.LeftBumperButton = ButtonPressed(GamepadButtonFlags.LeftShoulder);
            LocalControllerStateItems.RightBumperButton = ButtonPressed(GamepadButtonFlags.RightShoulder);
            LocalControllerStateItems.DPadUp = ButtonPressed(GamepadButtonFlags.DPadUp);
            LocalControllerStateItems.DPadDown = ButtonPressed(GamepadButtonFlags.DPadDown);
            LocalControllerStateItems.DPadLeft = ButtonPressed(GamepadButtonFlags.DPadLeft);
            LocalControllerStateItems.DPadRight = ButtonPressed(GamepadButtonFlags.DPadRight);

            // Triggers are bytes from 0 to 255, so a trigger counts as pressed only above 128,
            // just over half travel.
            LocalControllerStateItems.LeftTriggerButton = state.Gamepad.LeftTrigger > 128;
            LocalControllerStateItems.RightTriggerButton = state.Gamepad.RightTrigger > 128;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ButtonPressed(GamepadButtonFlags flag)
        {
            return _ButtonFlags.HasFlag(flag);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetThumbstickState(State state, float minChangeValueLeft, float minChangeValueRight)
        {
            // Both fractions must lie within 0 to 1, since they are scaled onto the 0 to 32767
            // axis range below.
            if (minChangeValueLeft > 1 || minChangeValueLeft < 0 || minChangeValueRight > 1 || minChangeValueRight < 0)
                throw new Exception("ExMethod: minChangeValueLeft and minChangeValueRight can be a value between 1.0 (no change) and 0.0 (no jitter)");


            var leftThumbValues = new Vector2(state.Gamepad.LeftThumbX, state.Gamepad.LeftThumbY);
            var rightThumbValues = new Vector2(state.Gamepad.RightThumbX, state.Gamepad.RightThumbY);
            
            // Example: a fraction of 0.2 gives a threshold of about 6553 raw units.
            var threshold = minChangeValueLeft * 32767;
            var rightThreshold = minChangeValueRight * 32767;

            // A stick that is not driving the mouse gets a square dead zone: it is zeroed only
            // when both axes are below the threshold, so one axis past it keeps both values.
            if (_MouseThumbStick != ThumbSticks.Left && Math.Abs(leftThumbValues.X) < threshold && Math.Abs(leftThumbValues.Y) < threshold)
            {
                leftThumbValues.X = 0;
                leftThumbValues.Y = 0;
            }

            if (_MouseThumbStick != ThumbSticks.Right && Math.Abs(rightThumbValues.X) < rightThreshold && Math.Abs(rightThumbValues.Y) < rightThreshold)
            {
                rightThumbValues.X = 0;
                rightThumbValues.Y = 0;
            }

            // Y is negated before scaling, so pushing the stick up gives a negative Y; the
            // extension Normalize is given a centre of (0, 0) and the full-scale value 32767.
            leftThumbValues = new Vector2(leftThumbValues.X,leftThumbValues.Y * -1).Normalize(new Vector2(0, 0),32767);
            rightThumbValues = new Vector2(rightThumbValues.X,rightThumbValues.Y *-1).Normalize(new Vector2(0, 0), 32767);

            // The mouse stick skips the square dead zone above and is instead passed to
            // CorrectForCircularDeadZone with its fraction and 1.0.
            if (_MouseThumbStick == ThumbSticks.Left)
                leftThumbValues = leftThumbValues.CorrectForCircularDeadZone(minChangeValueLeft, 1.0f);

            if (_MouseThumbStick == ThumbSticks.Right)
                rightThumbValues = rightThumbValues.CorrectForCircularDeadZone(minChangeValueRight, 1.0f);

            double? leftDegree;
            double? rightDegree;



            // An angle is only computed once either scaled axis exceeds 0.5; below that Degree is
            // null and GetZone is given null.
            if (Math.Abs(leftThumbValues.X) > 0.5 || Math.Abs(leftThumbValues.Y) > 0.5)
                leftDegree = leftThumbValues.GetDegree(1);
            else
                leftDegree = null;

            if (Math.Abs(rightThumbValues.X) > 0.5 || Math.Abs(rightThumbValues.Y) > 0.5)
                rightDegree = rightThumbValues.GetDegree(1);
            else
                rightDegree = null;

            LocalControllerStateItems.LeftThumbStick = new ThumbStickState
            {
                Position = leftThumbValues,
                Degree = leftDegree,
                Zone = leftDegree.GetZone()
            };

            LocalControllerStateItems.RightThumbStick = new ThumbStickState()
            {
                Position = rightThumbValues,
                Degree = rightDegree,
                Zone = rightDegree.GetZone()
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Vector2 Normalize(short rawX, short rawY, short threshold)
        {
            var vector2 = new Vector2(rawX, rawY);
            var mag = vector2.Length();
            // A zero vector is divided by 1 instead of 0, leaving (0, 0) and avoiding NaN.
            var unitVector = vector2 / (mag == 0 ? 1 : mag);
            var normalizedMagnitude = 0f;
            if (mag - threshold > 0)
                normalizedMagnitude = Math.Min((mag - threshold) / (32767 - threshold), 1);
            return unitVector * normalizedMagnitude;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeTexterMode(bool inTexterMode)
        {
            // Writes to the static item set, so the mode is seen by everything that shares it.
            LocalControllerStateItems.TexterMode = inTexterMode;
        }

        #endregion

        #region Dispose Pattern

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // After this, UpdateState would fail with a NullReferenceException because _Controller
            // is null, so it must not be called again.
            _Controller = null;
            _ControllerInfo = null;
        }


        #endregion
    }
}

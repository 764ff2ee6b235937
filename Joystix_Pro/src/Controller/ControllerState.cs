/*
 * Reads a DirectInput joystick through SlimDX and turns each poll into button, trigger, D-pad and
 * thumbstick values stored in one shared state object. The factory records the stick readings at
 * creation as a resting baseline, then does a first update. Each UpdateState call polls, fills the
 * buttons and D-pad, then fills the sticks with a position, an optional angle and a zone. The
 * reflector, the mouse-stick choice and the state object are static, so every factory call
 * replaces them for all instances, and every instance writes into the object set last.
 */
using System;
using SlimDX;
using SlimDX.DirectInput;
using System.Runtime.CompilerServices;
using System.Threading;
using Joystix_Pro.Enums;
using Joystix_Pro.Interfaces;
using Joystix_Pro.ExtensionMethods;


namespace Joystix_Pro.Controller
{
    public class ControllerState : IControllerState, IDisposable
    {

        #region PrivateMembers

        /// <summary>
        /// Dispose sets this for the length of its run; the finalizer checks it so it does not
        /// start a second Dispose while one is running.
        /// </summary>
        private bool _IsDisposing;
        private bool _IsDisposed;

        /// <summary>
        /// Owned by this instance: Dispose unacquires and disposes it, then sets it to null.
        /// </summary>
        private IJoystick _Joystick;
        private IControllerInfo _ControllerInfo;
        /// <summary>
        /// Axis readings taken once by the factory, before any direction flip, and passed to
        /// Normalize as the reference on every update.
        /// </summary>
        private Vector2 _LeftThumbStickNormal;
        private Vector2 _RightThumbStickNormal;
        /// <summary>
        /// Static and reassigned by each factory call; it reads a JoystickState property whose name
        /// comes from a configured axis value turned into a string.
        /// </summary>
        private static IPropertyReflector _PropertyReflector;
        /// <summary>
        /// When null, the right stick's small-value check still runs, because null is not equal to
        /// ThumbSticks.Right.
        /// </summary>
        private static ThumbSticks? _MouseThumbstick;
        #endregion
        #region PublicProperties
        /// <summary>
        /// The single target for all readings, replaced on each factory call, so instances made
        /// earlier also write into the newest object.
        /// </summary>
        public static IControllerStateItems LocalControllerStateItems { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        #endregion
        #region GenerateControllerState
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IControllerState ControllerStateFactory(IJoystick joystick, IControllerInfo controllerInfo, IPropertyReflector reflector, IControllerStateItems controllerStateItems, ThumbSticks? mouseThumbstick, float minChangeValueLeft, float minChangeValueRight)
        {
            // The statics are set before anything else, because the reads below and UpdateState go
            // through them.
            _PropertyReflector = reflector;
            LocalControllerStateItems = controllerStateItems;
            _MouseThumbstick = mouseThumbstick;

            ControllerState controllerState = new ControllerState
            {
                _ControllerInfo = controllerInfo,
                _Joystick = joystick
            };

            // Waits half a second before taking the resting readings.
            Thread.Sleep(500);

            // This Poll result is not checked; the failure check happens in the UpdateState call
            // below.
            joystick.Poll();
            JoystickState joystickState = joystick.GetCurrentState();

            // Raw axis values, taken before any direction flip. The resulting vectors become the
            // baseline for later Normalize calls.
            int lxDir = _PropertyReflector.Reflect<int>(joystickState, controllerInfo.LeftThumbStickX.ToString());
            int lyDir = _PropertyReflector.Reflect<int>(joystickState, controllerInfo.LeftThumbStickY.ToString());
            int rxDir = _PropertyReflector.Reflect<int>(joystickState, controllerInfo.RightThumbStickX.ToString());
            int ryDir = _PropertyReflector.Reflect<int>(joystickState, controllerInfo.RightThumbStickY.ToString());
            controllerState._LeftThumbStickNormal = new Vector2(lxDir, lyDir);
            controllerState._RightThumbStickNormal = new Vector2(rxDir, ryDir);

            // Fills the shared state once, so a new instance returns with current values. It
            // throws if the poll fails or a dead-zone value is outside 0 to 1.
            controllerState.UpdateState(minChangeValueLeft, minChangeValueRight);

            return controllerState;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateState(float minChangeValueLeft, float minChangeValueRight)
        {
            // A failing Poll result (a negative code) throws; 0 and 1 are both successes. Because
            // the factory calls UpdateState, creation also throws when the first poll fails.
            if (_Joystick.Poll().Code < 0)
            {
                throw new Exception("Error polling joystick");
            }

            // Buttons are filled before the sticks. Both reads use the same snapshot, so buttons
            // and sticks come from one poll.
            JoystickState joystickState = _Joystick.GetCurrentState();
            GetButtonState(joystickState, _ControllerInfo);
            GetThumbSticksState(joystickState, _ControllerInfo, _LeftThumbStickNormal, _RightThumbStickNormal, minChangeValueLeft, minChangeValueRight);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetButtonState(JoystickState joystickState, IControllerInfo controllerInfo)
        {
            // POV values are in hundredths of a degree, with -1 meaning centred. An index beyond
            // the device's POV count throws.
            var POV = joystickState.GetPointOfViewControllers()[controllerInfo.DPadIndicatorPoV];
            int leftTrigger = _PropertyReflector.Reflect<int>(joystickState, controllerInfo.LeftTriggerButton.ToString());
            int rightTrigger = _PropertyReflector.Reflect<int>(joystickState, controllerInfo.RightTriggerButton.ToString());

            // Every configured index must be inside this array, or the assignments below throw.
            bool[] buttonState = joystickState.GetButtons();
            LocalControllerStateItems.AButton = buttonState[controllerInfo.AButton];
            LocalControllerStateItems.BButton = buttonState[controllerInfo.BButton];
            LocalControllerStateItems.XButton = buttonState[controllerInfo.XButton];
            LocalControllerStateItems.YButton = buttonState[controllerInfo.YButton];
            LocalControllerStateItems.SelButton = buttonState[controllerInfo.SelectButton];
            LocalControllerStateItems.StartButton = buttonState[controllerInfo.StartButton];
            LocalControllerStateItems.LeftThumbButton = buttonState[controllerInfo.LeftThumbStickButton];
            LocalControllerStateItems.RightThumbButton = buttonState[controllerInfo.RightThumbStickButton];
            LocalControllerStateItems.LeftBumperButton = buttonState[controllerInfo.LeftBumperButton];
            LocalControllerStateItems.RightBumperButton = buttonState[controllerInfo.RightBumperButton];

            // With analog triggers, a trigger counts as pressed past a threshold of 500 in its
            // configured direction. For example, a reading of 800 is pressed when
            // LeftTriggerPositive is true, and -800 is pressed when it is false.
            if (!controllerInfo.TriggersAreButtons)
            {
                LocalControllerStateItems.LeftTriggerButton = controllerInfo.LeftTriggerPositive ? leftTrigger > 500 : leftTrigger < -500;
                LocalControllerStateItems.RightTriggerButton = controllerInfo.RightTriggerPositive ? rightTrigger > 500 : rightTrigger < -500;
            }
            else
            {
                // When a trigger has no button index, its previous value is left unchanged.
                if (controllerInfo.LeftTriggerAsButton != null)
                {
                    LocalControllerStateItems.LeftTriggerButton = buttonState[controllerInfo.LeftTriggerAsButton.Value];
                }
                if (controllerInfo.RightTriggerAsButton != null)
                {
                    LocalControllerStateItems.RightTriggerButton = buttonState[controllerInfo.RightTriggerAsButton.Value];
                }
            }

            // Only the eight directions at 45-degree steps and -1 are handled. Any other reading
            // leaves all four D-pad flags as the last poll set them.
            switch (POV)
            {
                case -1: // Released (or not pressed to start with)
                    LocalControllerStateItems.DPadUp = false;
                    LocalControllerStateItems.DPadDown = false;
                    LocalControllerStateItems.DPadLeft = false;
                    LocalControllerStateItems.DPadRight = false;
                    break;
                case 0:
                    LocalControllerStateItems.DPadUp = true;
                    LocalControllerStateItems.DPadDown = false;
                    LocalControllerStateItems.DPadLeft = false;
                    LocalControllerStateItems.DPadRight = false;
                    break;
                case 4500:
                    LocalControllerStateItems.DPadUp = true;
                    LocalControllerStateItems.DPadRight = true;
                    LocalControllerStateItems.DPadDown = false;
                    LocalControllerStateItems.DPadLeft = false;
                    break;
                case 9000:
                    LocalControllerStateItems.DPadRight = true;
                    LocalControllerStateItems.DPadDown = false;
                    LocalControllerStateItems.DPadLeft = false;
                    LocalControllerStateItems.DPadUp = false;
                    break;
                case 13500:
                    LocalControllerStateItems.DPadRight = true;
                    LocalControllerStateItems.DPadDown = true;
                    LocalControllerStateItems.DPadLeft = false;
                    LocalControllerStateItems.DPadUp = false;
                    break;
                case 18000:
                    LocalControllerStateItems.DPadDown = true;
                    LocalControllerStateItems.DPadLeft = false;
                    LocalControllerStateItems.DPadRight = false;
                    LocalControllerStateItems.DPadUp = false;
                    break;
                case 22500:
                    LocalControllerStateItems.DPadDown = true;
                    LocalControllerStateItems.DPadLeft = true;
                    LocalControllerStateItems.DPadUp = false;
                    LocalControllerStateItems.DPadRight = false;
                    break;
                case 27000:
                    LocalControllerStateItems.DPadLeft = true;
                    LocalControllerStateItems.DPadRight = false;
                    LocalControllerStateItems.DPadUp = false;
                    LocalControllerStateItems.DPadDown = false;
                    break;
                case 31500:
                    LocalControllerStateItems.DPadLeft = true;
                    LocalControllerStateItems.DPadUp = true;
                    LocalControllerStateItems.DPadRight = false;
                    LocalControllerStateItems.DPadDown = false;
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetThumbSticksState(JoystickState joystickState, IControllerInfo controllerInfo, Vector2 leftThumbStickNormal, Vector2 rightThumbStickNormal, float minChangeValueLeft, float minChangeValueRight)
        {
            // This runs before any reading, so an out-of-range value throws on every update,
            // including the one made by the factory.
            if (minChangeValueLeft > 1 || minChangeValueLeft < 0 || minChangeValueRight > 1 || minChangeValueRight < 0)
            {
                throw new Exception("MinChangeValue values need to be values between 0 and 1"); 
            }
            int leftThumbStickX = _PropertyReflector.Reflect<int>(joystickState, controllerInfo.LeftThumbStickX.ToString());
            int leftThumbStickY = _PropertyReflector.Reflect<int>(joystickState, controllerInfo.LeftThumbStickY.ToString());
            int rightThumbStickX = _PropertyReflector.Reflect<int>(joystickState, controllerInfo.RightThumbStickX.ToString());
            int rightThumbStickY = _PropertyReflector.Reflect<int>(joystickState, controllerInfo.RightThumbStickY.ToString());

            // The flip applies only to the current readings. The baseline vectors keep their raw
            // sign.
            leftThumbStickX = NormalizeStickDirectionValue(leftThumbStickX, controllerInfo.LeftThumbStickXLeftPositive);
            leftThumbStickY = NormalizeStickDirectionValue(leftThumbStickY, controllerInfo.LeftThumbStickYUpPositive);
            rightThumbStickX = NormalizeStickDirectionValue(rightThumbStickX, controllerInfo.RightThumbStickXLeftPositive);
            rightThumbStickY = NormalizeStickDirectionValue(rightThumbStickY, controllerInfo.RightThumbStickYUpPositive);

            var thumbLeft = new Vector2(leftThumbStickX, leftThumbStickY);
            var thumbRight = new Vector2(rightThumbStickX, rightThumbStickY);

            // Only one stick gets the small-value check. When the mouse stick is not Right, the
            // right stick is checked; otherwise the left stick is.
            if (_MouseThumbstick != ThumbSticks.Right)
            {
                if (Math.Abs(thumbRight.X) < minChangeValueRight && Math.Abs(thumbRight.Y) < minChangeValueRight)
                {
                    thumbRight.X = 0;
                    thumbRight.Y = 0;
                }
            }

            else if (_MouseThumbstick != ThumbSticks.Left)
            {
                if (Math.Abs(thumbLeft.X) < minChangeValueLeft && Math.Abs(thumbLeft.Y) < minChangeValueLeft)
                {
                    thumbLeft.X = 0;
                    thumbLeft.Y = 0;
                }
            }

            // The new position and the creation baseline go through Normalize with a range of
            // 1000. The result then goes through the circular dead-zone correction, using the same
            // minChange value and an outer limit of 1.
            var leftThumbNormalImpl = thumbLeft.Normalize(leftThumbStickNormal, 1000).CorrectForCircularDeadZone(minChangeValueLeft, 1f);
            var rightThumbNormalImpl = thumbRight.Normalize(rightThumbStickNormal, 1000).CorrectForCircularDeadZone(minChangeValueRight, 1f);

            double? leftDegree;
            double? rightDegree;

            // This tests the stick vector before Normalize. For example, X = -600, Y = 100 gives
            // an angle, and X = 300, Y = 400 gives null, because neither axis exceeds 500.
            if (Math.Abs(thumbLeft.X) > 500 || Math.Abs(thumbLeft.Y) > 500)
            {
                leftDegree = leftThumbNormalImpl.GetDegree(1000d);
            }
            else
            {
                leftDegree = null;
            }

            if (Math.Abs(thumbRight.X) > 500 || Math.Abs(thumbRight.Y) > 500)
            {
                rightDegree = rightThumbNormalImpl.GetDegree(1000d);
            }
            else
            {
                rightDegree = null;
            }

            // A new ThumbStickState replaces the old one on each update. Its Zone comes from the
            // possibly-null angle.
            LocalControllerStateItems.LeftThumbStick = new ThumbStickState {
                Position = leftThumbNormalImpl,
                Degree = leftDegree,
                Zone = leftDegree.GetZone()
            };
            LocalControllerStateItems.RightThumbStick = new ThumbStickState {
                Position = rightThumbNormalImpl,
                Degree = rightDegree,
                Zone = rightDegree.GetZone()
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int NormalizeStickDirectionValue(int direction, bool reverse)
        {
            // Only negates; for example, 300 with reverse set becomes -300. No scaling or clamping
            // happens here.
            return direction * (reverse ? -1 : 1);
        }
        #endregion

        #region DisposeAndCleanUpmethods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Setting the joystick to null means a second Dispose call skips the release steps.
            _IsDisposing = true;
            if (_Joystick != null)
            {
                _Joystick.Unacquire();
                _Joystick.Dispose();
                _Joystick = null;
            }

            _IsDisposed = true;
            _IsDisposing = false;
        }

        /// <summary>
	    /// Finalizer
	    /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        ~ControllerState()
        {
            // Dispose runs here only when it has neither finished nor is already running.
            if (!_IsDisposed && !_IsDisposing)
            {
                Dispose();
            }
        }
        #endregion

     
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeTexterMode(bool inTexterMode)
        {
            // Writes to the shared static state, so the mode is seen by every instance.
            LocalControllerStateItems.TexterMode = inTexterMode;
        }
    }
}

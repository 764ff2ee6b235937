/*
 * Wraps a native overlay library in texterinterface.dll through P/Invoke and drives its ring
 * overlay from controller events. The constructor removes any existing hook, hooks again, repairs
 * saved scale, position and alpha, sends them to the overlay, hides it and subscribes to four
 * events of the controller service. Thumbstick events become zone codes and vectors sent to the
 * native side. A button press either forwards a button code or, while the overlay reports a
 * position, alpha or size mode, starts a worker loop that nudges those values every 10 ms until
 * the loop flag drops. The set of held buttons is shared between event threads and that loop under
 * a lock. Dispose unsubscribes, stops the loop and unhooks.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Messaging;
using Joystix_Pro;
using Joystix_Pro.Enums;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Services;
using RaldeVex.Properties;
using SlimDX;

#endregion

namespace RaldeVex.Service
{
    /// <summary>
    /// Owns one hook session: create it after the parent window handle exists, and call Dispose to
    /// release the event subscriptions and the hook.
    /// </summary>
    public class DirectXTexterService : IDisposable
    {
        /// <summary>
        /// Every import uses StdCall, and a bool return is marshaled by default as a 4-byte Win32
        /// BOOL.
        /// </summary>
        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern bool
            HookGraphicFunctions();

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern bool
            UnHookGraphicFunctions();

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern bool
            IsHooked();

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void
            SetMasterWindowHandle(IntPtr hwnd);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern bool
            SetJoystick(byte c);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void
            ShowTexterWindow(bool bShow);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void
            SetTexterWindowOffset(float xOffset, float yOffset);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void
            OnlyHookSpecifiedGames(bool flag);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void
            EnableLogging(bool flag);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void
            TexterMode(bool bMode);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void
            ChangeAlpha(ushort cAlpha);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void
            ChangeAd(string sPath);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void
            SetVisitButton(string sButtonName);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void
            SetEmailButton(string sButtonName);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void
            ShowNavWarning(bool bShow);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void
            ChangeNavWarning(string sNavWarningPath);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void
            ScaleRings(float fScale);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void
            ShowEmail(bool bMode);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void
            ChangeEmailAlpha(ushort cAlpha);

        /// <summary>
        /// Takes a button code; this class sends 4 for A, 8 for X, 4096 for Back (SelButton), and 0
        /// when a button is released.
        /// </summary>
        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void
            SendButtons(int uiButton);

        /// <summary>
        /// The native side fills in the flag. The wrappers below start it at false, so false is
        /// returned if the call leaves it untouched.
        /// </summary>
        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void IsInterfaceOn(ref bool
            bInterface);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void IsPositionOn(ref bool
            bPos);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void IsSizeOn(ref bool
            bSize);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void IsAlphaOn(ref bool
            bAlpha);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool
            IsColorOn();

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool
            IsGroupingOn();

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void IsRingSidesOn(ref bool
            bRingSide);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool
            IsMacrosOn();

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool
            IsHelpOn();

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr
            GetAutoLockModifiers();

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void SetAutoLockModifiers(bool[]
            Modifiers);

        /// <summary>
        /// Takes the four stick components by value, so it sends data to the overlay.
        /// SetJoystickVectors is the wrapper that calls it.
        /// </summary>
        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void GetJoystckVectors(float
            left_X, float left_Y, float right_X, float right_Y);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void SetMacros(string macro1, string macro2, string macro3, string macro4, string macro5,
            string macro6, string macro7, string macro8);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void
            SetController(string cControllerName);

        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void SetMacroDisplay(bool
            bMacro);

        /// <summary>
        /// Takes two string arrays as parallel lists, one of actions and one of keys.
        /// </summary>
        [DllImport("texterinterface.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void SetControlsList(string[]
            cpActionsList, string[] cpKeysList);

        /// <summary>
        /// Zone codes for the color and text sticks. SendJoystick ORs them into one byte.
        /// </summary>
        private int _LeftJoystick;
        private int _RightJoystick;
        /// <summary>
        /// Parent window handle, passed to SetMasterWindowHandle when hooking.
        /// </summary>
        private IntPtr _Handle;
        /// <summary>
        /// Backing flag for ChangeLoopVar. The worker loop reads it on its own thread, and event
        /// handlers or Dispose write it.
        /// </summary>
        private bool _ChangeLoop;
        /// <summary>
        /// Last loop task started. A new one starts only when this is null or completed, so at most
        /// one loop runs from these handlers.
        /// </summary>
        private Task _ChangeLoopTask;
        /// <summary>
        /// Buttons currently held. Every access locks on this set, because press and release events
        /// and the loop run on different threads.
        /// </summary>
        private HashSet<ControllerButtons> _ButtonsDown;
        private IJoystixProService _GaltatraProService;
        private bool _Done;
        /// <summary>
        /// Last vector and zone of each stick. They are kept so that each single-stick event can
        /// resend both sticks together.
        /// </summary>
        private Vector2 _ColorStickVector;
        private Vector2 _TextStickVector;
        private int _ColorStickZone;
        private int _TextStickZone;
        private bool _setSideRings;
        private bool _IsPositionOn;
        /// <summary>
        /// Alpha is held only in memory. The overlay sees it only when ChangeRingsAlpha is called.
        /// </summary>
        private ushort _ringsAlpha;

        public DirectXTexterService(IntPtr parentWindowHandle, IJoystixProService galtatraProService)
        {
            _ButtonsDown = new HashSet<ControllerButtons>();
            _Handle = parentWindowHandle;
            _GaltatraProService = galtatraProService;
            // Alpha starts at 255 on every run. The value written to the Alpha setting is never
            // read back in this class.
            RingsAlpha = 255;
            RingSide = true;
            // Clears a hook left in place before InitializeHooking hooks again.
            if (IsTexterHooked())
            {
                UnhookTexter();
            }

            InitializeHooking();
            // A saved scale of 0 counts as unset. Assigning the 0.5 fallback also saves it to
            // settings.
            if (RingScale == 0)
            {
                RingScale = 0.5F;
            }

            //set texter position if default
            if (TexterX >= 0)
            {
                // The TexterX setter keeps only negative values above a limit that depends on
                // RingScale, so the scale must be fixed first. With a 1920-wide monitor and scale
                // 0.5, the limit is -(1920 - 270) = -1650, so -80 is accepted.
                TexterX = -80;
            }

            if (TexterY >= 0)
            {
                // Same rule for Y. With a 1080-high monitor and scale 0.5, the limit is -(1080 -
                // 305) = -775, so -50 is accepted.
                TexterY = -50;
            }

            //set alpha if zero
            if (RingsAlpha == 0)
            {
                RingsAlpha = 255;
            }

            //init scale
            ScaleTexter(RingScale);

            //init alpha
            ChangeRingsAlpha(RingsAlpha);

            //init position
            TexterMove(TexterX, TexterY);

            //hide window
            ShowRingWindow(false);

            // Turns on the macro display in the overlay at startup.
            SetMacroDisplay(true);

            // Handlers are attached only after the overlay state is set up. Dispose removes
            // exactly these four.
            _GaltatraProService.TexterColorThumbStickStateChange += GaltatraProServiceTexterColorThumbStickStateChange;
            _GaltatraProService.TexterTextThumbStickStateChange += GaltatraProServiceTexterTextThumbStickStateChange;
            _GaltatraProService.TexterModeButtonPressed += _GaltatraProService_TexterModeButtonPressed;
            _GaltatraProService.TexterModeButtonReleased += _GaltatraProService_TexterModeButtonReleased;
        }

        private void _GaltatraProService_TexterModeButtonReleased(ControllerButtons changedItem)
        {
            // Sends 0 to end the code sent on press. The button is then removed so the loop stops
            // acting on it at its next snapshot.
            SetButtons(0);
            lock (_ButtonsDown)
            {
                if (_ButtonsDown.Contains(changedItem))
                {
                    _ButtonsDown.Remove(changedItem);
                }
            }
        }

        /// <summary>
        /// Runs for each texter-mode button press, possibly on a thread other than the loop's.
        /// </summary>
        private void _GaltatraProService_TexterModeButtonPressed(ControllerButtons changedItem)
        {
            try
            {
                lock (_ButtonsDown)
                {
                    if (!_ButtonsDown.Contains(changedItem))
                    {
                        _ButtonsDown.Add(changedItem);
                    }
                }

                // No adjust mode is on. Clearing the loop flag stops any running loop and empties
                // the held set, including the button just added. Only Back, A and X send a code;
                // other buttons send nothing.
                if (!PositionOn() && !AlphaOn() && !SizeOn())
                {
                    ChangeLoopVar = false;

                    switch (changedItem)
                    {
                        case ControllerButtons.SelButton:
                            SetButtons(4096);
                            break;
                        case ControllerButtons.AButton:
                            SetButtons(4);
                            break;
                        case ControllerButtons.XButton:
                            SetButtons(8);
                            break;
                    }
                }
                else
                {
                    // In an adjust mode Back still sends 4096, but it also stops the loop and
                    // clears the held buttons instead of starting a loop.
                    ChangeLoopVar = true;
                    if (changedItem == ControllerButtons.SelButton)
                    {
                        SetButtons(4096);
                        ChangeLoopVar = false;
                    }

                    if (ChangeLoopVar && (_ChangeLoopTask == null || _ChangeLoopTask.IsCompleted))
                    {
                        // A loop task starts only when none is running; a running one keeps
                        // watching the flag and sees the buttons this press added.
                        _ChangeLoopTask = Task.Factory.StartNew(ChangeLoop);
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged and rethrown, so it reaches whatever raised the event.
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Runs on a worker thread while any position, alpha or size mode is active. It stops when
        /// ChangeLoopVar becomes false, which happens on Back, when the overlay is hidden, when
        /// a press arrives outside the adjust modes, or on Dispose.
        /// </summary>
        private void ChangeLoop()
        {
            try
            {
                while (ChangeLoopVar)
                {
                    // The held set is copied under the lock so the loop can call into native code
                    // without holding it. Presses and releases during a pass take effect on the
                    // next pass.
                    ControllerButtons[] snapshot;
                    lock (_ButtonsDown)
                    {
                        snapshot = new ControllerButtons[_ButtonsDown.Count];
                        _ButtonsDown.CopyTo(snapshot);
                    }
                    foreach (ControllerButtons changedItem in snapshot)
                    {
                        switch (changedItem)
                        {
                            // A moves left, raises alpha by 5 and grows the scale by 0.01. Each
                            // mode is checked separately, so several modes that are on at once all
                            // change.
                            case ControllerButtons.AButton:
                                if (PositionOn())
                                {
                                    // TexterX drops out-of-range values rather than clamping them.
                                    // At X = -2, pressing X gives 0, which is rejected, so the
                                    // overlay stays at -2.
                                    TexterX -= MovementDelta;
                                }

                                if (AlphaOn())
                                {
                                    // A ushort is used, so 255 + 5 becomes 260 and is clamped back
                                    // to 255. It never wraps, because the value cannot fall below
                                    // 40 here.
                                    RingsAlpha += 5;
                                    if (RingsAlpha > 255)
                                    {
                                        RingsAlpha = 255;
                                    }
                                }

                                if (SizeOn())
                                {
                                    // Scale is kept between 0.4 and 1.5. Each step saves settings,
                                    // because the RingScale setter calls Save.
                                    RingScale += 0.01F;
                                    if (RingScale > 1.5F)
                                    {
                                        RingScale = 1.5F;
                                    }
                                }

                                break;
                            case ControllerButtons.XButton:
                                if (PositionOn())
                                {
                                    TexterX += MovementDelta;
                                }

                                if (AlphaOn())
                                {
                                    // X lowers alpha by 5 with a floor of 40. For example, 42 - 5
                                    // = 37, which is raised to 40.
                                    RingsAlpha -= 5;
                                    if (RingsAlpha < 40)
                                    {
                                        RingsAlpha = 40;
                                    }
                                }

                                if (SizeOn())
                                {
                                    RingScale -= 0.01F;
                                    if (RingScale < 0.4F)
                                    {
                                        RingScale = 0.4F;
                                    }
                                }

                                break;
                            // Y and B move only the vertical position, by MovementDelta, and only
                            // when position mode is on.
                            case ControllerButtons.YButton:
                                if (PositionOn())
                                {
                                    TexterY -= MovementDelta;
                                }

                                break;
                            case ControllerButtons.BButton:
                                if (PositionOn())
                                {
                                    TexterY += MovementDelta;
                                }

                                break;
                        }

                        //change scale
                        ScaleTexter(RingScale);

                        //change alpha
                        ChangeRingsAlpha(RingsAlpha);
                        TexterMove(TexterX, TexterY);
                    }
                    // The 10 ms pause limits each held button to about 100 steps a second. With
                    // MovementDelta at 2, that is at most about 200 units a second of movement.
                    Thread.Sleep(TimeSpan.FromMilliseconds(10));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        private void GaltatraProServiceTexterColorThumbStickStateChange(int? zone, double? degree, Vector2 vector)
        {
            // A null zone means the stick is at rest and is sent as 0. Otherwise the zone is
            // shifted to base 1 and then rotated by ConvertToDxTexterZone.
            if (zone != null)
            {
                _ColorStickZone = ConvertToDxTexterZone((int) zone + 1);
            }
            else
            {
                _ColorStickZone = 0;
            }

            _ColorStickVector = vector;
            // Both vectors and both zones are resent, with the text stick passed as the left
            // vector.
            SetJoystickVectors(_TextStickVector, _ColorStickVector);
            ChangeTexterJoystickValues(_ColorStickZone, _TextStickZone);
        }

        private void GaltatraProServiceTexterTextThumbStickStateChange(int? zone, double? degree, Vector2 vector)
        {
            if (zone != null)
            {
                // The text-side code is multiplied by 16 so it lands in the upper four bits of the
                // shared byte. For example, zone 2 becomes 3, then 7, then 112.
                _TextStickZone = ConvertToDxTexterZoneTextSide((int) zone + 1);
            }
            else
            {
                _TextStickZone = 0;
            }

            _TextStickVector = vector;
            SetJoystickVectors(_TextStickVector, _ColorStickVector);
            ChangeTexterJoystickValues(_ColorStickZone, _TextStickZone);
        }

        /// <summary>
        /// Rotates a 1-to-8 zone by four places, wrapping above 8. For example, 1 becomes 5, 4
        /// becomes 8, and 5 becomes 9 and then 1.
        /// </summary>
        private int ConvertToDxTexterZone(int zone)
        {
            int convertedZone = zone;
            convertedZone += 4;
            if (convertedZone > 8)
            {
                convertedZone -= 8;
            }

            return convertedZone;
        }

        private int ConvertToDxTexterZoneTextSide(int zone)
        {
            return ConvertToDxTexterZone(zone) * 16;
        }

        #region Member Variables

        public int TexterX
        {
            // The stored float is truncated to an int.
            get { return (int) TexterPosition.X; }
            set
            {
                // Only values strictly between 0 and the negative screen limit are stored; others
                // are silently ignored. The limit shrinks as RingScale grows. Every accepted value
                // is saved to settings through TexterPosition.
                double maxX = -1 * (SystemInformation.PrimaryMonitorSize.Width - 540 * RingScale);
                if (value < 0 && value > maxX)
                {
                    TexterPosition = new Vector2(value, TexterY);
                }
            }
        }

        public int TexterY
        {
            get { return (int) TexterPosition.Y; }
            set
            {
                // Same rule as TexterX, using the monitor height and 610 times the scale.
                double maxY = -1* (SystemInformation.PrimaryMonitorSize.Height - 610 * RingScale);
                if (value < 0 && value > maxY)
                {
                    TexterPosition = new Vector2(TexterX, value);
                }
            }
        }

        /// <summary>
        /// Stored in application settings. Each assignment writes the settings to disk.
        /// </summary>
        public Vector2 TexterPosition
        {
            get { return Settings.Default.TexterPosition; }
            set
            {
                Settings.Default.TexterPosition = value;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Persisted the same way as the position. It is read back on every get, so changes made
        /// elsewhere through Settings.Default are seen here.
        /// </summary>
        public float RingScale
        {
            get { return Settings.Default.TexterScale; }
            set
            {
                Settings.Default.TexterScale = value;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Held only in memory. The constructor sets it to true.
        /// </summary>
        public bool RingSide
        {
            get { return _setSideRings; }
            set
            {
                _setSideRings = value;
            }
        }

        public bool InTexterMode { get; set; }

       
        public ushort RingsAlpha
        {
            get { return _ringsAlpha; }
            set { _ringsAlpha = value; }
        }

        /// <summary>
        /// Position step applied on each loop pass for each held direction button.
        /// </summary>
        public int MovementDelta => 2;


        public bool ChangeLoopVar
        {
            get { return _ChangeLoop; }
            // Clearing the flag also empties the held set. A loop started later therefore begins
            // with no buttons held.
            set
            {
                _ChangeLoop = value;
                if (value == false)
                {
                    lock (_ButtonsDown)
                    {
                        _ButtonsDown.Clear();
                    }
                }
            }
        }

        #endregion

        #region Texter Controller Support

        public void SetTexterEmailButton(string buttonChar)
        {
            SetEmailButton(buttonChar);
        }

        public void SetTexterVisitButton(string buttonChar)
        {
            SetVisitButton(buttonChar);
        }


        public void SetTheMacroDisplay(bool bMacro)
        {
            SetMacroDisplay(bMacro);
        }

        public void SetTheMacros(string macro1, string macro2, string macro3, string macro4, string macro5, string macro6,
            string macro7, string macro8)
        {
            SetMacros(macro1, macro2, macro3, macro4, macro5, macro6, macro7, macro8);
        }

        public void SetJoystickVectors(Vector2 left, Vector2 right)
        {
            // The stick values are passed as four separate floats, not as a vector.
            GetJoystckVectors(left.X, left.Y, right.X, right.Y);
        }

        public void SetAutoLockModifiersP(bool[] modifiers)
        {
            SetAutoLockModifiers(modifiers);
        }

        /// <summary>
        /// The overlay returns a pointer to its flags, kept as the 4-byte BOOLs that
        /// SetAutoLockModifiers sends; count is the length of the array the caller set.
        /// </summary>
        public bool[] GetAutoLockModifiersP(int count)
        {
            int[] modifiers = new int[count];
            Marshal.Copy(GetAutoLockModifiers(), modifiers, 0, count);
            return modifiers.Select(modifier => modifier != 0).ToArray();
        }


        /// <summary>
        /// Queries the native side on every call. The loop calls this and the other mode checks for
        /// each held button on each pass.
        /// </summary>
        public bool PositionOn()
        {
            bool value = false;
            IsPositionOn(ref value);
            return value;
        }

        public bool SizeOn()
        {
            bool value = false;
            IsSizeOn(ref value);
            return value;
        }

        public bool AlphaOn()
        {
            bool value = false;
            IsAlphaOn(ref value);
            return value;
        }

        public bool ColorOn()
        {
            return IsColorOn();
        }

        public bool GroupingOn()
        {
            return IsGroupingOn();
        }

        public bool RingSidesOn()
        {
            bool value = false;
            IsRingSidesOn(ref value);
            return value;
        }

        public bool MacrosOn()
        {
            return IsMacrosOn();
        }

        public bool HelpOn()
        {
            return IsHelpOn();
        }


        public void TexterOn()
        {
            // Exceptions from the native call, such as a missing DLL or entry point, are logged
            // and swallowed here, unlike in the button handlers.
            try
            {
                ShowTexterWindow(true);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public bool InterfaceOn()
        {
            bool value = false;
            IsInterfaceOn(ref value);
            return value;
        }

        /// <summary>
        /// Sends the scale to the overlay and stores it in the Size setting. Reload then re-reads
        /// the saved settings.
        /// </summary>
        public void ScaleTexter(float fScale)
        {
            ScaleRings(fScale);
            Settings.Default.Size = fScale;
            Settings.Default.Save();
            Settings.Default.Reload();
        }

        public void SetButtons(int uiButton)
        {
            SendButtons(uiButton);
        }

        public bool IsTexterHooked()
        {
            return IsHooked();
        }

        public void HookTexter()
        {
            HookGraphicFunctions();
        }

        public void UnhookTexter()
        {
            UnHookGraphicFunctions();
        }

        public void TexterMove(int x, int y)
        {
            SetTexterWindowOffset(x, y);
        }

        public void ShowRingWindow(bool show)
        {
            // Hiding the overlay stops the adjust loop. Showing it resends the current scale,
            // alpha and offset so the overlay matches the stored values.
            ShowTexterWindow(show);
            if (show == false)
            {
                ChangeLoopVar = false;
                return;
            }

            ScaleTexter(RingScale);
            ChangeRingsAlpha(RingsAlpha);
            TexterMove(TexterX, TexterY);
        }

        public void TexterOff()
        {
            ShowTexterWindow(false);
        }

        /// <summary>
        /// Sends alpha to the overlay and records it in the Alpha setting. The RingsAlpha property
        /// itself is not changed here.
        /// </summary>
        public void ChangeRingsAlpha(ushort cAlpha)
        {
            ChangeAlpha(cAlpha);
            Settings.Default.Alpha = cAlpha;
            Settings.Default.Save();
            Settings.Default.Reload();
        }

        public void ShowEmailWindow(bool show)
        {
            ShowEmail(show);
        }

        public void EmailAlpha(ushort cAlpha)
        {
            ChangeEmailAlpha(cAlpha);
        }

        public void ChangeTexterAd(string sAdPath)
        {
            ChangeAd(sAdPath);
        }

        public void ChangeController(string ControllerName)
        {
            SetController(ControllerName);
        }

        /// <summary>
        /// Steps run in this order: hook, bind the parent window, limit hooking to specified games,
        /// show the window, disable logging. The constructor later hides the window again.
        /// </summary>
        public void InitializeHooking()
        {
            HookGraphicFunctions();
            SetMasterWindowHandle(_Handle);
            OnlyHookSpecifiedGames(true);
            ShowTexterWindow(true);
            EnableLogging(false);
        }


        private void SendJoystick()
        {
            // Color zone in the low bits and text zone in the high bits. For example, 5 | 112
            // gives 117. The largest pair, 8 | 128, is 136, which still fits in a byte.
            SetJoystick((byte) (_LeftJoystick | _RightJoystick));
        }

        public void ChangeTexterJoystickValues(int leftValue, int rightValue)
        {
            _RightJoystick = rightValue;
            _LeftJoystick = leftValue;
            SendJoystick();
        }

        #endregion

        public void Dispose()
        {
            // Handlers are removed first so no new press can restart the loop. Clearing the flag
            // then stops a running loop at its next check, without waiting for it to finish.
            _GaltatraProService.TexterColorThumbStickStateChange -= GaltatraProServiceTexterColorThumbStickStateChange;
            _GaltatraProService.TexterTextThumbStickStateChange -= GaltatraProServiceTexterTextThumbStickStateChange;
            _GaltatraProService.TexterModeButtonPressed -= _GaltatraProService_TexterModeButtonPressed;
            _GaltatraProService.TexterModeButtonReleased -= _GaltatraProService_TexterModeButtonReleased;
            ChangeLoopVar = false;
            if (IsTexterHooked())
            {
                UnhookTexter();
            }

            _Done = true;
        }
    }
}

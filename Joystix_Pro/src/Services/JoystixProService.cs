/*
 * Connects a game controller to keyboard and mouse emulation and to a texter service, and records
 * usage metrics. InitializeControllers starts a background task that keeps retrying until a
 * controller is found. It then wires the controller's button and thumbstick events, and starts
 * polling every 10 ms. Each input goes either to the button-to-emulation mapping or to the texter
 * service, depending on `_texterMode`. When polling reports the controller lost, setup runs again
 * on the same path. Input activity feeds the activity timeout, whose timed-out and reactivated
 * events stop and restart metric game sessions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SlimDX;

using Joystix_Pro.Containers;
using Joystix_Pro.Controller;
using Joystix_Pro.Enums;
using Joystix_Pro.GenericClasses;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Stix;
using Joystix_Pro_Communication;

namespace Joystix_Pro.Services
{
    public class JoystixProService : IJoystixProService, IDisposable
    {
        private readonly ITimeout _activityTimeout;

        private readonly ISimulateKeyboardAndMouse _simulateKeyboardAndMouse;
        private IProController _controller;
        private IEnumerable<IControllerInfo> _controllerInfo;
        private ControllerStateItems _controllerStateItems;
        private IControllerToButtonMappingCollection _controllerToButtonMappingCollection;
        /// <summary>
        /// Set only at the end of Dispose; the acquisition loop in SetUpService checks it before
        /// each attempt and after the loop.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Set at the start of Dispose, so a controller-lost notification during teardown does not
        /// start a new search.
        /// </summary>
        private bool _disposing;
        private readonly ILogger _logger;
        /// <summary>
        /// Fixed at construction and passed to every setup attempt, including the ones after a lost
        /// controller.
        /// </summary>
        private readonly ThumbSticks? _mouseThumbstick;
        private PollingService _pollingService;
        private IDirectInput _proDirectInput;
        /// <summary>
        /// Chooses where button and stick input goes: false sends it to ControllerToEmulation, true
        /// sends it to the texter service. It is only assigned in TexterModeChanged.
        /// </summary>
        private bool _texterMode;
        private ITexterService _texterService;
        private readonly IWebService _webService;
        private readonly Joystix_Pro_Communication.Interface.IMetricService _metricService;


        /// <summary>
        /// Only stores the dependencies and subscribes to texter and timeout events; no controller
        /// work happens until InitializeControllers is called.
        /// </summary>
        public JoystixProService(ISimulateKeyboardAndMouse simulateKeyboardAndMouse, ITexterService texterService,
            ITimeout activityTimeout, ILogger logger, IWebService webService, Joystix_Pro_Communication.Interface.IMetricService metricService, ThumbSticks? mouseThumbstick)
        {
            _mouseThumbstick = mouseThumbstick;
            _webService = webService;
            _metricService = metricService;
            //Initialize the class variables with the ones passed into 
            //the constructor.
            _logger = logger;
            _simulateKeyboardAndMouse = simulateKeyboardAndMouse;
            _texterService = texterService;
            //Register with the Texter Service text mode events so we can 
            //emulate keyboards when texter mode is on.
            _texterService.KeyPress += TexterKeyPress;
            _texterService.KeyDown += TexterKeyDown;
            _texterService.KeyUp += TexterKeyUp;
            _texterService.ExitTexterMode += ExitTexterMode;
            //The activity timeout class tells us when the 
            //controller has been idle.
            _activityTimeout = activityTimeout;
            //Register with the TimedOut and Reactivated events so that
            //we can stop and restart the game session.
            _activityTimeout.TimedOut += ActivityTimeoutTimedOut;
            _activityTimeout.Reactivated += ActivityTimeoutReactivated;
        }

        public event JoystixProServiceDelegates.OnControllerAcquired ControllerAcquired;
        public event JoystixProServiceDelegates.OnControllerLost OnControllerLostEvent;
        public event JoystixProServiceDelegates.OnModeChange ModeChange;
        public event JoystixProServiceDelegates.OnTexterModeChange TexterModeChange;
        public event JoystixProServiceDelegates.OnTexterThumbStickChange TexterColorThumbStickStateChange;
        public event JoystixProServiceDelegates.OnTexterThumbStickChange TexterTextThumbStickStateChange;
        public event ControllerStateItemsEventDelegates.OnButtonsChange TexterModeButtonPressed;
        public event ControllerStateItemsEventDelegates.OnButtonsChange TexterModeButtonReleased;

        public IControllerToEmulation ControllerToEmulation { get; set; }

        public void InitializeControllers(IEnumerable<IControllerInfo> controllerInfo,
            IControllerToButtonMappingCollection controllerToButtonMappingCollection)
        {
            // The caller returns at once; the acquisition loop, which may wait indefinitely, runs
            // on a thread-pool task that is not awaited here.
            Task.Run(() => SetUpService(controllerInfo, controllerToButtonMappingCollection, _mouseThumbstick));
        }

        /// <summary>
        ///     Represents the lowest position that should be considered
        ///     an upward position for the both the Left and Right thumb stick.
        ///     Used when changing texter modes.
        /// </summary>
        public float LeftDeadZone
        {
            // Reads and writes go straight to the current controller object, which exists only
            // after setup has acquired one and is replaced on each reconnect.
            get { return _controller.LeftDeadZone; }
            set { _controller.LeftDeadZone = value; }
        }

        /// <summary>
        ///     Represents the highest position that should be considered a
        ///     downward position or a position where the user is not
        ///     interacting with the right thumb stick.
        ///     Use when changing texter modes.
        /// </summary>
        public float RightDeadZone
        {
            get { return _controller.RightDeadZone; }
            set { _controller.RightDeadZone = value; }
        }

        public IControllerInfo ControllerInfo { get; private set; }

        public void OnTexterModeChangeEvent(bool inTexterMode)
        {
            TexterModeChange?.Invoke(inTexterMode);
        }

        public void OnControllerLostEventEvent()
        {
            OnControllerLostEvent?.Invoke();
        }


        public void ControllerAcquiredEvent(IControllerInfo info)
        {
            // ControllerInfo is stored before the event fires, so subscribers can already read it
            // through the property.
            ControllerInfo = info;
            _metricService.SaveControllerInfo(info.Name, info.ProductId.ToString());
            ControllerAcquired?.Invoke(info);

        }

        /// <summary>
        ///     When the user chooses to change a stik this method is called
        /// </summary>
        /// <param name="stik"></param>
        public void ChangeStik(Stik stik)
        {
            // Stopping then starting gives each game its own metric session; the stik also becomes
            // the mapping that supplies mouse speeds and the session name.
            _metricService.StopGameSession();
            _metricService.StartGameSession(stik.GameName);
            _controllerToButtonMappingCollection = stik;
            // Before the first setup attempt ControllerToEmulation is still unset, so only the
            // stored mapping changes.
            ControllerToEmulation?.ChangeStik(stik);
        }

        public void Dispose()
        {
            // Set first, so that a controller-lost callback raised while the parts below are torn
            // down does not call SetUpService again.
            _disposing = true;
            _metricService?.Dispose();
            if (_controller != null)
            {
                _controller.Dispose();
                _controller = null;
            }
            _texterService = null;
            ControllerToEmulation = null;
            _controllerToButtonMappingCollection = null;
            if (_proDirectInput != null)
            {
                _proDirectInput.Dispose();
                _proDirectInput = null;
            }
            _controllerStateItems = null;
            if (_pollingService != null)
            {
                _pollingService.Dispose();
                _pollingService = null;
            }
            // Marking disposed last means a running acquisition loop stops at its next check and
            // returns without binding events.
            _disposed = true;
        }


        private void ActivityTimeoutReactivated()
        {

                // Resumes the session under the current mapping's game name; if the mapping is not
                // a Stik, the name passed is null.
                var game = _controllerToButtonMappingCollection as Stik;
                _metricService.StartGameSession(game?.GameName);

        }


        private void ActivityTimeoutTimedOut(DateTime lastControllerUsage)
        {
            _metricService.StopGameSession();
        }

        public void OnTexterModeButtonReleased(ControllerButtons button)
        {
            TexterModeButtonReleased?.Invoke(button);
        }

        public void OnTexterModeButtonPressed(ControllerButtons buttonPressed)
        {
            TexterModeButtonPressed?.Invoke(buttonPressed);
        }

        public void OnTexterTextThumbStickStateChange(int? zone, double? degree, Vector2 vector)
        {
            TexterTextThumbStickStateChange?.Invoke(zone, degree, vector);
        }

        public void OnTexterColorThumbStickStateChange(int? zone, double? degree, Vector2 vector)
        {
            TexterColorThumbStickStateChange?.Invoke(zone, degree, vector);
        }
        /// <summary>
        ///     Gets the infrastructure ready and begins polling the controller.
        /// </summary>
        /// <param name="controllerInfo"></param>
        /// <param name="controllerToButtonMappingCollection"></param>
        private void SetUpService(IEnumerable<IControllerInfo> controllerInfo,
            IControllerToButtonMappingCollection controllerToButtonMappingCollection, ThumbSticks? mouseThumbstick)
        {
            // A lost controller is released before the search for the next one.
            _controller?.Dispose();
            _controller = null;
            // A first call with null info throws ArgumentException; reconnects reuse the stored
            // `_controllerInfo`.
            if (controllerInfo != null)
                _controllerInfo = controllerInfo;
            else
                throw new ArgumentException("controllerInfo");

            _controllerToButtonMappingCollection = controllerToButtonMappingCollection;
            // Keeps building a fresh input object, state items and emulation mapping every second
            // until a controller is found or the service is disposed; the previous input object is
            // disposed first. If no controller is ever present, this loop runs for the life of the
            // service on the background task started by InitializeControllers.
            while (_controller == null && !_disposed)
            {
                _proDirectInput?.Dispose();
                _proDirectInput = new ProDirectInput();
                // State items take their mouse stick from the mapping, while the controller below
                // takes the constructor's `mouseThumbstick`.
                _controllerStateItems = new ControllerStateItems(controllerToButtonMappingCollection.MouseThumbStick);
                ControllerToEmulation = new ControllerToEmulation(_controllerToButtonMappingCollection);
                // A null result means no matching controller was found on this attempt. A new
                // ControllerToEmulation is also built per attempt, so handlers attached below are
                // never doubled on one instance.
                _controller = ProController.GetProController(_proDirectInput, controllerInfo,
                    _controllerStateItems, mouseThumbstick);
                // The sleep runs after a successful attempt too, so binding starts about one
                // second after the controller is found.
                System.Threading.Thread.Sleep(1000);
            }
            if (_disposed) return;
            // Events are bound and the acquired event raised before the polling service exists.
            _controller.BindEvents();
            ControllerAcquiredEvent(_controller.ControllerInfo);
            _pollingService = new PollingService(_controller, _logger);
            _controller.ButtonAdded += ControllerButtonPressed;
            _controller.ButtonRemoved += ControllerButtonReleased;
            _controller.OnLeftThumbStickStateChange += LeftThumbStickChanged;
            _controller.OnRightThumbStickStateChange += RightThumbStickChanged;
            ControllerToEmulation.KeyPressed += KeyDown;
            ControllerToEmulation.KeyReleased += KeyUp;
            ControllerToEmulation.ScrollWheelMove += MouseWheelMove;
            ControllerToEmulation.ModeChange += ModeChangeEvent;
            ControllerToEmulation.TexterModeChange += TexterModeChanged;
            _pollingService.OnControllerLost += ControllerLost;
            // Polling starts only after every controller, emulation and lost handler is attached.
            _pollingService.StartPolling(TimeSpan.FromMilliseconds(10));
        }

        private void TexterModeChanged(bool inTexterMode)
        {
            Console.WriteLine("Texter Mode Changed To " + inTexterMode);
            // The flag is stored before the controller and listeners are told, so input arriving
            // afterwards is already routed by the new mode.
            _texterMode = inTexterMode;
            _controller.ChangeTexterMode(inTexterMode);
            OnTexterModeChangeEvent(inTexterMode);
            if (_texterMode)
            {
                _metricService.StartTexterSession();
            }
            else
            {
                _metricService.StopTexterSession();
            }
           
        }

        private void ModeChangeEvent(int mode)
        {
            ModeChange?.Invoke(mode);
        }

        private void KeyDown(KeyItem code)
        {
            MarkActivity();
            _simulateKeyboardAndMouse.KeyboardKeyDown(code);
        }

        private void KeyUp(KeyItem code)
        {
            MarkActivity();
            _simulateKeyboardAndMouse.KeyboardKeyUp(code);
        }

        private void KeyPress(KeyItem code)
        {
            MarkActivity();
            // A press is sent as key down immediately followed by key up.
            _simulateKeyboardAndMouse.KeyboardKeyDown(code);
            _simulateKeyboardAndMouse.KeyboardKeyUp(code);
        }

        private void ControllerButtonPressed(ControllerButtons button)
        {
            MarkActivity();

            // In normal mode the button feeds the emulation mapping. In texter mode it goes to the
            // texter service and is re-raised to this service's listeners.
            if (!_texterMode)
            {
                ControllerToEmulation.AddKey(button);
            }
            else
            {
                _texterService.ControllerButtonPress(button);
                OnTexterModeButtonPressed(button);
            }
        }

        private void ControllerButtonReleased(ControllerButtons button)
        {
            MarkActivity();

            if (!_texterMode)
            {
                ControllerToEmulation.RemoveKey(button);
            }
            else
            {
                _texterService.ControllerButtonRelease(button);
                OnTexterModeButtonReleased(button);
            }
        }

        private void LeftThumbStickChanged(ThumbStickState state)
        {
            // Any component further than float.Epsilon from zero counts as movement. For example,
            // (0, 0.2) is moved, while a centred (0, 0) stick neither marks activity nor moves the
            // mouse.
            var thumbstickMoved = Math.Abs(state.Position.X - 0) > float.Epsilon ||
                                  Math.Abs(state.Position.Y - 0) > float.Epsilon;
            if (thumbstickMoved)
            {
                MarkActivity();
            }
            if (!_texterMode && thumbstickMoved)
            {
                // Mouse speed comes from the current mapping, so after ChangeStik the new stik's
                // speeds apply.
                _simulateKeyboardAndMouse.MouseMove(state.Position, _controllerToButtonMappingCollection.MouseSpeedX, _controllerToButtonMappingCollection.MouseSpeedY);
            }
            else if (_texterMode)
            {
                if (_texterService.CurrentTexterInfo.ColorThumbStick == ThumbSticks.Left)
                {
                    _texterService.ColorZoneChange(state.Zone);
                    OnTexterColorThumbStickStateChange(state.Zone, state.Degree, state.Position);
                }
                else
                {
                    _texterService.TextZoneChange(state.Zone);
                    OnTexterTextThumbStickStateChange(state.Zone, state.Degree, state.Position);
                }
            }
        }

        private void RightThumbStickChanged(ThumbStickState state)
        {
            // Same rule as the left stick; only the colour-stick comparison differs.
            var thumbstickMoved = Math.Abs(state.Position.X - 0) > float.Epsilon ||
                                  Math.Abs(state.Position.Y - 0) > float.Epsilon;
            if (thumbstickMoved)
            {
                MarkActivity();
            }
            if (!_texterMode && thumbstickMoved)
            {
                _simulateKeyboardAndMouse.MouseMove(state.Position, _controllerToButtonMappingCollection.MouseSpeedX, _controllerToButtonMappingCollection.MouseSpeedY);
            }
            else if (_texterMode)
            {
                if (_texterService.CurrentTexterInfo.ColorThumbStick == ThumbSticks.Right)
                {
                    _texterService.ColorZoneChange(state.Zone);
                    OnTexterColorThumbStickStateChange(state.Zone, state.Degree, state.Position);
                }
                else
                {
                    _texterService.TextZoneChange(state.Zone);
                    OnTexterTextThumbStickStateChange(state.Zone, state.Degree, state.Position);
                }
            }
        }

        private void MouseWheelMove(MouseWheel direction)
        {
            MarkActivity();
            _simulateKeyboardAndMouse.MouseWheelMove(direction);
        }

        private void ControllerLost()
        {
            if (!_disposing)
            {
                // Listeners hear about the loss before the search restarts. SetUpService runs
                // synchronously on the thread that raised the lost event and blocks there until a
                // controller is found or the service is disposed.
                OnControllerLostEventEvent();
                // The stored controller info, mapping and mouse stick are reused. SetUpService
                // disposes the old controller and replaces `_pollingService` with a new instance.
                SetUpService(_controllerInfo, _controllerToButtonMappingCollection, _mouseThumbstick);
            }
        }

        private void TexterKeyPress(KeyItem item)
        {
            // Texter-generated keys go through the same methods as mapped keys, so they also count
            // as activity.
            KeyPress(item);
        }

        private void TexterKeyDown(KeyItem item)
        {
            KeyDown(item);
        }

        private void TexterKeyUp(KeyItem item)
        {
            KeyUp(item);
        }

        private void ExitTexterMode()
        {
            // This goes through the emulation mapping rather than clearing `_texterMode` here,
            // because that flag is only changed in TexterModeChanged.
            ControllerToEmulation.SetTexterMode(false);
        }

        private void MarkActivity()
        {
            // Timestamps are in UTC, so the timeout's comparisons do not depend on the local time
            // zone.
            _activityTimeout.MarkActivity(DateTime.UtcNow);
        }
    }
}

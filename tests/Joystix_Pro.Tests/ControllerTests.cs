/*
 * Runs the controller pipeline end to end: a virtual pad is attached through the DirectInput layer
 * used by the test build, JoystixProService finds and polls it, and the keys and mouse moves it
 * produces are caught by RecordingInput instead of reaching the operating system. Tests change the
 * pad's state by setting fields and then wait with SpinWait, because polling and events run on
 * other threads. Pad attachment goes through static DirectInput calls, so these tests sit in a
 * collection that never runs in parallel and detach the pad in Dispose. Other tests drive
 * ControllerState, PollingService and Timeout directly.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Joystix_Pro.Containers;
using Joystix_Pro.Controller;
using Joystix_Pro.Enums;
using Joystix_Pro.GenericClasses;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Services;
using Joystix_Pro.Stix;
using Joystix_Pro.TexterClasses;
using Joystix_Pro_Communication.Services;
using SlimDX;
using SlimDX.DirectInput;
using Timeout = Joystix_Pro.GenericClasses.Timeout;
using Xunit;

namespace Joystix_Pro.Tests
{
    /// <summary>
    /// The operating system's side: records what would be sent to SendInput.
    /// </summary>
    public class RecordingInput : ISimulateKeyboardAndMouse
    {
        /// <summary>
        /// A concurrent queue, because the polling thread adds events while the test thread reads
        /// them with Contains.
        /// </summary>
        public readonly ConcurrentQueue<string> Events = new ConcurrentQueue<string>();

        public void KeyboardKeyDown(KeyItem code) { Events.Enqueue("down " + code.Key); }

        public void KeyboardKeyUp(KeyItem code) { Events.Enqueue("up " + code.Key); }

        public void MouseWheelMove(MouseWheel direction) { Events.Enqueue("wheel " + direction); }

        public void MouseMove(Vector2 normalizedVector, int xMultiplier, int yMultiplier)
        {
            // Only the sign of each axis is kept and the multipliers are ignored, so "move 1,0"
            // means rightward with no vertical movement.
            Events.Enqueue("move " + Math.Sign(normalizedVector.X) + "," + Math.Sign(normalizedVector.Y));
        }

        /// <summary>
        /// Returns false after the timeout instead of hanging; any event recorded earlier in the
        /// queue also counts as a match.
        /// </summary>
        public bool WaitFor(string expected, int milliseconds = 5000)
        {
            return SpinWait.SpinUntil(() => Events.Contains(expected), milliseconds);
        }
    }

    /// <summary>
    /// The collection's tests run with no other collection running in parallel, because the
    /// attached pad is global state.
    /// </summary>
    [CollectionDefinition("Pad", DisableParallelization = true)]
    public class PadCollection { }

    /// <summary>
    /// A pad attached to the SlimDX stand-in, driven through JoystixProService as the program joins it.
    /// </summary>
    [Collection("Pad")]
    public class ControllerTests : IDisposable
    {
        /// <summary>
        /// The same product id is on the attached device and in PadInfo, which is how the service
        /// matches the pad to its controller info.
        /// </summary>
        private static readonly Guid Product = Guid.NewGuid();
        private readonly AttachedDevice _pad = new AttachedDevice(Guid.NewGuid(), Product, "Test pad", DeviceType.Gamepad);
        private readonly RecordingInput _input = new RecordingInput();
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "JoystixCore" + Guid.NewGuid());
        private JoystixProService _service;

        public void Dispose()
        {
            // The service is disposed before the pad is detached, so polling has stopped by the
            // time the device goes away.
            _service?.Dispose();
            DirectInput.Detach(_pad);
        }

        /// <summary>
        /// Buttons 0 to 9 are A through right bumper, so SetButton(0) is A, 3 is Y and 7 is the
        /// right thumb button; X and Y are the left stick, RotationX and RotationY the right stick,
        /// and Z and RotationZ the triggers.
        /// </summary>
        private static ControllerInfo PadInfo() => new ControllerInfo
        {
            Name = "Test pad", ProductId = Product, AButton = 0, BButton = 1, XButton = 2, YButton = 3, SelectButton = 4,
            StartButton = 5, LeftThumbStickButton = 6, RightThumbStickButton = 7, LeftBumperButton = 8, RightBumperButton = 9,
            LeftTriggerButton = SlimDxDirectInputJoystickStateProperties.Z, RightTriggerButton = SlimDxDirectInputJoystickStateProperties.RotationZ,
            LeftThumbStickX = SlimDxDirectInputJoystickStateProperties.X, LeftThumbStickY = SlimDxDirectInputJoystickStateProperties.Y,
            RightThumbStickX = SlimDxDirectInputJoystickStateProperties.RotationX, RightThumbStickY = SlimDxDirectInputJoystickStateProperties.RotationY,
            LeftDeadZone = 0.25f, RightDeadZone = 0.25f
        };

        /// <summary>
        /// Internal so that EmulationTests can build the same one-key mappings.
        /// </summary>
        internal static ControllerToButtonMapping Key(ControllerButtons button, VirtualKeyCode key) =>
            new ControllerToButtonMapping { GamePadbutton = button, KeyItems = new List<KeyItem> { new KeyItem { Key = key } } };

        /// <summary>
        /// The text stick is always the right stick and the colour stick defaults to the left; the
        /// 60-minute idle timeout keeps Timeout from firing during a test.
        /// </summary>
        private JoystixProService Start(Stik stik, ThumbSticks colorStick = ThumbSticks.Left)
        {
            var metrics = new MetricService();
            metrics.Initialize(Path.Combine(_folder, "metrics.json"));
            var texter = new TexterService(new TexterInfo { ColorThumbStick = colorStick, TextThumbStick = ThumbSticks.Right });
            _service = new JoystixProService(_input, texter, new Timeout(TimeSpan.FromMinutes(60)),
                new FileLogger(Path.Combine(_folder, "log.txt")), new FullVersionWebService(), metrics, stik.MouseThumbStick);
            return _service;
        }

        /// <summary>
        /// A single mode 0 holds the given mappings, with the mouse on the left stick.
        /// </summary>
        private static Stik Stik(params ControllerToButtonMapping[] mappings) => new Stik
        {
            StikName = "Test", GameName = "Test Game", MouseThumbStick = ThumbSticks.Left, WindowsTexter = true,
            ButtonMappings = new Dictionary<int, List<ControllerToButtonMapping>> { { 0, mappings.ToList() } }
        };

        /// <summary>
        /// The handler is attached before InitializeControllers, so an acquisition that happens at
        /// once is not missed; the wait gives up after 10 seconds.
        /// </summary>
        private IControllerInfo Acquire(JoystixProService service, Stik stik)
        {
            IControllerInfo acquired = null;
            service.ControllerAcquired += info => acquired = info;
            service.InitializeControllers(new[] { PadInfo() }, stik);
            Assert.True(SpinWait.SpinUntil(() => acquired != null, 10000));
            return acquired;
        }

        [Fact]
        public void PadIsAcquiredAndReacquiredAfterLoss()
        {
            var stik = Stik();
            var service = Start(stik);
            var lost = 0;
            service.OnControllerLostEvent += () => lost++;
            // No pad is attached yet, so the service can only keep retrying.
            service.InitializeControllers(new[] { PadInfo() }, stik);
            Thread.Sleep(1500);
            Assert.Null(service.ControllerInfo);
            // Each retry disposes the input object of the one before.
            ComObject directInput = null;
            // First waits for an input object to exist, then for it to be replaced by a retry,
            // then checks that the old one was disposed.
            Assert.True(SpinWait.SpinUntil(() => (directInput = DirectInputOf(service)) != null, 10000));
            Assert.True(SpinWait.SpinUntil(() => DirectInputOf(service) != directInput, 10000));
            Assert.True(directInput.Disposed);

            DirectInput.Attach(_pad);
            Assert.True(SpinWait.SpinUntil(() => service.ControllerInfo != null, 10000));
            Assert.Equal(Product, service.ControllerInfo.ProductId);

            DirectInput.Detach(_pad);
            // Detaching the pad raises OnControllerLostEvent exactly once within 5 seconds.
            Assert.True(SpinWait.SpinUntil(() => lost == 1, 5000));
            var acquiredAgain = false;
            // This handler is attached only after the loss, so only the reacquisition sets the
            // flag.
            service.ControllerAcquired += info => acquiredAgain = true;
            DirectInput.Attach(_pad);
            Assert.True(SpinWait.SpinUntil(() => acquiredAgain, 10000));
        }

        /// <summary>
        /// Reads the private field by its name through reflection; renaming that field in
        /// JoystixProService breaks this helper.
        /// </summary>
        private static ComObject DirectInputOf(JoystixProService service) =>
            (ComObject)typeof(JoystixProService).GetField("_proDirectInput", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(service);

        [Fact]
        public void ButtonPressAndReleaseReachTheKeyboard()
        {
            DirectInput.Attach(_pad);
            var stik = Stik(Key(ControllerButtons.AButton, VirtualKeyCode.Space));
            Acquire(Start(stik), stik);

            // Button 0 is A in PadInfo, mapped to Space in this stik.
            _pad.State.SetButton(0, true);
            Assert.True(_input.WaitFor("down Space"));
            _pad.State.SetButton(0, false);
            Assert.True(_input.WaitFor("up Space"));
        }

        [Fact]
        public void MouseStickMovesTheMouseAndTheOtherStickPressesDirections()
        {
            DirectInput.Attach(_pad);
            var stik = Stik(Key(ControllerButtons.RightThumbStickUp, VirtualKeyCode.VkW));
            Acquire(Start(stik), stik);

            // X is the left stick's horizontal axis, and the left stick is the mouse stick, so the
            // move recorded is rightward only.
            _pad.State.X = 1000;
            Assert.True(_input.WaitFor("move 1,0"));

            // A negative RotationY counts as right stick up, which is mapped to W; the small
            // positive value that follows ends that direction and releases W.
            _pad.State.RotationY = -1000;
            Assert.True(_input.WaitFor("down VkW"));
            _pad.State.RotationY = 100;
            Assert.True(_input.WaitFor("up VkW"));
        }

        [Fact]
        public void TexterTypesTheKeyOfBothSticksZones()
        {
            DirectInput.Attach(_pad);
            // This mapping carries no key: the Y button (button 3) enters texter mode.
            var texterButton = new ControllerToButtonMapping { GamePadbutton = ControllerButtons.YButton, Texter = true };
            var stik = Stik(texterButton);
            var service = Start(stik);
            var inTexter = false;
            // Attached before Acquire so that no mode change raised after acquisition is missed.
            service.TexterModeChange += mode => inTexter = mode;
            Acquire(service, stik);

            _pad.State.SetButton(3, true);
            Assert.True(SpinWait.SpinUntil(() => inTexter, 5000));
            _pad.State.SetButton(3, false);
            Thread.Sleep(100);
            // Colour zone 0 (left stick right) with text zone 4 (right stick left) is E.
            _pad.State.X = 1000;
            _pad.State.RotationX = -1000;
            Assert.True(_input.WaitFor("down VkE"));
            // The texter types the letter as a full press, down then up.
            Assert.True(_input.WaitFor("up VkE"));

            // The right thumb button leaves texter mode.
            _pad.State.SetButton(7, true);
            Assert.True(SpinWait.SpinUntil(() => !inTexter, 5000));
        }

        [Fact]
        public void RightStickXFollowsItsOwnDirectionFlag()
        {
            DirectInput.Attach(_pad);
            var info = PadInfo();
            // With the flag set, a positive RotationX must be reported as a negative X for the
            // right stick.
            info.RightThumbStickXLeftPositive = true;
            var items = new ControllerStateItems(ThumbSticks.Right);
            var right = new List<ThumbStickState>();
            items.OnRightThumbStickStateChange += s => right.Add(s);
            var directInput = new ProDirectInput();
            // Qualified so it does not clash with the DirectInput library's own Joystick type.
            var joystick = new Controller.Joystick(directInput, _pad.InstanceGuid);
            joystick.Acquire();
            var state = ControllerState.ControllerStateFactory(joystick, info, new PropertyReflector(), items, ThumbSticks.Right, 0.25f, 0.25f);

            _pad.State.RotationX = 1000;
            // UpdateState runs twice, and the assertion reads only the last state reported.
            state.UpdateState(0.25f, 0.25f);
            state.UpdateState(0.25f, 0.25f);
            Assert.True(right.Last().Position.X < 0);
        }

        /// <summary>A pad that needs polling: its Poll answers plain success, 0.</summary>
        private class PolledJoystick : Controller.Joystick, IJoystick
        {
            public PolledJoystick(ProDirectInput directInput, Guid instance) : base(directInput, instance) { }

            /// <summary>
            /// Re-implementing IJoystick.Poll explicitly makes calls made through the interface
            /// reach this version, which reports success.
            /// </summary>
            Result IJoystick.Poll() => new Result(0);
        }

        [Fact]
        public void PadThatNeedsPollingIsRead()
        {
            DirectInput.Attach(_pad);
            var items = new ControllerStateItems(ThumbSticks.Left);
            var joystick = new PolledJoystick(new ProDirectInput(), _pad.InstanceGuid);
            joystick.Acquire();
            var state = ControllerState.ControllerStateFactory(joystick, PadInfo(), new PropertyReflector(), items, ThumbSticks.Left, 0.25f, 0.25f);

            _pad.State.SetButton(0, true);
            state.UpdateState(0.25f, 0.25f);
            // One update is enough for the pressed button 0 to show as A.
            Assert.True(items.AButton);
        }

        /// <summary>A controller whose Poll is busy for a while, as a slow device read is.</summary>
        private class BusyController : IProController
        {
            /// <summary>
            /// Volatile because the polling thread writes these fields and the test thread reads
            /// them, and the other way round for Unplugged.
            /// </summary>
            public volatile Thread PollingThread;
            public volatile bool Unplugged;

            public void Poll()
            {
                // Recorded on each poll so the test can join the polling thread.
                PollingThread = Thread.CurrentThread;
                // Once Unplugged is set, every later poll throws.
                if (Unplugged)
                    throw new InvalidOperationException("Unplugged");
                var busy = Stopwatch.StartNew();
                // Spins for 100 ms, so the thread is almost always inside Poll when StopPolling is
                // called.
                while (busy.ElapsedMilliseconds < 100) { }
            }

            public void BindEvents() { }
            public void ChangeTexterMode(bool inTexterMode) { }
            public float LeftDeadZone { get; set; }
            public float RightDeadZone { get; set; }
            public IControllerInfo ControllerInfo => null;
            public event ControllerStateItemsEventDelegates.OnButtonsChange ButtonAdded { add { } remove { } }
            public event ControllerStateItemsEventDelegates.OnButtonsChange ButtonRemoved { add { } remove { } }
            public event ControllerStateItemsEventDelegates.OnThumbStickStateChange OnLeftThumbStickStateChange { add { } remove { } }
            public event ControllerStateItemsEventDelegates.OnThumbStickStateChange OnRightThumbStickStateChange { add { } remove { } }
            public void Dispose() { }
        }

        [Fact]
        public void StopPollingEndsThePollingThreadInTheMiddleOfAPoll()
        {
            var controller = new BusyController();
            var polling = new PollingService(controller, new FileLogger(Path.Combine(_folder, "log.txt")));
            // A 1 ms interval keeps the thread polling almost continuously.
            polling.StartPolling(TimeSpan.FromMilliseconds(1));
            Assert.True(SpinWait.SpinUntil(() => controller.PollingThread != null, 10000));

            polling.StopPolling();
            // Join returns true only if the polling thread ended within 10 seconds.
            var ended = controller.PollingThread.Join(10000);
            // Ends a loop that kept polling.
            controller.Unplugged = true;
            Assert.True(ended);
        }

        [Fact]
        public void IdleTimeoutFiresAndActivityReactivates()
        {
            // The timeout fires after 200 ms with no activity.
            var timeout = new Timeout(TimeSpan.FromMilliseconds(200));
            var timedOut = false;
            var reactivated = false;
            timeout.TimedOut += last => timedOut = true;
            timeout.Reactivated += () => reactivated = true;

            Assert.True(SpinWait.SpinUntil(() => timedOut, 5000));
            // Reactivated must be raised during MarkActivity itself, because the assertion that
            // follows does not wait.
            timeout.MarkActivity(DateTime.UtcNow);
            Assert.True(reactivated);
        }
    }
}

/*
 * Feeds button presses straight into ControllerToEmulation and TexterService and checks the exact
 * order of the key, mode and wheel events they raise, with no pad and no operating-system input
 * involved. One test also checks KeyItem's value equality.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Joystix_Pro.Containers;
using Joystix_Pro.Enums;
using Joystix_Pro.Services;
using Joystix_Pro.Stix;
using Joystix_Pro.TexterClasses;
using Xunit;

namespace Joystix_Pro.Tests
{
    /// <summary>
    /// ControllerToEmulation's rules: modes, long presses, toggles and wheel scrolling.
    /// </summary>
    public class EmulationTests
    {
        /// <summary>
        /// Every event is appended here; the list is cleared between the phases of a single test.
        /// </summary>
        private readonly List<string> _events = new List<string>();

        private ControllerToEmulation Emulation(Dictionary<int, List<ControllerToButtonMapping>> mappings, int timeToLong = 250)
        {
            // 250 ms is the default long-press threshold; the long-press test passes 300.
            var emulation = new ControllerToEmulation(new Stik { ButtonMappings = mappings, TimeToLong = timeToLong });
            emulation.KeyPressed += k => _events.Add("down " + k.Key);
            emulation.KeyReleased += k => _events.Add("up " + k.Key);
            emulation.ModeChange += m => _events.Add("mode " + m);
            // Only the wheel handler locks, because toggled scrolling raises its events on another
            // thread while the test reads the list.
            emulation.ScrollWheelMove += d => { lock (_events) _events.Add("wheel " + d); };
            return emulation;
        }

        [Fact]
        public void HeldModeKeySwitchesMappingsUntilReleased()
        {
            // In mode 0 A types VkA and the left shoulder switches to mode 1; in mode 1 A types
            // VkB.
            var emulation = Emulation(new Dictionary<int, List<ControllerToButtonMapping>>
            {
                { 0, new List<ControllerToButtonMapping> { ControllerTests.Key(ControllerButtons.AButton, VirtualKeyCode.VkA),
                    new ControllerToButtonMapping { GamePadbutton = ControllerButtons.LeftShoulderButton, ModeChange = 1 } } },
                { 1, new List<ControllerToButtonMapping> { ControllerTests.Key(ControllerButtons.AButton, VirtualKeyCode.VkB) } }
            });

            // Trace: the held shoulder gives "mode 1", A then presses and releases VkB, releasing
            // the shoulder gives "mode 0", and the next A press gives VkA.
            emulation.AddKey(ControllerButtons.LeftShoulderButton);
            emulation.AddKey(ControllerButtons.AButton);
            emulation.RemoveKey(ControllerButtons.AButton);
            emulation.RemoveKey(ControllerButtons.LeftShoulderButton);
            emulation.AddKey(ControllerButtons.AButton);

            // The shoulder press and release raise no key events of their own.
            Assert.Equal(new[] { "mode 1", "down VkB", "up VkB", "mode 0", "down VkA" }, _events);
        }

        [Fact]
        public void ShortAndLongPressesSendTheirOwnKeys()
        {
            var mapping = ControllerTests.Key(ControllerButtons.XButton, VirtualKeyCode.VkA);
            mapping.LongKeyItems = new List<KeyItem> { new KeyItem { Key = VirtualKeyCode.VkL } };
            var emulation = Emulation(new Dictionary<int, List<ControllerToButtonMapping>> { { 0, new List<ControllerToButtonMapping> { mapping } } }, 300);

            // Releasing before 300 ms gives the short key VkA, down and then up.
            emulation.AddKey(ControllerButtons.XButton);
            emulation.RemoveKey(ControllerButtons.XButton);
            Assert.Equal(new[] { "down VkA", "up VkA" }, _events);

            _events.Clear();
            emulation.AddKey(ControllerButtons.XButton);
            // Holding past the threshold presses the long key VkL without a release; the release
            // below then lifts it, and the short key is never sent.
            Assert.True(SpinWait.SpinUntil(() => _events.Contains("down VkL"), 2000));
            emulation.RemoveKey(ControllerButtons.XButton);
            Assert.Equal(new[] { "down VkL", "up VkL" }, _events);
        }

        [Fact]
        public void ToggleHoldsTheKeyUntilTheNextPress()
        {
            var mapping = ControllerTests.Key(ControllerButtons.BButton, VirtualKeyCode.Shift);
            // With Toggle, the first press and release leave Shift down, and only the next press
            // releases it.
            mapping.Toggle = true;
            var emulation = Emulation(new Dictionary<int, List<ControllerToButtonMapping>> { { 0, new List<ControllerToButtonMapping> { mapping } } });

            emulation.AddKey(ControllerButtons.BButton);
            emulation.RemoveKey(ControllerButtons.BButton);
            Assert.Equal(new[] { "down Shift" }, _events);
            emulation.AddKey(ControllerButtons.BButton);
            emulation.RemoveKey(ControllerButtons.BButton);
            Assert.Equal(new[] { "down Shift", "up Shift" }, _events);
        }

        [Fact]
        public void ToggledWheelScrollsUntilReleased()
        {
            var wheel = new ControllerToButtonMapping { GamePadbutton = ControllerButtons.DPadDown, MouseWheelMove = MouseWheel.Down, Toggle = true };
            var emulation = Emulation(new Dictionary<int, List<ControllerToButtonMapping>> { { 0, new List<ControllerToButtonMapping> { wheel } } });

            emulation.AddKey(ControllerButtons.DPadDown);
            // At least three wheel events show that the toggled wheel keeps scrolling while the
            // button is held.
            Assert.True(SpinWait.SpinUntil(() => { lock (_events) return _events.Count >= 3; }, 2000));
            emulation.RemoveKey(ControllerButtons.DPadDown);
            // A scroll already past its cancellation check may still land once.
            Thread.Sleep(200);
            // The count is taken after the settling pause and compared 100 ms later, to prove that
            // scrolling has stopped.
            int count;
            lock (_events) count = _events.Count;
            Thread.Sleep(100);
            lock (_events)
            {
                Assert.Equal(count, _events.Count);
                // Every event must be a downward scroll; no key or mode event is raised.
                Assert.All(_events, e => Assert.Equal("wheel Down", e));
            }
        }

        [Fact]
        public void TwoWheelTogglesHeldTogetherAreBothReleased()
        {
            var down = new ControllerToButtonMapping { GamePadbutton = ControllerButtons.DPadDown, MouseWheelMove = MouseWheel.Down, Toggle = true };
            var up = new ControllerToButtonMapping { GamePadbutton = ControllerButtons.DPadUp, MouseWheelMove = MouseWheel.Up, Toggle = true };
            var emulation = Emulation(new Dictionary<int, List<ControllerToButtonMapping>> { { 0, new List<ControllerToButtonMapping> { down, up } } });

            // There is no assertion: the test passes when pressing and releasing two overlapping
            // wheel toggles returns without throwing or hanging.
            emulation.AddKey(ControllerButtons.DPadDown);
            emulation.AddKey(ControllerButtons.DPadUp);
            emulation.RemoveKey(ControllerButtons.DPadDown);
            emulation.RemoveKey(ControllerButtons.DPadUp);
        }

        [Fact]
        public void KeyItemsWithEqualModifiersAreEqual()
        {
            // Separate but equal modifier lists, so equality must compare their contents rather
            // than the references.
            var first = new KeyItem { Key = VirtualKeyCode.VkA, Modifiers = new List<VirtualKeyCode> { VirtualKeyCode.Shift } };
            var second = new KeyItem { Key = VirtualKeyCode.VkA, Modifiers = new List<VirtualKeyCode> { VirtualKeyCode.Shift } };

            Assert.True(first.Equals(second));
            // The HashSet lookup also requires GetHashCode to agree with Equals.
            Assert.Contains(second, new HashSet<KeyItem> { first });
        }

        [Fact]
        public void TexterZonesTypeKeysAndShoulderHoldsShift()
        {
            var texter = new TexterService(new TexterInfo());
            texter.KeyPress += k => _events.Add("press " + k.Key);
            texter.KeyDown += k => _events.Add("down " + k.Key);
            texter.KeyUp += k => _events.Add("up " + k.Key);

            // With colour zone 0, a null text zone types nothing, text zone 0 types Y only once
            // even when reported twice, and text zone 4 types E.
            texter.ColorZoneChange(0);
            texter.TextZoneChange(null);
            texter.TextZoneChange(0);
            texter.TextZoneChange(0);
            texter.TextZoneChange(4);
            // The shoulder button raises KeyDown and KeyUp for Shift, so it holds the key instead
            // of typing it with KeyPress.
            texter.ControllerButtonPress(ControllerButtons.LeftShoulderButton);
            texter.ControllerButtonRelease(ControllerButtons.LeftShoulderButton);

            Assert.Equal(new[] { "press VkY", "press VkE", "down Shift", "up Shift" }, _events);
            // Colour zone 8 is refused with an ArgumentException.
            Assert.Throws<System.ArgumentException>(() => texter.ColorZoneChange(8));

            // With no handler the shoulder button does nothing.
            var unheard = new TexterService(new TexterInfo());
            unheard.ControllerButtonPress(ControllerButtons.LeftShoulderButton);
            unheard.ControllerButtonRelease(ControllerButtons.LeftShoulderButton);
        }
    }
}

/*
 * Exercises the Stix Studio services that run without WPF. Stiks are written as JSON through one
 * serializer using small builders: Map makes one button mapping, and Game makes a stik with those
 * mappings under mode 0. One test lists .stik files through StikService and checks the action list
 * it writes back. The others load .dlc files through the static StixHelper and read blade bindings
 * per key and per button. Globals.StikPath and StixHelper.LoadStix are set or called inside each
 * test, since both act on static state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Joystix_Pro.Containers;
using Joystix_Pro.Enums;
using Joystix_Pro.Services;
using Joystix_Pro.Stix;
using RaldeVex.Model;
using Stix_Studio.Services;
using Xunit;

namespace Joystix_Pro.Tests
{
    /// <summary>
    /// What of Stix Studio loads without WPF: the stik listing that builds missing action lists,
    /// and StixHelper's bindings from .dlc files. Its views and view models need WPF.
    /// </summary>
    public class StixStudioTests : TempFolderTests
    {
        private readonly ProJsonSerializer _serializer = new ProJsonSerializer();

        /// <summary>
        /// Builds one mapping; params turns any number of KeyItems into its key list.
        /// </summary>
        private static ControllerToButtonMapping Map(ControllerButtons button, string action, bool toggle, params KeyItem[] keys) =>
            new ControllerToButtonMapping { GamePadbutton = button, ActionName = action, Toggle = toggle, KeyItems = keys.ToList() };

        /// <summary>
        /// Every mapping passed in goes under mode 0. Other modes are added by the caller
        /// afterwards, as the per-mode test does.
        /// </summary>
        private static Stik Game(string name, params ControllerToButtonMapping[] mode0) => new Stik
        {
            StikName = name,
            GameName = name,
            ButtonMappings = new Dictionary<int, List<ControllerToButtonMapping>> { { 0, mode0.ToList() } }
        };

        private void Write(string file, Stik stik) => File.WriteAllText(Path.Combine(_folder, file), _serializer.Serialize(stik));

        [Fact]
        public void ListingNamesEachStikAndWritesBackTheActionListItLacked()
        {
            // Two mappings share the action Jump with Toggle true but have different keys. A third
            // has no action, only a Texter key. The listing must merge the first two into one
            // entry.
            Write("Racer.stik", Game("Racer",
                Map(ControllerButtons.AButton, "Jump", true, new KeyItem { Key = VirtualKeyCode.Space }),
                Map(ControllerButtons.XButton, "Jump", true, new KeyItem { Key = VirtualKeyCode.VkA }),
                Map(ControllerButtons.BButton, null, false, new KeyItem { Texter = true })));
            // The listing reads from this static path, so it is set after the file is written and
            // before the service is built.
            Globals.StikPath = _folder;

            var listed = new StikService().GetStixAndPaths();

            Assert.Equal(Path.Combine(_folder, "Racer.stik"), listed["Racer"]);
            // On Windows the file is rewritten in place. Mono's listing joins paths with '/', which
            // the core's '\' split leaves in the name, so here the stik is saved beside it (with
            // or without MONO_IOMAP).
            var saved = Directory.GetFiles(_folder, "*.stik").Select(f => _serializer.Deserialize<Stik>(File.ReadAllText(f)))
                .Single(s => s.ActionList != null);
            // Keys are the action and the toggle joined by a comma. The two Jump mappings give one
            // "Jump,True", and the unnamed Texter mapping becomes "Texter,False".
            Assert.Equal(new[] { "Jump,True", "Texter,False" }, saved.ActionList.Keys.OrderBy(k => k));
            // Of the two Jump keys, the first, Space, is the one kept.
            Assert.Equal(VirtualKeyCode.Space, saved.ActionList["Jump,True"].Key);
            Assert.Equal("Racer", saved.StikName);
        }

        [Fact]
        public void BladeBindingsComeFromTheActionListOrElseFromTheMappings()
        {
            var fromList = Game("Listed");
            // Entries cover a key with two modifiers, a name with no toggle part, a second name on
            // the same Space key, and a bare ",". The asserts expect "Walk" to read as Toggle
            // false and to win Space over "Run,False". They also expect the bare "," to appear as
            // "None" with an empty action.
            fromList.ActionList = new Dictionary<string, KeyItem>
            {
                { "Fire,True", new KeyItem { Key = VirtualKeyCode.VkA, Modifiers = new List<VirtualKeyCode> { VirtualKeyCode.Control, VirtualKeyCode.Shift } } },
                { "Walk", new KeyItem { Key = VirtualKeyCode.Space } },
                { "Run,False", new KeyItem { Key = VirtualKeyCode.Space } },
                { ",", new KeyItem() }
            };
            Write("listed.dlc", fromList);
            // This stik has no action list, so its bindings come from the mappings. Both mappings
            // use F1, and only the first, Fire, is expected.
            Write("mapped.dlc", Game("Mapped",
                Map(ControllerButtons.AButton, "Fire", true, new KeyItem { Key = VirtualKeyCode.F1 }),
                Map(ControllerButtons.BButton, "Aim", false, new KeyItem { Key = VirtualKeyCode.F1 })));
            // A file that isn't JSON must not stop the load. The blade list then names only the
            // two readable stiks.
            File.WriteAllText(Path.Combine(_folder, "broken.dlc"), "{ not json");

            StixHelper.LoadStix(_folder);

            Assert.Equal(new[] { "Listed", "Mapped" }, StixHelper.GetBladeList());
            var listed = StixHelper.GetBladeGameBindings("Listed");
            // The keys come back sorted rather than in insertion order, which would put Space
            // before None. Modifiers are written before the key, as in "CTRL + Shift + A".
            Assert.Equal(new[] { "CTRL + Shift + A", "None", "Space" }, listed.Keys);
            Assert.Equal(new ActionAndToggle { Action = "", Toggle = false }, listed["None"]);
            Assert.Equal(new ActionAndToggle { Action = "Fire", Toggle = true }, listed["CTRL + Shift + A"]);
            Assert.Equal(new ActionAndToggle { Action = "Walk", Toggle = false }, listed["Space"]);
            var mapped = StixHelper.GetBladeGameBindings("Mapped");
            Assert.Equal(new[] { "F1" }, mapped.Keys);
            Assert.Equal(new ActionAndToggle { Action = "Fire", Toggle = true }, mapped["F1"]);
            // A null key item gives an empty description rather than an exception.
            Assert.Equal("", StixHelper.GetDescriptionWithModifiers(null));
        }

        [Fact]
        public void ButtonBindingsGiveEachButtonItsActionPerModeAndBlanksElsewhere()
        {
            // Mode 0 binds A to Fire; the next line adds mode 1, binding B to Aim.
            var stik = Game("Modes", Map(ControllerButtons.AButton, "Fire", false, new KeyItem { Key = VirtualKeyCode.F1 }));
            stik.ButtonMappings[1] = new List<ControllerToButtonMapping> { Map(ControllerButtons.BButton, "Aim", false, new KeyItem { Key = VirtualKeyCode.Space }) };
            Write("modes.dlc", stik);
            StixHelper.LoadStix(_folder);

            var buttons = StixHelper.GetBladeButtonBindings("Modes");

            // Each button gets one slot per mode, three here, with "" where the button has no
            // mapping in that mode. The third slot stays empty because no mode 2 was written.
            Assert.Equal(new[] { "Fire", "", "" }, buttons[ControllerButtons.AButton.ToString()]);
            Assert.Equal(new[] { "", "Aim", "" }, buttons[ControllerButtons.BButton.ToString()]);
        }
    }
}

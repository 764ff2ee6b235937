/*
 * Tests stik files in a temporary folder. It covers saving and listing a stik, LoadStix laying
 * user stiks and saved game paths over the master list, converting the old XML .joystik format,
 * and the file logger. A second class checks the master list update against the shared
 * communication server fixture. Provider builds a StixProvider with every path inside the test
 * folder. Tests build several providers in a row to stand for later runs that must read back what
 * earlier ones wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Joystix_Pro.Containers;
using Joystix_Pro.Enums;
using Joystix_Pro.Services;
using Joystix_Pro.Stix;
using Joystix_Pro_Communication.Services;
using Xunit;

namespace Joystix_Pro.Tests
{
    /// <summary>
    /// Stik files, the old format's conversion, the stik provider and file logging, in a folder of
    /// their own.
    /// </summary>
    public class StixTests : TempFolderTests
    {
        private readonly ProJsonSerializer _serializer = new ProJsonSerializer();

        /// <summary>
        /// The game paths file sits in a User subfolder that nothing here creates, so saving a game
        /// path must create the folder itself.
        /// </summary>
        private StixProvider Provider() => new StixProvider(_serializer, new DirectorySerializerService(_serializer))
        {
            MasterStixFilePath = Path.Combine(_folder, "master.stix"),
            StikOverridePath = Path.Combine(_folder, "Stiks"),
            GamePathsFilePath = Path.Combine(_folder, "User", "GamePaths.json")
        };

        [Fact]
        public void SavedStikIsListedAndLoadedUnderItsSanitisedName()
        {
            var provider = Provider();
            // The apostrophe becomes a backtick in the stik's listed name, as the EndsWith check
            // shows, while the GameName stored inside keeps it.
            var stik = new Stik { StikName = "Tom's Game", GameName = "Tom's Game", ButtonMappings = new Dictionary<int, List<ControllerToButtonMapping>>() };
            Assert.True(provider.SaveStik(stik));

            var helper = new StikHelper(provider.StikOverridePath, _serializer);
            var name = helper.GetStix().Single();
            Assert.EndsWith("Tom`s Game", name);
            Assert.Equal("Tom's Game", helper.GetStik(name).GameName);
            // Building a helper over a folder that doesn't exist throws ArgumentException.
            Assert.Throws<ArgumentException>(() => new StikHelper(Path.Combine(_folder, "missing"), _serializer));
        }

        [Fact]
        public void LoadStixLaysUserStixAndGamePathsOverTheMaster()
        {
            File.WriteAllText(Path.Combine(_folder, "master.stix"), _serializer.Serialize(new List<Stik>
            {
                new Stik { StikName = "Racer", GameName = "Master Racer" },
                new Stik { StikName = "Shooter", GameName = "Shooter" }
            }));
            var provider = Provider();
            // This user stik shares the StikName Racer with a master entry and is expected to
            // replace it after loading.
            provider.SaveStik(new Stik { StikName = "Racer", GameName = "My Racer" });
            provider.LoadStix();
            // ChangeGamePath needs a stik from the loaded list, so LoadStix comes first.
            provider.ChangeGamePath(provider.Stix.Single(s => s.StikName == "Shooter"), @"C:\Games\shooter.exe");

            var again = Provider();
            again.LoadStix();
            // The expected order puts the untouched master Shooter before the user's Racer.
            Assert.Equal(new[] { "Shooter", "My Racer" }, again.Stix.Select(s => s.GameName));
            Assert.Equal(@"C:\Games\shooter.exe", again.Stix.Single(s => s.StikName == "Shooter").GamePath);

            // Setting null clears the saved path, so a third provider reads no game path.
            again.ChangeGamePath(again.Stix.Single(s => s.StikName == "Shooter"), null);
            var cleared = Provider();
            cleared.LoadStix();
            Assert.Null(cleared.Stix.Single(s => s.StikName == "Shooter").GamePath);
        }

        [Fact]
        public void OldJoystikIsConvertedWithModifiersModesAndMouseStick()
        {
            var oldFile = Path.Combine(_folder, "old.joystik");
            // The old XML names key codes in KeyMaps and gives each button primary, secondary and
            // tertiary actions. The asserts expect primary to land in mode 0 and secondary in mode
            // 1, so B's SPACEBAR appears only in mode 1.
            File.WriteAllText(oldFile,
                "<Configuration><Game name=\"Old Game\"><Profiles><Profile>" +
                "<KeyMaps><KeyMap code=\"SHIFT_LEFT+A\" name=\"Run\"/><KeyMap code=\"SPACEBAR\" name=\"Jump\"/><KeyMap code=\"ABSOLUTE\" name=\"Mouse\"/></KeyMaps>" +
                "<Actions><Buttons>" +
                "<Action id=\"A\" primary=\"SPACEBAR\" secondary=\"NO_ACTION\" tertiary=\"NO_ACTION\"/>" +
                "<Action id=\"B\" primary=\"NO_ACTION\" secondary=\"SPACEBAR\" tertiary=\"NO_ACTION\"/>" +
                "<Action id=\"X\" primary=\"SHIFT_LEFT+A\" secondary=\"NO_ACTION\" tertiary=\"NO_ACTION\"/>" +
                "<Action id=\"LS\" primary=\"MODE_ONE\" secondary=\"NO_ACTION\" tertiary=\"NO_ACTION\"/>" +
                "<Action id=\"L3\" primary=\"ABSOLUTE\" secondary=\"NO_ACTION\" tertiary=\"NO_ACTION\"/>" +
                "</Buttons></Actions></Profile></Profiles></Game></Configuration>");
            var provider = Provider();
            // The converter writes into the provider's override folder, so the following LoadStix
            // picks the converted stik up.
            new ConvertOldStixUtility().ConvertToJsonStik(oldFile, provider.StikOverridePath);
            provider.LoadStix();

            var stik = provider.Stix.Single();
            var mappings = stik.ButtonMappings[0];
            Assert.Equal(VirtualKeyCode.Space, mappings.Single(m => m.GamePadbutton == ControllerButtons.AButton).KeyItems.Single().Key);
            var run = mappings.Single(m => m.GamePadbutton == ControllerButtons.XButton).KeyItems.Single();
            // SHIFT_LEFT+A splits into the key A with Shift as its one modifier.
            Assert.Equal((VirtualKeyCode.VkA, VirtualKeyCode.Shift), (run.Key, run.Modifiers.Single()));
            // MODE_ONE on LS becomes a change to mode 1 on the left shoulder button.
            Assert.Equal(1, mappings.Single(m => m.GamePadbutton == ControllerButtons.LeftShoulderButton).ModeChange);
            // ABSOLUTE on L3 makes the left stick the mouse stick.
            Assert.Equal(ThumbSticks.Left, stik.MouseThumbStick);
            Assert.Equal(VirtualKeyCode.Space, stik.ButtonMappings[1].Single(m => m.GamePadbutton == ControllerButtons.BButton).KeyItems.Single().Key);
        }

        [Fact]
        public void FileLoggerAppendsEachMessage()
        {
            var path = Path.Combine(_folder, "Logs", "log.txt");
            var logger = new FileLogger(path);
            // A bare name, with no folder part, is a log file in the working directory.
            new FileLogger("log" + Guid.NewGuid() + ".txt");
            logger.Log("first");
            logger.Log("second");
            // Writes may land later than the Log calls return, so the test polls for up to ten
            // seconds until both messages are in the file.
            Assert.True(SpinWait.SpinUntil(() => ReadBesideTheLogger(path) is var text && text.Contains("first") && text.Contains("second"), 10000));
        }

        /// <summary>
        /// Reads without denying the logger its write: a reader that shares only reading makes the
        /// logger's append fail, and the logger drops that message unseen.
        /// </summary>
        private static string ReadBesideTheLogger(string path)
        {
            try
            {
                using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (IOException)
            {
                // Not there yet, or held alone while the logger creates it.
                return "";
            }
        }
    }

    /// <summary>
    /// Shares the JoystixServer collection fixture; the served master.stix is written into its
    /// DataFolder.
    /// </summary>
    [Collection("JoystixServer")]
    public class StixUpdaterTests : TempFolderTests
    {
        private readonly CommunicationServerFixture _fixture;

        public StixUpdaterTests(CommunicationServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task NewerMasterStixIsFetchedAndAnUnchangedOneIsNot()
        {
            var serializer = new ProJsonSerializer();
            File.WriteAllText(Path.Combine(_fixture.DataFolder, "master.stix"), serializer.Serialize(new List<Stik> { new Stik { StikName = "Served" } }));
            var provider = new StixProvider(serializer, new DirectorySerializerService(serializer))
            {
                MasterStixFilePath = Path.Combine(_folder, "master.stix"),
                StikOverridePath = Path.Combine(_folder, "Stiks"),
                GamePathsFilePath = Path.Combine(_folder, "GamePaths.json")
            };
            var web = new FullVersionWebService();
            var updater = new StixResourceUpdater(web, provider);

            // The first Update downloads the served list to the master path. The next assertion
            // expects the provider to hold it without an explicit LoadStix.
            await updater.Update(provider.MasterStixFilePath, web);
            Assert.Equal("Served", provider.Stix.Single().StikName);

            // The local file is overwritten with "[]" and updated again. The file staying "[]"
            // shows the served list was not fetched a second time.
            File.WriteAllText(provider.MasterStixFilePath, "[]");
            await updater.Update(provider.MasterStixFilePath, web);
            Assert.Equal("[]", File.ReadAllText(provider.MasterStixFilePath));
        }
    }
}

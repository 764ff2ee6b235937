/*
 * Checks two steps of the controller app's start without a UI. The first checks that a stik saved
 * and loaded through the utilities container is what a later resolve from the same container sees.
 * The second checks that controller mappings saved under the advanced view's file name come back
 * through the directory serializer. Each test works in the folder TempFolderTests gives it, so
 * every path is pointed there before anything is saved or loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using EvvaTo.Bootstrap;
using EvvaTo.Helpers;
using Joystix_Pro.Controller;
using Joystix_Pro.Enums;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Services;
using Joystix_Pro.Stix;
using Joystix_Pro_Communication;
using Joystix_Pro_Communication.Interface;
using Joystix_Pro_Communication.Services;
using SlimDX;
using Xunit;

namespace Joystix_Pro.Tests
{
    /// <summary>
    /// The controller app's start as its splash joins it: the containers and the controller files,
    /// without WPF.
    /// </summary>
    public class EvvaToTests : TempFolderTests
    {
        [Fact]
        public void StixLoadedAtTheSplashAreWhatLaterResolvesSee()
        {
            // Both resolves come from this one container. The final assertion therefore expects
            // the second resolve to return a provider that already holds the loaded stik.
            using (var container = new Bootstrapper().InitializeUtilitiesContainer())
            {
                var provider = container.Resolve<IStixProvider>();
                // These paths are set before SaveStik and LoadStix, so the saved stik, the master
                // list and the game paths all live in the test folder.
                provider.StikOverridePath = Path.Combine(_folder, Constants.STIX_FOLDER);
                provider.MasterStixFilePath = Path.Combine(_folder, Constants.MASTER_STIX_FILE);
                provider.GamePathsFilePath = Path.Combine(_folder, Constants.GAME_PATHS_FILENAME);
                provider.SaveStik(new Stik { StikName = "Racer", GameName = "Racer", ButtonMappings = new Dictionary<int, List<ControllerToButtonMapping>>() });
                provider.LoadStix();

                Assert.Equal("Racer", container.Resolve<IStixProvider>().Stix.Single().StikName);
            }
        }

        [Fact]
        public void SplashLoadsTheControllerMappingsTheAdvancedViewSaved()
        {
            var serializer = new DirectorySerializerService(new ProJsonSerializer());
            var saved = new ControllerInfo { Name = "Saved", ProductId = Guid.NewGuid(), LeftDeadZone = 0.4f };
            // A second JSON file whose name lacks the controller suffix is written as well. The
            // Single call below fails if the listing picks it up.
            File.WriteAllText(Path.Combine(_folder, Guid.NewGuid() + ".json"), "{\"Name\":\"Marker\"}");
            // Named as the advanced view saves it.
            serializer.ConvertAndSave(saved, Path.Combine(_folder, saved.ProductId.ToString()) + @"_ControllerMapping.json");

            var controllers = serializer.GetAllFiles<ControllerInfo>(_folder, Constants.CONTROLLER_FILE_SUFFIX);

            // A dead zone of 0.4 surviving the round trip shows the file was read back as a
            // ControllerInfo, not merely found.
            Assert.Equal(0.4f, controllers.Single().LeftDeadZone);
        }
    }
}

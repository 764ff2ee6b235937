using System;
using System.IO;
using Joystix_Pro.Enums;
using RaldeVex.Model;
using RaldeVex.Properties;
using SlimDX;
using Xunit;

namespace Joystix_Pro.Tests
{
    /// <summary>
    /// What of RaldeVex loads without WPF: the user's properties and the DirectX texter's settings.
    /// </summary>
    public class RaldeVexTests : TempFolderTests
    {
        public RaldeVexTests()
        {
            Globals.UserDataPath = _folder;
        }

        [Fact]
        public void UserPropertiesLastIntoTheNextRun()
        {
            var properties = new LocalProperties();
            properties.LastStikName = "Racer";
            properties.TexterColorStick = ThumbSticks.Right;
            properties.TexterPosition = new Vector2(40, 25);

            var nextRun = new LocalProperties();

            Assert.Equal("Racer", nextRun.LastStikName);
            Assert.Equal(ThumbSticks.Right, nextRun.TexterColorStick);
            Assert.Equal(new Vector2(40, 25), nextRun.TexterPosition);
        }

        [Fact]
        public void TexterPositionSavedInSettingsComesBackOnReload()
        {
            var before = Settings.Default.TexterPosition;
            try
            {
                Settings.Default.TexterPosition = new Vector2(-80, -50);
                Settings.Default.Save();
                Settings.Default.Reload();

                Assert.Equal(new Vector2(-80, -50), Settings.Default.TexterPosition);
            }
            finally
            {
                Settings.Default.TexterPosition = before;
                Settings.Default.Save();
            }
        }
    }
}

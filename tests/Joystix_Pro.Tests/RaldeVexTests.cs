/*
 * Checks that LocalProperties keeps its values from one instance to a fresh one. The constructor
 * points Globals.UserDataPath at this test's folder, so whatever the properties store stays inside
 * it.
 */
using System;
using System.IO;
using Joystix_Pro.Enums;
using RaldeVex.Model;
using SlimDX;
using Xunit;

namespace Joystix_Pro.Tests
{
    /// <summary>
    /// What of RaldeVex loads without WPF: the user's properties.
    /// </summary>
    public class RaldeVexTests : TempFolderTests
    {
        public RaldeVexTests()
        {
            // This is set before any LocalProperties is created, so both instances use the test
            // folder.
            Globals.UserDataPath = _folder;
        }

        [Fact]
        public void UserPropertiesLastIntoTheNextRun()
        {
            var properties = new LocalProperties();
            properties.LastStikName = "Racer";
            properties.TexterColorStick = ThumbSticks.Right;
            properties.TexterPosition = new Vector2(40, 25);

            // The new instance stands for the next run. No save call is made, so each setter above
            // is expected to persist on its own.
            var nextRun = new LocalProperties();

            Assert.Equal("Racer", nextRun.LastStikName);
            Assert.Equal(ThumbSticks.Right, nextRun.TexterColorStick);
            Assert.Equal(new Vector2(40, 25), nextRun.TexterPosition);
        }
    }
}

using System.IO;
using Joystix_Pro.Enums;
using Newtonsoft.Json;
using SlimDX;

namespace RaldeVex.Model
{
    /// <summary>
    /// The user's own choices, kept as JSON in UserProperties.json under Globals.UserDataPath; each
    /// change is saved at once, so they last between runs.
    /// </summary>
    [JsonObject(MemberSerialization.Fields)]
    public class LocalProperties
    {
        private string _LastStikName;
        private ThumbSticks _TexterColorStick = ThumbSticks.Left;
        private ThumbSticks _TexterTextStick = ThumbSticks.Right;
        private int _TexterHeight = 300;
        private int _TexterWidth = 300;
        private Vector2 _TexterPosition;

        public LocalProperties()
        {
            if (File.Exists(FilePath))
                JsonConvert.PopulateObject(File.ReadAllText(FilePath), this);
        }

        private static string FilePath => Path.Combine(Globals.UserDataPath, "UserProperties.json");

        public string LastStikName { get { return _LastStikName; } set { _LastStikName = value; Save(); } }
        public ThumbSticks TexterColorStick { get { return _TexterColorStick; } set { _TexterColorStick = value; Save(); } }
        public ThumbSticks TexterTextStick { get { return _TexterTextStick; } set { _TexterTextStick = value; Save(); } }
        public int TexterHeight { get { return _TexterHeight; } set { _TexterHeight = value; Save(); } }
        public int TexterWidth { get { return _TexterWidth; } set { _TexterWidth = value; Save(); } }
        public Vector2 TexterPosition { get { return _TexterPosition; } set { _TexterPosition = value; Save(); } }

        private void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(this));
        }
    }
}

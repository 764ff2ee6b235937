using Joystix_Pro.Enums;
using SlimDX;

namespace Joystix_Pro.TexterClasses
{
    /// <summary>
    /// Which stick picks the colour and which the text, and where and how large the texter shows.
    /// </summary>
    public class TexterInfo
    {
        public ThumbSticks ColorThumbStick { get; set; }
        public ThumbSticks TextThumbStick { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public Vector2 Position { get; set; }
    }
}

/*
 * Picks one thumbstick, or None for neither, as in the mouse thumbstick setting.
 */
namespace Joystix_Pro.Enums
{
    public enum ThumbSticks
    {
        None,
        Left,
        Right
    }
}

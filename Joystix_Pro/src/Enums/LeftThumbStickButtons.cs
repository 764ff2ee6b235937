/*
 * Left stick directions reuse ControllerButtons numbers: Up is 16, then 17, 18, 19.
 */
namespace Joystix_Pro.Enums
{
    public enum LeftThumbStickButtons
    {
        LeftThumbStickUp = 16,
        LeftThumbStickRight,
        LeftThumbStickDown,
        LeftThumbStickLeft
    }
}

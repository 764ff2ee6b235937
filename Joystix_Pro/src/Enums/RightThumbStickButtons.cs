/*
 * Right stick directions reuse ControllerButtons numbers: Up is 20, then 21, 22, 23.
 */
namespace Joystix_Pro.Enums
{
    public enum RightThumbStickButtons
    {
        RightThumbStickUp = 20,
        RightThumbStickRight,
        RightThumbStickDown,
        RightThumbStickLeft
    }
}

/*
 * Tags a controller input as a plain button or a trigger.
 */
namespace Joystix_Pro.Enums
{
    public enum ControllerButtonType
    {
        Button = 1,
        Trigger = 2
    }
}

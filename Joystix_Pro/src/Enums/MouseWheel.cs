/*
 * Direction of one scroll wheel step: Up is 0, Down is 1.
 */
namespace Joystix_Pro.Enums
{
    public enum MouseWheel
    {
        Up,
        Down
    }
}

using Joystix_Pro.Containers;
using Joystix_Pro.Enums;
using SlimDX;

namespace Joystix_Pro.Interfaces
{
    public interface ISimulateKeyboardAndMouse
    {
        void KeyboardKeyDown(KeyItem code);
        void KeyboardKeyUp(KeyItem code);
        void MouseWheelMove(MouseWheel direction);
        void MouseMove(Vector2 normalizedVector, int xMultiplier, int yMultiplier);
    }
}

using Joystix_Pro.Enums;
using Joystix_Pro.Interfaces.TexterDelegates;
using Joystix_Pro.TexterClasses;

namespace Joystix_Pro.Interfaces
{
    public interface ITexterService
    {
        event KeypressDelegate KeyPress;
        event KeyDownDelegate KeyDown;
        event KeyUpDelegate KeyUp;
        event ExitTexterModeDelegate ExitTexterMode;
        TexterInfo CurrentTexterInfo { get; }
        void ColorZoneChange(int? zone);
        void TextZoneChange(int? zone);
        void ControllerButtonPress(ControllerButtons button);
        void ControllerButtonRelease(ControllerButtons button);
    }
}

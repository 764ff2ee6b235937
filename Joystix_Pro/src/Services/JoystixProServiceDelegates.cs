/*
 * Declares the delegate signatures for controller acquisition and loss, mode changes, texter mode
 * toggles and texter thumb stick updates, inside an abstract holder class.
 */
using Joystix_Pro.Interfaces;
using SlimDX;

namespace Joystix_Pro.Services
{
    public abstract class JoystixProServiceDelegates
    {
        public delegate void OnControllerAcquired(IControllerInfo info);

        public delegate void OnControllerLost();

        public delegate void OnModeChange(int mode);

        public delegate void OnTexterModeChange(bool inTexterMode);

        public delegate void OnTexterThumbStickChange(int? zone, double? degree, Vector2 vector);
    }
}

/*
 * Turns logical controller buttons into emulated input. AddKey and RemoveKey take a button,
 * SetMode takes an optional mode and the button involved, and ChangeStik swaps in a new mapping
 * collection. Results come back through events for key press, key release, scroll wheel, mode
 * change and texter mode.
 */
using Joystix_Pro.Controller;
using Joystix_Pro.Enums;
using Joystix_Pro.Services;

namespace Joystix_Pro.Interfaces
{
    public interface IControllerToEmulation
    {
        #region Methods

        void AddKey(ControllerButtons button);

        void RemoveKey(ControllerButtons button);

        void SetMode(int? newMode, ControllerButtons button);

        void SetTexterMode(bool inTexterMode);

        void ChangeStik(IControllerToButtonMappingCollection buttonMappings);


        #endregion

        #region Events

        event ControllerToEmulationEventDelegates.OnNewKeyPressed KeyPressed;

        event ControllerToEmulationEventDelegates.OnNewKeyReleased KeyReleased;

        event ControllerToEmulationEventDelegates.OnNewScrollWheelMove ScrollWheelMove;

        event ControllerToEmulationEventDelegates.OnModeChange ModeChange;

        event ControllerToEmulationEventDelegates.OnTexterMode TexterModeChange;

        #endregion
    }
}

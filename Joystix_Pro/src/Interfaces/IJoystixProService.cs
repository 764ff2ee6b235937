/*
 * Contract of the controller service that the bootstrapper builds once with the texter, timeout,
 * key and mouse simulation, logger, web and metric services. Its events tell the views when a
 * controller is found or lost and when the mode or the texter state changes.
 */
using System.Collections.Generic;
using Joystix_Pro.Services;
using Joystix_Pro.Stix;

namespace Joystix_Pro.Interfaces
{
    public interface IJoystixProService
    {
        event JoystixProServiceDelegates.OnControllerAcquired ControllerAcquired;
        event JoystixProServiceDelegates.OnControllerLost OnControllerLostEvent;
        event JoystixProServiceDelegates.OnModeChange ModeChange;
        event JoystixProServiceDelegates.OnTexterModeChange TexterModeChange;
        event JoystixProServiceDelegates.OnTexterThumbStickChange TexterColorThumbStickStateChange;
        event JoystixProServiceDelegates.OnTexterThumbStickChange TexterTextThumbStickStateChange;
        event ControllerStateItemsEventDelegates.OnButtonsChange TexterModeButtonPressed;
        event ControllerStateItemsEventDelegates.OnButtonsChange TexterModeButtonReleased;
        IControllerToEmulation ControllerToEmulation { get; set; }
        IControllerInfo ControllerInfo { get; }
        /// <summary>
        /// Dead zones of the left and right thumb sticks, settable at run time.
        /// </summary>
        float LeftDeadZone { get; set; }
        float RightDeadZone { get; set; }
        void InitializeControllers(IEnumerable<IControllerInfo> controllerInfo, IControllerToButtonMappingCollection controllerToButtonMappingCollection);
        void ChangeStik(Stik stik);
    }
}

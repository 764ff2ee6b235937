using System;

namespace Joystix_Pro.Interfaces
{
    public interface IProController : IDisposable
    {
        void Poll();
        void BindEvents();
        void ChangeTexterMode(bool inTexterMode);
        float LeftDeadZone { get; set; }
        float RightDeadZone { get; set; }
        IControllerInfo ControllerInfo { get; }
        event ControllerStateItemsEventDelegates.OnButtonsChange ButtonAdded;
        event ControllerStateItemsEventDelegates.OnButtonsChange ButtonRemoved;
        event ControllerStateItemsEventDelegates.OnThumbStickStateChange OnLeftThumbStickStateChange;
        event ControllerStateItemsEventDelegates.OnThumbStickStateChange OnRightThumbStickStateChange;
    }
}

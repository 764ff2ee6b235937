/*
 * Describes one DirectInput device as enumeration reports it, with no access to its state.
 */
using System;
using SlimDX.DirectInput;

namespace Joystix_Pro.Interfaces
{
    public interface IDeviceInstance
    {
        bool HumanInterfaceDevice { get; }
        SlimDX.Multimedia.UsagePage UsagePage { get; }
        SlimDX.Multimedia.UsageId UsageId { get; }
        string ProductName { get; }
        string InstanceName { get; }
        int Subtype { get; }
        DeviceType Type { get; }
        Guid ForceFeedbackDriverGuid { get; }
        /// <summary>
        /// ProductGuid names the device model; InstanceGuid names this particular attached device.
        /// </summary>
        Guid ProductGuid { get; }
        Guid InstanceGuid { get; }
    }
}

/*
 * Enumerates attached DirectInput devices, chosen either by device type or by broader device class
 * and filtered by the enumeration flags.
 */
using System;
using System.Collections.Generic;
using SlimDX.DirectInput;

namespace Joystix_Pro.Interfaces
{
    public interface IDirectInput : IDisposable
    {
        IList<IDeviceInstance> GetDevices(DeviceType deviceType, DeviceEnumerationFlags enumerationFlags);
        IList<IDeviceInstance> GetDevices(DeviceClass deviceClass, DeviceEnumerationFlags enumerationFlags);
    }
}

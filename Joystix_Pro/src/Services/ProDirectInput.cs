/*
 * Wraps SlimDX DirectInput so that device enumeration returns interface-typed results. Both
 * GetDevices overloads hide the base versions with new. Each copies every field of each base
 * DeviceInstance into a ProDeviceInstance and returns a materialized list of IDeviceInstance. The
 * methods hide rather than override the base ones, so callers holding a plain DirectInput
 * reference still get the base results. Only calls made through ProDirectInput or IDirectInput
 * reach these versions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Joystix_Pro.Controller;
using Joystix_Pro.Interfaces;
using SlimDX.DirectInput;

namespace Joystix_Pro.Services
{
    public class ProDirectInput : DirectInput, IDirectInput
    {
        #region IDirectInput Implementation (and Hiding base definitions)

        public new IList<IDeviceInstance> GetDevices(DeviceType deviceType, DeviceEnumerationFlags enumerationFlags)
        {
            // ToList materializes the copies once, so walking the returned list does not enumerate
            // devices again.
            return base.GetDevices(deviceType, enumerationFlags).Select(deviceInstance => new ProDeviceInstance
            {
                ForceFeedbackDriverGuid = deviceInstance.ForceFeedbackDriverGuid,
                HumanInterfaceDevice = deviceInstance.HumanInterfaceDevice,
                InstanceGuid = deviceInstance.InstanceGuid,
                InstanceName = deviceInstance.InstanceName,
                ProductGuid = deviceInstance.ProductGuid,
                ProductName = deviceInstance.ProductName,
                Subtype = deviceInstance.Subtype,
                Type = deviceInstance.Type,
                UsageId = deviceInstance.UsageId,
                UsagePage = deviceInstance.UsagePage
            }).Cast<IDeviceInstance>().ToList();
        }

        /// <summary>
        /// Does the same field-by-field copy as the device-type overload, but the base call filters
        /// by device class.
        /// </summary>
        public new IList<IDeviceInstance> GetDevices(DeviceClass deviceClass, DeviceEnumerationFlags enumerationFlags)
        {
            return base.GetDevices(deviceClass, enumerationFlags).Select(deviceInstance => new ProDeviceInstance
            {
                ForceFeedbackDriverGuid = deviceInstance.ForceFeedbackDriverGuid,
                HumanInterfaceDevice = deviceInstance.HumanInterfaceDevice,
                InstanceGuid = deviceInstance.InstanceGuid,
                InstanceName = deviceInstance.InstanceName,
                ProductGuid = deviceInstance.ProductGuid,
                ProductName = deviceInstance.ProductName,
                Subtype = deviceInstance.Subtype,
                Type = deviceInstance.Type,
                UsageId = deviceInstance.UsageId,
                UsagePage = deviceInstance.UsagePage
            }).Cast<IDeviceInstance>().ToList();
        }
        #endregion
        /// <summary>
        /// The finalizer disposes the base DirectInput when the garbage collector collects this
        /// wrapper.
        /// </summary>
        ~ProDirectInput()
        {
            base.Dispose();
        }

    }
}

using System;
using System.Runtime.InteropServices;

using SlimDX.DirectInput;

#pragma warning disable

namespace Joystix_Pro.Controller
{
    /// <summary>
    /// Plain data holder describing one attached input device as reported by DirectInput. Every
    /// property is settable, and nothing here validates or fills them.
    /// </summary>
    public class ProDeviceInstance : Joystix_Pro.Interfaces.IDeviceInstance
    {
        /// <summary>
        /// Gets or sets a value indicating whether this object is a Human Interface Device (HID).
        /// </summary>
        /// <value>
        /// <c>true</c> if this object is human interface device; otherwise, <c>false</c>.
        /// </value>
        public bool HumanInterfaceDevice {get; set;}

        /// <summary>
        /// Gets or sets the usage page of the device,
        /// the value which represents the 'general' purpose.
        /// </summary>
        public SlimDX.Multimedia.UsagePage UsagePage {get; set;}

        /// <summary>
        /// Gets or sets the usage ID of the device,
        /// the value which represents the 'specific' purpose.
        /// </summary>
        public SlimDX.Multimedia.UsageId UsageId {get; set;}

        /// <summary>
        /// Gets the the installed physical device product name in the registry. 
        /// </summary>
        /// <value>
        /// The device product's name.
        /// </value>
        public string ProductName { get; set; }

        /// <summary>
        /// Gets the device interface name.
        /// </summary>
        /// <value>
        /// The interface name.
        /// </value>
        public string InstanceName {get; set;}
        
        /// <summary>
        /// Subtype is kept as a raw int with no mapping applied here.
        /// </summary>
        public int Subtype { get; set; }
        
        /// <summary>
        /// Type is the DirectInput device category as given.
        /// </summary>
        public DeviceType Type { get; set; }
        
        /// <summary>
        /// Gets the driver Guid.
        /// </summary>
        /// <value>
        /// The driver's unique identifier for force feedback.
        /// </value>
        public Guid ForceFeedbackDriverGuid { get; set; }

        /// <summary>
        /// Gets the product Guid.
        /// </summary>
        /// <value>
        /// The product's unique identifier.
        /// </value>
        public Guid ProductGuid { get; set; }

        /// <summary>
        /// Gets the device interface class Guid.
        /// </summary>
        /// <value>
        /// The device interface unique identifier.
        /// </value>
        public Guid InstanceGuid { get; set; }
    }
}

#pragma warning restore

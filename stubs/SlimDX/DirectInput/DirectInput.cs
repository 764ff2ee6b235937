// Stand-in for the SlimDX DirectInput device API (a device: not rebuilt). There is no hardware
// here: DirectInput lists only the pads a caller has attached with DirectInput.Attach.
using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX.Multimedia;

namespace SlimDX.DirectInput
{
    /// <summary>
    /// Enumerates the pads attached to the stand-in.
    /// </summary>
    public class DirectInput : ComObject
    {
        private static readonly List<AttachedDevice> _attached = new List<AttachedDevice>();

        /// <summary>Plugs a pad in; attaching it again changes nothing.</summary>
        public static void Attach(AttachedDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            lock (_attached)
            {
                if (!_attached.Contains(device))
                {
                    _attached.Add(device);
                }
            }
        }

        /// <summary>Unplugs a pad: its joysticks lose their input.</summary>
        public static void Detach(AttachedDevice device)
        {
            lock (_attached)
            {
                _attached.Remove(device);
            }
        }

        internal static bool IsAttached(AttachedDevice device)
        {
            lock (_attached)
            {
                return _attached.Contains(device);
            }
        }

        internal static AttachedDevice Find(Guid instanceGuid)
        {
            lock (_attached)
            {
                return _attached.FirstOrDefault(d => d.InstanceGuid == instanceGuid);
            }
        }

        /// <summary>The attached pads of the given type; every stand-in pad counts as attached.</summary>
        public IList<DeviceInstance> GetDevices(DeviceType deviceType, DeviceEnumerationFlags enumerationFlags)
        {
            lock (_attached)
            {
                return _attached.Where(d => d.Type == deviceType).Select(d => d.ToDeviceInstance()).ToList();
            }
        }

        /// <summary>The attached pads of the given class: game controllers are all of them.</summary>
        public IList<DeviceInstance> GetDevices(DeviceClass deviceClass, DeviceEnumerationFlags enumerationFlags)
        {
            lock (_attached)
            {
                return _attached.Where(d => deviceClass == DeviceClass.GameController).Select(d => d.ToDeviceInstance()).ToList();
            }
        }
    }

    /// <summary>
    /// A pad plugged into the stand-in. The caller sets State, or changes it in place, to move
    /// its sticks and press its buttons.
    /// </summary>
    public class AttachedDevice
    {
        public AttachedDevice(Guid instanceGuid, Guid productGuid, string productName, DeviceType type)
        {
            InstanceGuid = instanceGuid;
            ProductGuid = productGuid;
            ProductName = productName;
            Type = type;
            State = new JoystickState();
        }

        public Guid InstanceGuid { get; }

        public Guid ProductGuid { get; }

        public string ProductName { get; }

        public DeviceType Type { get; }

        public JoystickState State { get; set; }

        internal DeviceInstance ToDeviceInstance()
        {
            return new DeviceInstance
            {
                HumanInterfaceDevice = true,
                InstanceGuid = InstanceGuid,
                InstanceName = ProductName,
                ProductGuid = ProductGuid,
                ProductName = ProductName,
                Type = Type,
                UsagePage = UsagePage.Generic,
                UsageId = Type == DeviceType.Gamepad ? UsageId.Gamepad : UsageId.Joystick
            };
        }
    }

    /// <summary>
    /// Describes one attached pad. Stand-in pads have no force feedback driver and no subtype.
    /// </summary>
    public class DeviceInstance
    {
        internal DeviceInstance()
        {
        }

        public Guid ForceFeedbackDriverGuid { get; internal set; }
        public bool HumanInterfaceDevice { get; internal set; }
        public Guid InstanceGuid { get; internal set; }
        public string InstanceName { get; internal set; }
        public Guid ProductGuid { get; internal set; }
        public string ProductName { get; internal set; }
        public int Subtype { get; internal set; }
        public DeviceType Type { get; internal set; }
        public UsageId UsageId { get; internal set; }
        public UsagePage UsagePage { get; internal set; }
    }

    public enum DeviceType
    {
        Joystick = 20,
        Gamepad = 21
    }

    public enum DeviceClass
    {
        GameController = 4
    }

    public enum DeviceEnumerationFlags
    {
        AttachedOnly = 1
    }

    /// <summary>
    /// A failed DirectInput call, carrying its result code.
    /// </summary>
    public class DirectInputException : Exception
    {
        public DirectInputException(Result result, string message)
            : base(string.Format("DirectInput error 0x{0:X8}: {1}", result.Code, message))
        {
        }
    }
}

// Stand-in for the SlimDX DirectInput device API (a device: not rebuilt). There is no hardware
// here: a Joystick reads the pad attached with DirectInput.Attach, and loses its input once the
// pad is detached.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SlimDX.DirectInput
{
    /// <summary>
    /// A joystick bound to an attached pad with six axes (X, Y, Z, RotationX, RotationY,
    /// RotationZ), its buttons and its hats. Stand-in pads have no force feedback, buffered data,
    /// notification events, device images or escape commands.
    /// </summary>
    public class Joystick : ComObject
    {
        private const int Ok = 0;
        private const int NoEffect = 1;
        private const int NotImplemented = unchecked((int)0x80004001);
        private const int NotFound = unchecked((int)0x80070002);
        private const int NotAcquired = unchecked((int)0x8007000C);
        private const int InputLost = unchecked((int)0x8007001E);

        private static readonly string[] AxisNames = { "X", "Y", "Z", "RotationX", "RotationY", "RotationZ" };

        private readonly AttachedDevice _device;
        private readonly List<DeviceObjectInstance> _objects = new List<DeviceObjectInstance>();
        private bool _acquired;

        /// <summary>
        /// Binds to the attached pad whose instance guid is subsystem; throws when there is none.
        /// </summary>
        public Joystick(DirectInput directInput, Guid subsystem)
        {
            _device = DirectInput.Find(subsystem);
            if (_device == null)
            {
                throw new DirectInputException(new Result(NotFound), "no attached device " + subsystem);
            }

            for (int i = 0; i < AxisNames.Length; i++)
            {
                _objects.Add(new DeviceObjectInstance(AxisNames[i], ObjectDeviceType.AbsoluteAxis, i));
            }
            // The sizes come from JoystickState's fixed arrays, so every pad lists six axes, 128
            // buttons and 4 hats. In SlimDX the list holds only the objects the device actually
            // has.
            for (int i = 0; i < _device.State.GetButtons().Length; i++)
            {
                _objects.Add(new DeviceObjectInstance("Button " + i, ObjectDeviceType.PushButton, i));
            }
            for (int i = 0; i < _device.State.GetPointOfViewControllers().Length; i++)
            {
                _objects.Add(new DeviceObjectInstance("Hat " + i, ObjectDeviceType.PointOfViewController, i));
            }
        }

        public DeviceInstance Information => _device.ToDeviceInstance();

        /// <summary>
        /// This gives a new empty object on each read. In SlimDX it reports the device's counts of
        /// axes, buttons and hats.
        /// </summary>
        public Capabilities Capabilities => new Capabilities();

        public DeviceProperties Properties => new DeviceProperties();

        public IList<Effect> CreatedEffects => new List<Effect>();

        /// <summary>Ok while the pad is attached and acquired; a lost pad also drops the acquisition.</summary>
        private int Status()
        {
            if (!DirectInput.IsAttached(_device))
            {
                _acquired = false;
                return InputLost;
            }
            return _acquired ? Ok : NotAcquired;
        }

        public Result Acquire()
        {
            if (!DirectInput.IsAttached(_device))
            {
                return new Result(InputLost);
            }
            _acquired = true;
            return new Result(Ok);
        }

        /// <summary>
        /// This returns Ok even when the joystick was not acquired. DirectInput returns no effect
        /// (1) in that case.
        /// </summary>
        public Result Unacquire()
        {
            _acquired = false;
            return new Result(Ok);
        }

        /// <summary>Stand-in pads need no polling: 1 (no effect) while readable, else the failure.</summary>
        public Result Poll()
        {
            int status = Status();
            return new Result(status == Ok ? NoEffect : status);
        }

        /// <summary>A copy of the attached pad's state; throws once the pad is lost or unacquired.</summary>
        public JoystickState GetCurrentState()
        {
            int status = Status();
            if (status != Ok)
            {
                throw new DirectInputException(new Result(status), "cannot read the device state");
            }
            return _device.State.Copy();
        }

        public Result GetCurrentState(ref JoystickState data)
        {
            int status = Status();
            if (status == Ok)
            {
                data = _device.State.Copy();
            }
            return new Result(status);
        }

        public IList<DeviceObjectInstance> GetObjects()
        {
            return _objects.ToList();
        }

        public IList<DeviceObjectInstance> GetObjects(ObjectDeviceType objectType)
        {
            return _objects.Where(o => (o.ObjectType & objectType) != 0).ToList();
        }

        public DeviceObjectInstance GetObjectInfoById(int objectId)
        {
            return FindObject(_objects.FirstOrDefault(o => o.ObjectId == objectId), objectId.ToString());
        }

        public DeviceObjectInstance GetObjectInfoByName(string name)
        {
            return FindObject(_objects.FirstOrDefault(o => o.Name == name), name);
        }

        /// <summary>
        /// This only checks that the object exists, and the returned properties apply nothing. In
        /// SlimDX, setting a range on them changes the values the axis reports.
        /// </summary>
        public ObjectProperties GetObjectPropertiesById(int objectId)
        {
            GetObjectInfoById(objectId);
            return new ObjectProperties();
        }

        public ObjectProperties GetObjectPropertiesByName(string name)
        {
            GetObjectInfoByName(name);
            return new ObjectProperties();
        }

        private static DeviceObjectInstance FindObject(DeviceObjectInstance found, string key)
        {
            if (found == null)
            {
                throw new DirectInputException(new Result(NotFound), "no device object " + key);
            }
            return found;
        }

        public DeviceObjectInstance GetObjectInfoByUsage(int usageCode)
        {
            throw new NotSupportedException("Stand-in pads report no HID usages.");
        }

        public ObjectProperties GetObjectPropertiesByUsage(int usageCode)
        {
            throw new NotSupportedException("Stand-in pads report no HID usages.");
        }

        public IList<JoystickState> GetBufferedData()
        {
            throw new NotSupportedException("Stand-in pads have no buffered data.");
        }

        public DeviceImageHeader GetDeviceImages()
        {
            throw new NotSupportedException("Stand-in pads have no device images.");
        }

        public byte[] Escape(int command, byte[] data, int outputSize)
        {
            throw new NotSupportedException("Stand-in pads take no escape commands.");
        }

        /// <summary>
        /// This fails with not implemented, so the handle is never signalled. In SlimDX the event
        /// is set whenever the device's state changes.
        /// </summary>
        public Result SetNotification(WaitHandle eventHandle)
        {
            return new Result(NotImplemented);
        }

        public Result SendData(ObjectData[] data, bool overlay)
        {
            return new Result(NotImplemented);
        }

        public IList<EffectInfo> GetEffects()
        {
            return new List<EffectInfo>();
        }

        public IList<EffectInfo> GetEffects(EffectType type)
        {
            return new List<EffectInfo>();
        }

        public EffectInfo GetEffectInfo(Guid guid)
        {
            throw new DirectInputException(new Result(NotFound), "no effect " + guid);
        }

        public IList<EffectFile> GetEffectsInFile(string fileName)
        {
            throw new NotSupportedException("Stand-in pads have no force feedback.");
        }

        public IList<EffectFile> GetEffectsInFile(string fileName, EffectFileFlags flags)
        {
            throw new NotSupportedException("Stand-in pads have no force feedback.");
        }

        public Result WriteEffectsToFile(string fileName, EffectFile[] effects)
        {
            return new Result(NotImplemented);
        }

        public Result WriteEffectsToFile(string fileName, EffectFile[] effects, bool includeNonstandardEffects)
        {
            return new Result(NotImplemented);
        }
    }
}

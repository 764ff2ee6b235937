/*
 * Repeats the members of a SlimDX DirectInput joystick, so callers can read a controller's axes
 * and buttons through an interface and can be given any implementation of it. As with DirectInput
 * itself, the device is acquired before its state is read, and unacquired to release it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SlimDX.DirectInput;

namespace Joystix_Pro.Interfaces
{
    /// <summary>
    /// The DirectInput joystick as Controller/Joystick.cs exposes it.
    /// </summary>
    public interface IJoystick : IDisposable
    {
        /// <summary>
        /// Fills the caller's JoystickState and reports success as a Result, instead of returning a
        /// new state.
        /// </summary>
        SlimDX.Result GetCurrentState(ref JoystickState data);
        JoystickState GetCurrentState();
        /// <summary>
        /// Buffered data holds the changes queued since the last call, while GetCurrentState gives
        /// only the latest snapshot.
        /// </summary>
        IList<JoystickState> GetBufferedData();
        ObjectProperties GetObjectPropertiesByName(string name);
        DeviceObjectInstance GetObjectInfoByName(string name);
        DeviceInstance Information { get; }
        Capabilities Capabilities { get; }
        DeviceProperties Properties { get; }
        IList<Effect> CreatedEffects { get; }
        object Tag { get; set; }
        bool IsDefaultPool { get; set; }
        int CreationTime { get; }
        StackTrace CreationSource { get; }
        bool Disposed { get; }
        SlimDX.Result Acquire();
        SlimDX.Result Unacquire();
        /// <summary>
        /// Polled devices update the state that GetCurrentState returns only after Poll.
        /// </summary>
        SlimDX.Result Poll();
        DeviceImageHeader GetDeviceImages();
        EffectInfo GetEffectInfo(Guid guid);
        SlimDX.Result SendData(ObjectData[] data, bool overlay);
        DeviceObjectInstance GetObjectInfoByUsage(int usageCode);
        DeviceObjectInstance GetObjectInfoById(int objectId);
        SlimDX.Result SetNotification(System.Threading.WaitHandle eventHandle);
        IList<DeviceObjectInstance> GetObjects();
        IList<DeviceObjectInstance> GetObjects(ObjectDeviceType objectType);
        IList<EffectInfo> GetEffects(EffectType type);
        IList<EffectInfo> GetEffects();
        IList<EffectFile> GetEffectsInFile(string fileName, EffectFileFlags flags);
        IList<EffectFile> GetEffectsInFile(string fileName);
        SlimDX.Result WriteEffectsToFile(string fileName, EffectFile[] effects, bool includeNonstandardEffects);
        SlimDX.Result WriteEffectsToFile(string fileName, EffectFile[] effects);
        ObjectProperties GetObjectPropertiesByUsage(int usageCode);
        ObjectProperties GetObjectPropertiesById(int objectId);
        byte[] Escape(int command, byte[] data, int outputSize);
    }
}

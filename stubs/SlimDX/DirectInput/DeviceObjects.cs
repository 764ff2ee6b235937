// Stand-in for the SlimDX DirectInput device API (a device: not rebuilt). There is no hardware
// here: these describe the objects of a pad attached to the stand-in, and the types of features
// (effects, images, output data) that stand-in pads do not have.
using System;

namespace SlimDX.DirectInput
{
    /// <summary>
    /// One axis, button or hat of a pad. Its id is its instance number shifted left by 8, or'ed
    /// with its type.
    /// </summary>
    public class DeviceObjectInstance
    {
        internal DeviceObjectInstance(string name, ObjectDeviceType objectType, int instance)
        {
            Name = name;
            ObjectType = objectType;
            ObjectId = instance << 8 | (int)objectType;
        }

        internal string Name { get; }

        internal int ObjectId { get; }

        public ObjectDeviceType ObjectType { get; }
    }

    [Flags]
    public enum ObjectDeviceType
    {
        AbsoluteAxis = 2,
        Axis = 3,
        PushButton = 4,
        PointOfViewController = 16
    }

    /// <summary>
    /// The properties of one object of a pad.
    /// </summary>
    public class ObjectProperties
    {
        internal ObjectProperties()
        {
        }

        /// <summary>
        /// Accepted and not applied: the stand-in reports axis values as the caller set them.
        /// </summary>
        public void SetRange(int lowerBound, int upperBound)
        {
        }
    }

    public class Capabilities
    {
    }

    public class DeviceProperties
    {
    }

    public class Effect
    {
    }

    public class EffectInfo
    {
    }

    public class EffectFile
    {
    }

    public class ObjectData
    {
    }

    public class DeviceImageHeader
    {
    }

    [Flags]
    public enum EffectType
    {
    }

    [Flags]
    public enum EffectFileFlags
    {
    }
}

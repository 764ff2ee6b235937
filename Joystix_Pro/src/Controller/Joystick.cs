/*
 * Wraps SlimDX's DirectInput joystick so the rest of the program can use it through the IJoystick
 * interface. Every IJoystick member is implemented explicitly and only calls the matching base
 * member, so it adds no behaviour, checks or error handling of its own. The one piece of state
 * this class adds is ControllerInfo, a reference that callers can set and read. No member in this
 * class uses it.
 */
using Joystix_Pro.Interfaces;
using SlimDX.DirectInput;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Joystix_Pro.Controller
{
	/// <summary>
	/// Because the IJoystick members are explicit, they can only be reached through an IJoystick
	/// reference. Through a Joystick reference, the inherited SlimDX members are called directly.
	/// Each wrapper uses base., so it calls SlimDX's member and never loops back into another
	/// wrapper.
	/// </summary>
	public class Joystick : SlimDX.DirectInput.Joystick, IJoystick
	{
		/// <summary>
		/// Starts as null until a caller assigns ControllerInfo. Nothing in this class reads it.
		/// </summary>
		private IControllerInfo _controllerinfo;

		public IControllerInfo ControllerInfo
		{
			get { return _controllerinfo; }
			set { _controllerinfo = value; }
		}

		/// <summary>
		/// The directInput argument must really be a SlimDX DirectInput, or a type derived from it.
		/// Otherwise the explicit cast throws InvalidCastException before the base constructor
		/// runs. subsystem is passed to the base constructor unchanged.
		/// </summary>
		public Joystick(IDirectInput directInput, Guid subsystem)
			: base((SlimDX.DirectInput.DirectInput)directInput, subsystem)
		{
		}

		/// <summary>
		/// This overload writes into the JoystickState the caller supplies and returns a
		/// SlimDX.Result. The overload below returns the state itself.
		/// </summary>
		SlimDX.Result IJoystick.GetCurrentState(ref JoystickState data)
		{
			return base.GetCurrentState(ref data);
		}

		JoystickState IJoystick.GetCurrentState()
		{
			return base.GetCurrentState();
		}

		IList<JoystickState> IJoystick.GetBufferedData()
		{
			return base.GetBufferedData();
		}

		ObjectProperties IJoystick.GetObjectPropertiesByName(String name)
		{
			return base.GetObjectPropertiesByName(name);
		}

		DeviceObjectInstance IJoystick.GetObjectInfoByName(String name)
		{
			return base.GetObjectInfoByName(name);
		}

		DeviceInstance IJoystick.Information
		{
			get { return base.Information; }
		}

		Capabilities IJoystick.Capabilities
		{
			get { return base.Capabilities; }
		}

		DeviceProperties IJoystick.Properties
		{
			get { return base.Properties; }
		}

		IList<Effect> IJoystick.CreatedEffects
		{
			get { return base.CreatedEffects; }
		}

		object IJoystick.Tag
		{
			get { return base.Tag; }
			set { base.Tag = value; }
		}

		bool IJoystick.IsDefaultPool
		{
			get { return base.IsDefaultPool; }
			set { base.IsDefaultPool = value; }
		}

		int IJoystick.CreationTime
		{
			get { return base.CreationTime; }
		}

		StackTrace IJoystick.CreationSource
		{
			get { return base.CreationSource; }
		}

		bool IJoystick.Disposed
		{
			get { return base.Disposed; }
		}

		/// <summary>
		/// Acquire, Unacquire and Poll hand back SlimDX's Result unchanged, so the caller has to
		/// check it.
		/// </summary>
		SlimDX.Result IJoystick.Acquire()
		{
			return base.Acquire();
		}

		SlimDX.Result IJoystick.Unacquire()
		{
			return base.Unacquire();
		}

		SlimDX.Result IJoystick.Poll()
		{
			return base.Poll();
		}

		DeviceImageHeader IJoystick.GetDeviceImages()
		{
			return base.GetDeviceImages();
		}

		EffectInfo IJoystick.GetEffectInfo(Guid guid)
		{
			return base.GetEffectInfo(guid);
		}

		SlimDX.Result IJoystick.SendData(ObjectData[] data, bool overlay)
		{
			return base.SendData(data, overlay);
		}

		DeviceObjectInstance IJoystick.GetObjectInfoByUsage(int usageCode)
		{
			return base.GetObjectInfoByUsage(usageCode);
		}

		DeviceObjectInstance IJoystick.GetObjectInfoById(int objectId)
		{
			return base.GetObjectInfoById(objectId);
		}

		SlimDX.Result IJoystick.SetNotification(System.Threading.WaitHandle eventHandle)
		{
			return base.SetNotification(eventHandle);
		}

		IList<DeviceObjectInstance> IJoystick.GetObjects()
		{
			return base.GetObjects();
		}

		IList<DeviceObjectInstance> IJoystick.GetObjects(ObjectDeviceType objectType)
		{
			return base.GetObjects(objectType);
		}

		IList<EffectInfo> IJoystick.GetEffects(EffectType type)
		{
			return base.GetEffects(type);
		}

		IList<EffectInfo> IJoystick.GetEffects()
		{
			return base.GetEffects();
		}

		IList<EffectFile> IJoystick.GetEffectsInFile(string fileName, EffectFileFlags flags)
		{
			return base.GetEffectsInFile(fileName, flags);
		}

		IList<EffectFile> IJoystick.GetEffectsInFile(string fileName)
		{
			return base.GetEffectsInFile(fileName);
		}

		SlimDX.Result IJoystick.WriteEffectsToFile(string fileName, EffectFile[] effects, bool includeNonstandardEffects)
		{
			return base.WriteEffectsToFile(fileName, effects, includeNonstandardEffects);
		}

		SlimDX.Result IJoystick.WriteEffectsToFile(string fileName, EffectFile[] effects)
		{
			return base.WriteEffectsToFile(fileName, effects);
		}

		ObjectProperties IJoystick.GetObjectPropertiesByUsage(int usageCode)
		{
			return base.GetObjectPropertiesByUsage(usageCode);
		}

		ObjectProperties IJoystick.GetObjectPropertiesById(int objectId)
		{
			return base.GetObjectPropertiesById(objectId);
		}

		/// <summary>
		/// command, data and outputSize are passed straight to SlimDX without any checks here.
		/// </summary>
		byte[] IJoystick.Escape(int command, byte[] data, int outputSize)
		{
			return base.Escape(command, data, outputSize);
		}
	}
}

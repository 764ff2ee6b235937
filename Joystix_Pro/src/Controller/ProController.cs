/*
 * Wraps the first attached game controller and passes on its button and thumbstick changes.
 * Construction goes through GetProController. It uses XInput when a controller at user index one
 * is connected and otherwise opens a DirectInput joystick. It then finds the matching
 * IControllerInfo by product GUID and builds the right controller-state object over the shared
 * IControllerStateItems. BindEvents must be called before the public events fire, and Poll is
 * called repeatedly to refresh state with the current dead zones. Dispose unhooks those forwards
 * and disposes the state object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Joystix_Pro.Enums;
using Joystix_Pro.GenericClasses;
using Joystix_Pro.Interfaces;
using SlimDX.DirectInput;
using SlimDX.XInput;

namespace Joystix_Pro.Controller
{
	public class ProController : IProController, IDisposable
	{
		/// <summary>
		/// Either a DirectInput or an XInput state object, fixed at construction; Poll,
		/// ChangeTexterMode and Dispose all go through it.
		/// </summary>
		private readonly IControllerState _controllerState;
		private readonly IControllerStateItems _proControllerStateItems;
		/// <summary>
		/// These flags let the finalizer skip Dispose when it has already run or is running.
		/// </summary>
		bool _isDisposing;
		bool _isDisposed;

		public void Poll()
		{
			// Dead zones are passed on every poll, so setting LeftDeadZone or RightDeadZone takes
			// effect on the next call.
			_controllerState.UpdateState(LeftDeadZone, RightDeadZone);
		}

		#region Events

		private IControllerInfo _controllerInfo;

		public IControllerInfo ControllerInfo => _controllerInfo;

		public event ControllerStateItemsEventDelegates.OnButtonsChange ButtonAdded;
		public event ControllerStateItemsEventDelegates.OnButtonsChange ButtonRemoved;

		public event ControllerStateItemsEventDelegates.OnThumbStickStateChange
			OnLeftThumbStickStateChange;

		public event ControllerStateItemsEventDelegates.OnThumbStickStateChange
			OnRightThumbStickStateChange;

		private float _leftDeadZone;
		public float LeftDeadZone
		{
			get { return _leftDeadZone; }
			set { _leftDeadZone = value; }
		}

		private float _rightDeadZone;
		public float RightDeadZone
		{
			get { return _rightDeadZone; }
			set { _rightDeadZone = value; }
		}

		/// <summary>
		/// Forwards only when something is subscribed; the other three handlers below follow the
		/// same pattern.
		/// </summary>
		private void stateItems_OnRightThumbStickStateChange(ThumbStickState newState)
		{
			if (OnRightThumbStickStateChange != null)
			{
				OnRightThumbStickStateChange(newState);
			}
		}

		private void stateItems_OnLeftThumbStickStateChange(ThumbStickState newState)
		{
			if (OnLeftThumbStickStateChange != null)
			{
				OnLeftThumbStickStateChange(newState);
			}
		}

		private void StateItemsButtonRemoved(ControllerButtons changedItem)
		{
			if (ButtonRemoved != null)
			{
				ButtonRemoved(changedItem);
			}
		}

		private void StateItemsButtonAdded(ControllerButtons changedItem)
		{
			if (ButtonAdded != null)
			{
				ButtonAdded(changedItem);
			}
		}
		#endregion

		public static ProController GetProController(
			IDirectInput directInput,
			IEnumerable<IControllerInfo> controllerInfo,
			IControllerStateItems stateItems,
			ThumbSticks? mouseThumbstick
		)
		{
			// Any exception from the constructor, including a missing device or null arguments, is
			// swallowed and null is returned, so callers must check the result.
			ProController controller = null;

			try
			{
				controller = new ProController(
					directInput,
					controllerInfo,
					stateItems,
					mouseThumbstick
				);
			}
			catch
			{
			}

			return controller;
		}

		ProController(
			IDirectInput directInput,
			IEnumerable<IControllerInfo> controllerInfo,
			IControllerStateItems stateItems,
			ThumbSticks? mouseThumbstick
		)
		{
			if (directInput == null || controllerInfo == null || stateItems == null)
			{
				throw new ArgumentException("Cannot get Controller when passed Arguments are null");
			}

			_proControllerStateItems = stateItems;

			IControllerInfo controllerInformation;
			IJoystick joystick;
			SlimDX.XInput.Controller xboxController;
			AcquireController(
				directInput,
				controllerInfo,
				out controllerInformation,
				out joystick,
				out xboxController
			);

			// A non-positive configured dead zone falls back to 0.25: a value of 0.1 is kept,
			// while 0 becomes 0.25.
			LeftDeadZone =
				controllerInformation.LeftDeadZone.Value > 0
					? controllerInformation.LeftDeadZone.Value
					: 0.25f;
			RightDeadZone =
				controllerInformation.RightDeadZone.Value > 0
					? controllerInformation.RightDeadZone.Value
					: 0.25f;

			_controllerInfo = controllerInformation;

			// A null joystick means AcquireController took the XInput path.
			if (joystick != null)
			{
				_controllerState = ControllerState.ControllerStateFactory(
					joystick,
					_controllerInfo,
					new PropertyReflector(),
					_proControllerStateItems,
					mouseThumbstick,
					LeftDeadZone,
					RightDeadZone
				);
			}
			else
			{
				_controllerState = XInputControllerState.ControllerStateFactory(
					xboxController,
					_controllerInfo,
					_proControllerStateItems,
					mouseThumbstick
				);
			}
		}

		/// <summary>
		/// The constructor does not call this; each call adds another subscription, so calling it
		/// twice makes every event fire twice.
		/// </summary>
		public void BindEvents()
		{
			_proControllerStateItems.ButtonAdded += StateItemsButtonAdded;
			_proControllerStateItems.ButtonRemoved += StateItemsButtonRemoved;
			_proControllerStateItems.OnLeftThumbStickStateChange += stateItems_OnLeftThumbStickStateChange;
			_proControllerStateItems.OnRightThumbStickStateChange += stateItems_OnRightThumbStickStateChange;
		}

		public void ChangeTexterMode(bool inTexterMode)
		{
			_controllerState.ChangeTexterMode(inTexterMode);
		}

		private static void AcquireController(
			IDirectInput directInput,
			IEnumerable<IControllerInfo> controllerInfo,
			out IControllerInfo controllerInformation,
			out IJoystick joystick,
			out SlimDX.XInput.Controller controller)
		{
			joystick = null;
			controller = null;

			if (IsXInputDevice())
			{
				controller = AcquireXInputController(directInput, controllerInfo, out controllerInformation);
			}
			else
			{
				joystick = AcquireDirectInputController(directInput, controllerInfo, out controllerInformation);
			}
		}

		private static bool IsXInputDevice()
		{
			// Only user index one is checked, so an XInput controller in another slot leads to the
			// DirectInput path.
			var controller = new SlimDX.XInput.Controller(UserIndex.One);
			return controller.IsConnected;
		}

		private static IJoystick AcquireDirectInputController(IDirectInput directInput,
												IEnumerable<IControllerInfo> controllerInfo, out IControllerInfo controllerInformation)
		{
			IDeviceInstance device = GetDeviceInstance(directInput, controllerInfo, out controllerInformation);

			var joystick = new Joystick(directInput, device.InstanceGuid) { ControllerInfo = controllerInformation };

			// Every axis object is given the range -1000 to 1000 before the device is acquired.
			foreach (DeviceObjectInstance deviceObject in
				joystick.GetObjects().Where(deviceObject => (deviceObject.ObjectType & ObjectDeviceType.Axis) != 0))
			{
				joystick.GetObjectPropertiesById((int)deviceObject.ObjectType).SetRange(-1000, 1000);
			}

			joystick.Acquire();

			return joystick;
		}

		private static SlimDX.XInput.Controller AcquireXInputController(IDirectInput directInput,
												IEnumerable<IControllerInfo> controllerInfo, out IControllerInfo controllerInformation)
		{
			var controller = new SlimDX.XInput.Controller(UserIndex.One);
			// The device instance is discarded; the call resolves controllerInformation and still
			// throws if DirectInput finds no attached device.
			GetDeviceInstance(directInput, controllerInfo, out controllerInformation);

			return controller;
		}

		private static IDeviceInstance GetDeviceInstance(IDirectInput directInput, IEnumerable<IControllerInfo> controllerInfo, out IControllerInfo deviceControllerInfo)
		{
			// Tries gamepads, then joysticks, then any game-controller class device, taking the
			// first attached device from the first non-empty list.
			IDeviceInstance device = directInput.GetDevices(DeviceType.Gamepad, DeviceEnumerationFlags.AttachedOnly).FirstOrDefault() ??
									 directInput.GetDevices(DeviceType.Joystick, DeviceEnumerationFlags.AttachedOnly).FirstOrDefault() ??
									 directInput.GetDevices(DeviceClass.GameController, DeviceEnumerationFlags.AttachedOnly).FirstOrDefault();

			if (device == null)
			{
				throw new Exception("Device not Found");
			}

			Guid productGuid = device.ProductGuid;

			// Known controllers are matched by product GUID; an unmatched device gets a new info
			// named from its product name.
			deviceControllerInfo = controllerInfo.FirstOrDefault(ci => ci.ProductId == productGuid);

			if (deviceControllerInfo == null)
			{
				deviceControllerInfo = new ControllerInfo
				{
					ProductId = productGuid,
					Name = "Uknown Controller: " + device.ProductName
				};
			}

			return device;
		}

		public void Dispose()
		{
			_isDisposing = true;

			if (_controllerState != null)
			{
				// Removing handlers that BindEvents never added does nothing, so Dispose also
				// works before BindEvents.
				_proControllerStateItems.ButtonAdded -= StateItemsButtonAdded;
				_proControllerStateItems.ButtonRemoved -= StateItemsButtonRemoved;
				_proControllerStateItems.OnLeftThumbStickStateChange -= stateItems_OnLeftThumbStickStateChange;
				_proControllerStateItems.OnRightThumbStickStateChange -= stateItems_OnRightThumbStickStateChange;
				_controllerState.Dispose();
			}

			_isDisposed = true;
			_isDisposing = false;
		}

		~ProController()
		{
			// Runs Dispose only if it has not finished and is not already in progress.
			if (!_isDisposed && !_isDisposing)
			{
				this.Dispose();
			}
		}
	}
}

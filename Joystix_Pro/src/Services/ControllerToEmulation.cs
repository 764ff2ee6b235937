/*
 * Turns controller button presses and releases into emulated input by looking up each button's
 * mapping in a mode-based mapping collection and raising key, scroll-wheel, mode and texter
 * events. AddKey and RemoveKey are the entry points: plain mappings act at once, toggle mappings
 * flip on alternate presses, and mouse-wheel toggles run a background scroll loop. Mappings with a
 * long action start a one-shot timer whose outcome decides between the short and the long action.
 * Held presses are recorded with the mode they were pressed in, so a release resolves against the
 * same mapping even after the mode has changed. While texter mode is on, item handling and mode
 * changes are skipped.
 */
using Joystix_Pro.Containers;
using Joystix_Pro.Enums;
using Joystix_Pro.GenericClasses;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Stix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Joystix_Pro.Services
{
	/**
	 * Act upon controller button events
	 */
	public class ControllerToEmulation : IControllerToEmulation
	{
		/// <summary>
		/// Mode whose mappings new presses resolve against; starts at 0 and is changed only through
		/// SetMode.
		/// </summary>
		protected int _CurrentMode;
		protected IControllerToButtonMappingCollection _ControllerToButtons;		
		private int _TimeToLong;
		/// <summary>
		/// Presses currently held, each with the mode it was pressed in and whether it came from
		/// the long action; RemoveKey reads it to find the mode a release must use.
		/// </summary>
		protected OldItemContainer<KeyItemAndControllerButton> _OldKeysAndButtons;
		/// <summary>
		/// One entry per long-capable mapping awaiting release: a live timer means the long delay
		/// has not passed yet, a null value means the long action already fired.
		/// </summary>
		protected Dictionary<ControllerToButtonMapping, System.Threading.Timer> _LongKeysPressed;
		/// <summary>
		/// Toggle mappings currently switched on, keyed by button, mode and long flag.
		/// </summary>
		protected OldItemContainer<KeyItemAndControllerButton> _ToggledButtons;
		protected bool _TexterMode;
		private int _PreviousMode;
		/// <summary>
		/// Background loop started by StartScrolling; null when no loop is running, which
		/// StopScrolling uses to tell whether there is anything to cancel.
		/// </summary>
		private Task _scrollTask;
		private CancellationTokenSource _cts;

		public event ControllerToEmulationEventDelegates.OnNewKeyPressed KeyPressed;
		public event ControllerToEmulationEventDelegates.OnNewKeyReleased KeyReleased;
		public event ControllerToEmulationEventDelegates.OnNewScrollWheelMove ScrollWheelMove;
		public event ControllerToEmulationEventDelegates.OnModeChange ModeChange;
		public event ControllerToEmulationEventDelegates.OnTexterMode TexterModeChange;

		/**Events**/
		public void OnTexterModeChange(bool inTexterMode)
		{
			// The delegate is copied to a local so the null check and the call see the same value.
			var texterEvent = TexterModeChange;
			if (texterEvent != null)
				texterEvent(inTexterMode);
		}

		private void ModeChangeEvent(int mode)
		{
			if (ModeChange != null)
				ModeChange(mode);
		}

		private void KeyPressedEvent(KeyItem code)
		{
			if (KeyPressed != null)
				KeyPressed(code);
		}

		private void KeyPressedEvent(IEnumerable<KeyItem> codes)
		{
			foreach(KeyItem code in codes)
				KeyPressedEvent(code);
		}

		private void KeyReleasedEvent(KeyItem code)
		{
			if (KeyReleased != null)
				KeyReleased(code);
		}

		private void KeyReleasedEvent(IEnumerable<KeyItem> codes)
		{
			foreach(KeyItem code in codes)
				KeyReleasedEvent(code);
		}

		public ControllerToEmulation(IControllerToButtonMappingCollection controllerToButtons)
		{
			_cts = new CancellationTokenSource();

			this._ControllerToButtons = controllerToButtons;
			this._TimeToLong = controllerToButtons.TimeToLong;
			this._ToggledButtons = new OldItemContainer<KeyItemAndControllerButton>();
			this._OldKeysAndButtons = new OldItemContainer<KeyItemAndControllerButton>();			
			this._LongKeysPressed = new Dictionary<ControllerToButtonMapping, Timer>();
		}

		public void AddKey(ControllerButtons button)
		{
			ControllerToButtonMapping mapping = _ControllerToButtons.GetButtonMapping(button);

			if (mapping == null)
				return;

			// Long-capable mappings only start the timer here; the short or long action is chosen
			// later, on release or when the timer fires.
			if (mapping.HasLongButton())
			{
				HandleLongButtonPress(mapping, button, _CurrentMode, true, _TimeToLong);
				return;
			}

			var keyAndButton = new KeyItemAndControllerButton
			{
				ControllerButton = button,
				Mode = _CurrentMode
			};

			if (!mapping.IsToggle())
			{
				// For non-toggle mappings a press is ignored in texter mode, or when the container
				// refuses to record it.
				if (_TexterMode || !_OldKeysAndButtons.AddItem(keyAndButton))
					return;
			}

			if (mapping.IsToggle())
			{
				if (mapping.IsMouseWheel())
				{
					// A wheel toggle keeps scrolling until the button is released, instead of
					// flipping on and off.
					StartScrolling(mapping);

					return;
				}

				ToggleItem(mapping, button, _CurrentMode);
			}
			else
			{
				AddItem(mapping, button, _CurrentMode);
			}

		}

		private void StartScrolling(ControllerToButtonMapping buttonMapping)
		{
			if (buttonMapping.MouseWheelMove == null)
				return;

			var direction = buttonMapping.MouseWheelMove.Value;

			// If we already have an active scroll task, cancel it
			if (_scrollTask != null)
			{
				// Cancel the previous task
				_cts.Cancel(); 
				// The old source is disposed and replaced, so the previous loop sees its own token
				// cancelled while the new loop gets a fresh one.
				_cts.Dispose();
				_cts = null;
			}

			_cts = new CancellationTokenSource();

			var token = _cts.Token;
			
			// Create the scroll task
			_scrollTask = System.Threading.Tasks.Task.Factory.StartNew(() => 
			{
				while (!token.IsCancellationRequested)
				{
					// One ScrollWheelMove is raised roughly every 8 ms, so about 125 steps per
					// second while the button is held.
					Thread.Sleep(8);

					ScrollWheelMove(direction);
				}
			}, _cts.Token);
		}

		void StopScrolling()
		{
			// Another wheel toggle's release may have stopped the scroll already.
			if (_scrollTask == null)
				return;

			_cts.Cancel();
			_cts.Dispose();
			// _cts is left in place; StartScrolling decides whether to cancel by checking
			// _scrollTask, not _cts.
			_scrollTask = null;
		}

		public void RemoveKey(ControllerButtons button)
		{
			// The first recorded press for this button supplies its mode, so a button pressed in
			// mode 1 still releases its mode 1 mapping after a switch to mode 2.
			KeyItemAndControllerButton lastItem = this._OldKeysAndButtons.OldItems.FirstOrDefault(k => k.ControllerButton == button);
			int mode = lastItem != null ? lastItem.Mode : _CurrentMode;

			ControllerToButtonMapping mapping = _ControllerToButtons.GetButtonMapping(button, mode);

			if (mapping == null)
				return;

			if (mapping.HasLongButton())
			{
				HandleLongButtonPress(mapping, button, mode, false, _TimeToLong);
				return;
			}

			if (mapping.IsToggle())
			{
				if (mapping.IsMouseWheel())
				{
					StopScrolling();
				}
			}


			// Without a recorded press there is nothing to release, so only the long and wheel
			// branches above can act.
			if (_TexterMode || lastItem == null)
				return;

			if (!mapping.IsToggle())
				RemoveItem(_ControllerToButtons.GetButtonMapping(lastItem.ControllerButton, lastItem.Mode), lastItem.Mode);
		}

		public void HandleLongButtonPress(ControllerToButtonMapping mapping, ControllerButtons button, int mode, bool buttonPressed, int timeToLong)
		{
			if (buttonPressed)
			{
				if (!_LongKeysPressed.ContainsKey(mapping))
				{
					// Period 0 makes the timer fire once, after timeToLong milliseconds.
					Timer t = new Timer(LongPressCallback, mapping, timeToLong, 0);
					_LongKeysPressed.Add(mapping, t);
				}
			}
			else
			{
				if (_LongKeysPressed.ContainsKey(mapping))
				{
					// A live timer on release means the button was let go before the long delay:
					// the timer is cancelled and the short action runs as an immediate press
					// followed by a release, or as a single toggle flip.
					if (_LongKeysPressed[mapping] != null)
					{
						_LongKeysPressed[mapping].Dispose();
						_LongKeysPressed[mapping] = null;
						_LongKeysPressed.Remove(mapping);

						if (!mapping.IsToggle())
						{
							AddItem(mapping, button, mode);
							RemoveItem(mapping, mode);
						}
						else
						{
							ToggleItem(mapping, button, mode);
						}
					}
					else
					{
						// A null entry means LongPressCallback already ran the long action, so the
						// release ends that action instead.
						RemoveLongItem(mapping, mode);
						_LongKeysPressed.Remove(mapping);
					}
				}
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread when the long delay passes while the button is still held.
		/// </summary>
		private void LongPressCallback(object state)
		{
			ControllerToButtonMapping mapping = state as ControllerToButtonMapping;
			if (mapping != null)
			{
				if (_LongKeysPressed.ContainsKey(mapping))
				{
					_LongKeysPressed[mapping].Dispose();
					// Setting the entry to null, rather than removing it, tells
					// HandleLongButtonPress on release that the long action was taken.
					_LongKeysPressed[mapping] = null;

					if (mapping.IsLongToggle())
					{
						// For a long toggle the toggle record is flipped first; the long action is
						// then pressed either way.
						ToggleLongItem(mapping, mapping.GamePadbutton.Value, _CurrentMode);
					}

					AddLongItem(mapping, mapping.GamePadbutton.Value, _CurrentMode);
				}
			}
		}

		private void AddItem(ControllerToButtonMapping mapping, ControllerButtons button, int mode)
		{
			if (_TexterMode)
				return;

			if(mapping.IsKeyboardKey())
			{
				// The recorded mode is the one passed in, which RemoveKey later reads back for the
				// release.
				_OldKeysAndButtons.AddItem(new KeyItemAndControllerButton(){ Mode = mode, ControllerButton = button, Long = false});
				KeyPressedEvent(mapping.KeyItems);
			}
			else if (mapping.IsModeKey())
			{
				// Mode keys change the mode while held; RemoveItem works out the mode to return to
				// when they are released.
				SetMode(mapping.ModeChange, button);
			}
			else if (mapping.IsMouseWheel())
			{
				if(mapping.MouseWheelMove != null)
					ScrollWheelMove((MouseWheel) mapping.MouseWheelMove);
			}
			else if (mapping.IsTexter())
			{
				SetTexterMode(true);
			}
		}

		private void RemoveItem(ControllerToButtonMapping mapping, int mode)
		{
			if (_TexterMode)
				return;

			var keyAndButton = new KeyItemAndControllerButton()
			{
				Mode = mode,
				ControllerButton = mapping.GamePadbutton.Value,
				Long = false
			};

			this._OldKeysAndButtons.RemoveItem(keyAndButton);
			// The mapping is looked up again from the button and mode, so the keys released are
			// the ones of that mode's mapping.
			var newMapping = _ControllerToButtons.GetButtonMapping(keyAndButton.ControllerButton, keyAndButton.Mode);

			if (mapping.IsKeyboardKey())
			{
				KeyReleasedEvent(newMapping.KeyItems);
			}
			else if (mapping.IsModeKey())
			{
				// The new mode is taken from the last mode key found still held in OldItems, or 0
				// if none is. Holding mode keys for 1 and then 2 and releasing the second gives
				// mode 1; releasing both gives 0.
				int newmode = 0;
				foreach (KeyItemAndControllerButton keyItem in _OldKeysAndButtons.OldItems)
				{
					var heldMapping = _ControllerToButtons.GetButtonMapping(keyItem.ControllerButton, keyItem.Mode);

					if (heldMapping.IsModeKey())
						newmode = (int)heldMapping.ModeChange;
				}
				SetMode(newmode);
			}
		}

		private void AddLongItem(ControllerToButtonMapping mapping, ControllerButtons button, int mode)
		{
			if (_TexterMode)
				return;

			if (mapping.IsLongKeyboardKey())
			{
				_OldKeysAndButtons.AddItem(new KeyItemAndControllerButton() { Mode = mode, ControllerButton = button, Long = true });
				KeyPressedEvent(mapping.LongKeyItems);
			}
			else if (mapping.IsLongModeKey())
			{
				SetMode(mapping.LongModeChange, button);
			}
			else if (mapping.IsLongMouseWheel())
			{
				if(mapping.LongMouseWheelMove != null)
					ScrollWheelMove((MouseWheel) mapping.LongMouseWheelMove);
			}
			else if (mapping.IsLongTexter())
			{
				SetTexterMode(true);
			}
		}

		private void RemoveLongItem(ControllerToButtonMapping mapping, int mode)
		{
			if (_TexterMode)
				return;

			KeyItemAndControllerButton keyAndButton = new KeyItemAndControllerButton();
			keyAndButton.Mode = mode;
			keyAndButton.ControllerButton = mapping.GamePadbutton.Value;
			keyAndButton.Long = true;

			this._OldKeysAndButtons.RemoveItem(keyAndButton);
			ControllerToButtonMapping newMapping = _ControllerToButtons.GetButtonMapping(keyAndButton.ControllerButton, keyAndButton.Mode);

			if (mapping.IsLongKeyboardKey())
			{
				KeyReleasedEvent(newMapping.LongKeyItems);
			}
			else if (mapping.IsLongModeKey())
			{
				// Same fallback as in RemoveItem, but only long mode keys still held are
				// considered.
				int newmode = 0;
				foreach (KeyItemAndControllerButton keyItem in _OldKeysAndButtons.OldItems)
				{
					var heldMapping = _ControllerToButtons.GetButtonMapping(keyItem.ControllerButton, keyItem.Mode);

					if (heldMapping.IsLongModeKey())
						newmode = (int)heldMapping.LongModeChange;
				}
				SetMode(newmode);
			}
		}

		private void ToggleItem(ControllerToButtonMapping mapping, ControllerButtons button, int mode)
		{
			if (_TexterMode)
				return;

			KeyItemAndControllerButton keyAndButton = new KeyItemAndControllerButton();
			keyAndButton.ControllerButton = button;
			keyAndButton.Mode = mode;

			// Toggle records are matched by button and the mode the toggle was pressed in.
			if (_ToggledButtons.OldItems.Contains(keyAndButton))
			{
				// Turning off needs a recorded press in _OldKeysAndButtons; without one the method
				// returns and the toggle record stays.
				KeyItemAndControllerButton recordedPress = this._OldKeysAndButtons.OldItems.FirstOrDefault(k => k.ControllerButton == button);

				if (recordedPress == null)
					return;

				// The release uses the mode of the recorded press, which may differ from the mode
				// passed in.
				ControllerToButtonMapping newMapping = _ControllerToButtons.GetButtonMapping(button, recordedPress.Mode); 

				RemoveItem(newMapping, recordedPress.Mode);
				_ToggledButtons.RemoveItem(keyAndButton); 
			}
			else
			{
				AddItem(mapping, button, mode);
				_ToggledButtons.AddItem(keyAndButton);
			}			
		}

		private void ToggleLongItem(ControllerToButtonMapping mapping, ControllerButtons button, int mode)
		{
			if (_TexterMode)
				return;

			KeyItemAndControllerButton keyAndButton = new KeyItemAndControllerButton();
			keyAndButton.ControllerButton = button;
			keyAndButton.Mode = mode;
			keyAndButton.Long = true;

			// Only the toggle record is flipped here; the long action's press comes from
			// AddLongItem in LongPressCallback.
			if (_ToggledButtons.OldItems.Contains(keyAndButton))
			{
				KeyItemAndControllerButton recordedPress = this._OldKeysAndButtons.OldItems.FirstOrDefault(k => k.ControllerButton == button);

				if (recordedPress == null)
					return;

				_ToggledButtons.RemoveItem(keyAndButton);				
			}
			else
			{
				_ToggledButtons.AddItem(keyAndButton);
			}	
		}

		public void SetMode(int? newMode)
		{			
			if (_TexterMode)
			{
				return;
			}

			// The mapping collection may refuse the mode, and then neither the current mode nor
			// listeners change.
			if(newMode == null || !_ControllerToButtons.SetMode((int) newMode))
				return;

			_CurrentMode = (int) newMode;

			ModeChangeEvent((int)newMode);
		}

		public void SetMode(int? newMode, ControllerButtons buttonThatChangedMode)
		{
			if (_TexterMode)
			{
				return;
			}

			if (newMode == null || !_ControllerToButtons.SetMode((int)newMode))
				return;

			// This overload also keeps the mode in use before the change.
			_PreviousMode = _CurrentMode;
			_CurrentMode = (int)newMode;

			ModeChangeEvent((int)newMode);
		}
						
		public void SetTexterMode(bool inTexterMode)
		{
			if (inTexterMode != _TexterMode)
			{
				// Texter mode changes only when the mapping collection defines a WindowsTexter.
				if (_ControllerToButtons.WindowsTexter != null)
				{
					this.OnTexterModeChange(inTexterMode);
					// SetMode runs before the flag is set because SetMode does nothing while
					// texter mode is on. Entering texter mode therefore resets to mode 0, but
					// leaving it calls SetMode while the flag is still true, so the mode stays
					// unchanged.
					SetMode(0);
					_TexterMode = inTexterMode;
				}
			}
		}

		public void ChangeStik(IControllerToButtonMappingCollection buttonMappings)
		{
			this._ControllerToButtons = buttonMappings;
			this._TimeToLong = buttonMappings.TimeToLong;
			// With the records cleared, a button held across the swap finds no recorded press in
			// RemoveKey, so no key release is raised for it.
			this._OldKeysAndButtons.Clear();
		}

		private IEnumerable<KeyItem> KeysToNeverRemove()
		{
			HashSet<KeyItem> items = new HashSet<KeyItem>();
			var thumbSticks = ControllerButtonsToNeverRemove();

			// Every mode's mappings are searched, and the HashSet keeps each key item once even if
			// several modes map it to a thumbstick direction.
			foreach (var modeMappings in _ControllerToButtons.ButtonMappings)
			{
				foreach (var key in modeMappings.Value
					.Where(bm => bm.GamePadbutton.HasValue && thumbSticks.Contains(bm.GamePadbutton.Value))
					.SelectMany(bm => bm.KeyItems)
					.ToList())
				{
					if (!items.Contains(key))
						items.Add(key);
				}
			}

			return items;
		}

		private IEnumerable<ControllerButtons> ControllerButtonsToNeverRemove()
		{
			// The eight thumbstick directions, four for each stick.
			return new HashSet<ControllerButtons>
			{
				ControllerButtons.LeftThumbStickUp,
				ControllerButtons.LeftThumbStickRight,
				ControllerButtons.LeftThumbStickDown,
				ControllerButtons.LeftThumbStickLeft,
				ControllerButtons.RightThumbStickUp,
				ControllerButtons.RightThumbStickRight,
				ControllerButtons.RightThumbStickDown,
				ControllerButtons.RightThumbStickLeft,
			};
		}
	}
}

/*
 * Declares callback signatures for controller events: a changed button, a lost controller, and a
 * new thumb-stick state.
 */
using Joystix_Pro.Controller;
using Joystix_Pro.Enums;

namespace Joystix_Pro.Interfaces {
	public abstract class ControllerStateItemsEventDelegates {
		public delegate void OnButtonsChange(ControllerButtons changedItem);
		public delegate void OnControllerLost();
		public delegate void OnThumbStickStateChange(ThumbStickState newState);
	}
}

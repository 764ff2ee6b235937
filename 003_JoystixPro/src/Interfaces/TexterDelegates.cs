using Joystix_Pro.Containers;

namespace Joystix_Pro.Interfaces {
	/// <summary>
	/// Signatures for texter-mode events; each key event receives the KeyItem involved.
	/// </summary>
	public abstract class TexterDelegates {
		public delegate void ExitTexterModeDelegate();
		public delegate void KeyDownDelegate(KeyItem item);
		public delegate void KeyUpDelegate(KeyItem item);
		public delegate void KeypressDelegate(KeyItem item);
	}
}

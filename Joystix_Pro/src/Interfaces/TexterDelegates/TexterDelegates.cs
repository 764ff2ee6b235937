/*
 * Declares the callback signatures the texter service uses to raise exit, key press, key down and
 * key up events.
 */
using Joystix_Pro.Containers;

namespace Joystix_Pro.Interfaces.TexterDelegates {
    public delegate void ExitTexterModeDelegate();

    public delegate void KeypressDelegate(KeyItem key);

    public delegate void KeyUpDelegate(KeyItem key);

    public delegate void KeyDownDelegate(KeyItem key);
}

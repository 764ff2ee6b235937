using System.Collections.Generic;
using System.Linq;
using Joystix_Pro.Enums;

namespace Joystix_Pro.KeyboardAndMouse.Keyboard
{
    /// <summary>
    /// Presses and releases keys through SendInput (Windows only).
    /// </summary>
    public static class KeyboardSimulator
    {
        /// <summary>
        /// extended marks the key as an extended key (arrows, Insert, Home and the like).
        /// </summary>
        public static void SimulateKeyDown(VirtualKeyCode key, bool extended)
        {
            NativeInput.Send(NativeInput.Key((ushort)key, extended ? NativeInput.KEYEVENTF_EXTENDEDKEY : 0));
        }

        public static void SimulateKeyUp(VirtualKeyCode key, bool extended)
        {
            NativeInput.Send(NativeInput.Key((ushort)key, NativeInput.KEYEVENTF_KEYUP | (extended ? NativeInput.KEYEVENTF_EXTENDEDKEY : 0)));
        }

        /// <summary>
        /// Holds the modifiers, presses the key and releases all of them in reverse order.
        /// </summary>
        public static void SimulateModifiedKeyStroke(IEnumerable<VirtualKeyCode> modifiers, VirtualKeyCode key)
        {
            var modifierList = modifiers.ToList();
            var inputs = modifierList.Select(m => NativeInput.Key((ushort)m, 0)).ToList();
            inputs.Add(NativeInput.Key((ushort)key, 0));
            inputs.Add(NativeInput.Key((ushort)key, NativeInput.KEYEVENTF_KEYUP));
            modifierList.Reverse();
            inputs.AddRange(modifierList.Select(m => NativeInput.Key((ushort)m, NativeInput.KEYEVENTF_KEYUP)));
            NativeInput.Send(inputs.ToArray());
        }
    }
}

namespace Joystix_Pro.KeyboardAndMouse.Mouse
{
    /// <summary>
    /// Mouse buttons, wheel and relative movement through SendInput (Windows only).
    /// </summary>
    public static class MouseSimulator
    {
        private const int WHEEL_DELTA = 120;

        public static void SimulateLeftButtonDown() { NativeInput.Send(NativeInput.Mouse(NativeInput.MOUSEEVENTF_LEFTDOWN)); }

        public static void SimulateLeftButtonUp() { NativeInput.Send(NativeInput.Mouse(NativeInput.MOUSEEVENTF_LEFTUP)); }

        public static void SimulateRightButtonDown() { NativeInput.Send(NativeInput.Mouse(NativeInput.MOUSEEVENTF_RIGHTDOWN)); }

        public static void SimulateRightButtonUp() { NativeInput.Send(NativeInput.Mouse(NativeInput.MOUSEEVENTF_RIGHTUP)); }

        public static void SimulateMiddleButtonDown() { NativeInput.Send(NativeInput.Mouse(NativeInput.MOUSEEVENTF_MIDDLEDOWN)); }

        public static void SimulateMiddleButtonUp() { NativeInput.Send(NativeInput.Mouse(NativeInput.MOUSEEVENTF_MIDDLEUP)); }

        /// <summary>
        /// Positive clicks scroll down, negative up.
        /// </summary>
        public static void SimulateScroll(int clicks)
        {
            NativeInput.Send(NativeInput.Mouse(NativeInput.MOUSEEVENTF_WHEEL, data: -clicks * WHEEL_DELTA));
        }

        /// <summary>
        /// Positive dx moves right, positive dy up (SendInput's own dy is down-positive).
        /// </summary>
        public static void SimulateMouseMovement(int dx, int dy)
        {
            NativeInput.Send(NativeInput.Mouse(NativeInput.MOUSEEVENTF_MOVE, dx, -dy));
        }
    }
}

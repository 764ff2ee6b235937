// Stand-in for the SlimDX DirectInput device API (a device: not rebuilt). There is no hardware
// here: a caller fills this state for the pad it attached, and joysticks read copies of it.
namespace SlimDX.DirectInput
{
    /// <summary>
    /// Axes, 128 buttons and 4 point-of-view hats of a pad. Hats start centred (-1), and hat
    /// values are hundredths of a degree clockwise from up.
    /// </summary>
    public class JoystickState
    {
        private bool[] _buttons = new bool[128];
        private int[] _pointOfViewControllers = { -1, -1, -1, -1 };

        public int AccelerationX { get; set; }
        public int AccelerationY { get; set; }
        public int AccelerationZ { get; set; }
        public int AngularAccelerationX { get; set; }
        public int AngularAccelerationY { get; set; }
        public int AngularAccelerationZ { get; set; }
        public int AngularVelocityX { get; set; }
        public int AngularVelocityY { get; set; }
        public int AngularVelocityZ { get; set; }
        public int ForceX { get; set; }
        public int ForceY { get; set; }
        public int ForceZ { get; set; }
        public int RotationX { get; set; }
        public int RotationY { get; set; }
        public int RotationZ { get; set; }
        public int TorqueX { get; set; }
        public int TorqueY { get; set; }
        public int TorqueZ { get; set; }
        public int VelocityX { get; set; }
        public int VelocityY { get; set; }
        public int VelocityZ { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Z { get; set; }

        /// <summary>A copy of the button states.</summary>
        public bool[] GetButtons()
        {
            return (bool[])_buttons.Clone();
        }

        public void SetButton(int index, bool pressed)
        {
            _buttons[index] = pressed;
        }

        /// <summary>A copy of the hat values.</summary>
        public int[] GetPointOfViewControllers()
        {
            return (int[])_pointOfViewControllers.Clone();
        }

        public void SetPointOfViewController(int index, int value)
        {
            _pointOfViewControllers[index] = value;
        }

        internal JoystickState Copy()
        {
            var copy = (JoystickState)MemberwiseClone();
            copy._buttons = GetButtons();
            copy._pointOfViewControllers = GetPointOfViewControllers();
            return copy;
        }
    }
}

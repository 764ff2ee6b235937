// Stand-in for the SlimDX XInput device API (a device: not rebuilt). There is no hardware here:
// a slot is connected only after a caller connects it with Controller.Connect.
using System;
using System.Collections.Generic;

namespace SlimDX.XInput
{
    /// <summary>
    /// An XInput pad slot.
    /// </summary>
    public class Controller
    {
        private static readonly Dictionary<UserIndex, Gamepad> _connected = new Dictionary<UserIndex, Gamepad>();
        private readonly UserIndex _userIndex;

        /// <summary>Connects a pad in the slot, or replaces the gamepad state of the one there.</summary>
        public static void Connect(UserIndex userIndex, Gamepad gamepad)
        {
            lock (_connected)
            {
                _connected[userIndex] = gamepad;
            }
        }

        public static void Disconnect(UserIndex userIndex)
        {
            lock (_connected)
            {
                _connected.Remove(userIndex);
            }
        }

        public Controller(UserIndex userIndex)
        {
            _userIndex = userIndex;
        }

        public bool IsConnected
        {
            get
            {
                lock (_connected)
                {
                    return _connected.ContainsKey(_userIndex);
                }
            }
        }

        /// <summary>The slot's current gamepad; throws when no pad is connected.</summary>
        public State GetState()
        {
            lock (_connected)
            {
                Gamepad gamepad;
                if (!_connected.TryGetValue(_userIndex, out gamepad))
                {
                    throw new XInputException("The device is not connected.");
                }
                return new State(gamepad);
            }
        }
    }

    public struct State
    {
        internal State(Gamepad gamepad)
        {
            Gamepad = gamepad;
        }

        public Gamepad Gamepad { get; }
    }

    /// <summary>
    /// Buttons, triggers (0 to 255) and thumbsticks (-32768 to 32767) of a pad.
    /// </summary>
    public struct Gamepad
    {
        public GamepadButtonFlags Buttons { get; set; }
        public byte LeftTrigger { get; set; }
        public byte RightTrigger { get; set; }
        public short LeftThumbX { get; set; }
        public short LeftThumbY { get; set; }
        public short RightThumbX { get; set; }
        public short RightThumbY { get; set; }
    }

    [Flags]
    public enum GamepadButtonFlags
    {
        DPadUp = 0x1,
        DPadDown = 0x2,
        DPadLeft = 0x4,
        DPadRight = 0x8,
        Start = 0x10,
        Back = 0x20,
        LeftThumb = 0x40,
        RightThumb = 0x80,
        LeftShoulder = 0x100,
        RightShoulder = 0x200,
        A = 0x1000,
        B = 0x2000,
        X = 0x4000,
        Y = 0x8000
    }

    public enum UserIndex
    {
        One = 0
    }

    /// <summary>A failed XInput call.</summary>
    public class XInputException : Exception
    {
        public XInputException(string message)
            : base(message)
        {
        }
    }
}

using System;
using Joystix_Pro.Enums;

namespace Joystix_Pro.Containers
{
    /// <summary>
    /// A held or toggled button in the mode it was pressed in; equal when all three fields are.
    /// </summary>
    public class KeyItemAndControllerButton : IComparable<KeyItemAndControllerButton>
    {
        public ControllerButtons ControllerButton { get; set; }
        public int Mode { get; set; }
        public bool Long { get; set; }

        public int CompareTo(KeyItemAndControllerButton other)
        {
            if (other == null)
                return 1;
            int result = ControllerButton.CompareTo(other.ControllerButton);
            if (result == 0)
                result = Mode.CompareTo(other.Mode);
            return result != 0 ? result : Long.CompareTo(other.Long);
        }

        public override bool Equals(object obj)
        {
            return CompareTo(obj as KeyItemAndControllerButton) == 0;
        }

        public override int GetHashCode()
        {
            return ((int)ControllerButton * 31 + Mode) * 2 + (Long ? 1 : 0);
        }
    }
}

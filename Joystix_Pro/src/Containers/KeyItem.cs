/*
 * Describes one key binding: a virtual key with an ordered list of modifier keys, plus optional
 * mouse-wheel, mode, text and mouse-speed settings. Equality, the == operator, CompareTo and the
 * hash look only at Key and Modifiers, so items differing only in the other settings count as
 * equal. Modifiers are compared in order, so the same keys in another order make a different item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Joystix_Pro.Enums;

namespace Joystix_Pro.Containers
{
    public class KeyItem : IComparable<KeyItem>
    {
        public VirtualKeyCode Key { get; set; }
        public MouseWheel? MouseWheelMove { get; set; }
        public int? Mode { get; set; }
        public bool Texter { get; set; } = false;
        public List<VirtualKeyCode> Modifiers { get; set; }
        public decimal? ReduceMouseSpeed { get; set; }

        public KeyItem()
        {
            // Starts empty so HasModifiers can read Count, though the public setter can replace
            // the list.
            Modifiers = new List<VirtualKeyCode>();
        }

        public bool HasModifiers()
        {
            return Modifiers.Count > 0;
        }

        public int CompareTo(KeyItem other)
        {
            // Returns only 0 or -1, so it acts as an equality test rather than an ordering, and ==
            // relies on it.
            if (other.Key == Key && other.Modifiers.SequenceEqual(Modifiers))
                return 0;
            return -1;
        }

        public override string ToString()
        {
            StringBuilder messageString = new StringBuilder();
            if (Modifiers != null && Modifiers.Count > 0)
            {
                messageString.Append("(");
                foreach (VirtualKeyCode modifier in Modifiers)
                {
                    messageString.Append(modifier + ", ");
                }
                // Drops the trailing ", " left by the last modifier, so modifiers M1, M2 with key
                // K give "(M1, M2)K".
                messageString.Length -= 2;
                messageString.Append(")");
            }
            messageString.Append(Key);
            return messageString.ToString();
        }

        public static bool operator ==(KeyItem a, KeyItem b)
        {
            if (Object.ReferenceEquals(a, b))
                return true;

            if ((object)a == null || (object)b == null)
                return false;

            return a.CompareTo(b) == 0;
        }

        public static bool operator !=(KeyItem a, KeyItem b)
        {
            return !(a == b);
        }

        public bool Equals(KeyItem other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;


            // Equals(object, object) here also treats two null Modifiers lists as matching.
            return Equals(other.Key, Key) && (Equals(other.Modifiers, Modifiers) ||
                other.Modifiers != null && Modifiers != null && other.Modifiers.SequenceEqual(Modifiers));
        }

        public override bool Equals(Object obj)
        {
            if (obj is null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The exact type check means an instance of a subclass is never equal to a KeyItem.
            if (obj.GetType() != typeof(KeyItem))
                return false;
            return Equals((KeyItem)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Folds the modifiers in order to match the ordered comparison, and unchecked lets
                // the multiplications wrap on overflow instead of throwing.
                return (Key.GetHashCode() * 397) ^ (Modifiers != null ? Modifiers.Aggregate(0, (hash, modifier) => hash * 397 ^ (int)modifier) : 0);
            }
        }
    }
}

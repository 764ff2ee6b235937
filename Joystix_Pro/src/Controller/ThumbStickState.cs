/*
 * Holds one thumbstick reading: its position, an optional angle and an optional zone. GetButtons
 * turns the zone into one or two button values, so each of eight zones maps to a single direction
 * or to the diagonal between two neighbours. The equality operators, both Equals overloads and
 * GetHashCode all compare the same three values, which lets readings be compared to see whether a
 * stick has changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Joystix_Pro.Enums;
using SlimDX;

namespace Joystix_Pro.Controller
{
    public class ThumbStickState
    {
        public double? Degree { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)]  set; }
        public int? Zone { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)]  set; }
        public Vector2 Position { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)]  set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ControllerButtons> GetButtons(ThumbSticks stick)
        {
            var intVersionOfButtonList = new List<int>();
            // A null Zone or any value outside 0 to 7 matches no case and yields an empty list, so
            // a centred stick reports no buttons; even zones give one value and odd zones give the
            // two values of their neighbours.
            switch (Zone)
            {
                case 0:
                    intVersionOfButtonList.Add(21);
                    break;
                case 1:
                    intVersionOfButtonList.Add(21);
                    intVersionOfButtonList.Add(22);
                    break;
                case 2:
                    intVersionOfButtonList.Add(22);
                    break;
                case 3:
                    intVersionOfButtonList.Add(22);
                    intVersionOfButtonList.Add(23);
                    break;
                case 4:
                    intVersionOfButtonList.Add(23);
                    break;
                case 5:
                    intVersionOfButtonList.Add(23);
                    intVersionOfButtonList.Add(20);
                    break;
                case 6:
                    intVersionOfButtonList.Add(20);
                    break;
                case 7:
                    intVersionOfButtonList.Add(20);
                    intVersionOfButtonList.Add(21);
                    break;
            }

            // The left stick's values sit four below the right stick's, e.g. zone 3 gives 22 and
            // 23 for the right stick and 18 and 19 for the left.
            if (stick == ThumbSticks.Left)
                intVersionOfButtonList = intVersionOfButtonList.Select(i => i - 4).ToList();

            // Each int is cast straight to ControllerButtons, so these numbers must stay in step
            // with that enum's values.
            return intVersionOfButtonList.Select(intVersionOfButton => (ControllerButtons)intVersionOfButton).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            var stb = new StringBuilder();
            stb.Append(" Position: ");
            stb.Append(Position.X);
            stb.Append(" ");
            stb.Append(Position.Y);
            stb.Append(" Degree: ");
            // A null Degree or Zone appends nothing, leaving the label with no value after it.
            stb.Append(Degree);
            stb.Append(" Zone: ");
            stb.Append(Zone);

            return stb.ToString();
        }

        /// <summary>
        /// Compares X and Y one by one and the nullable Degree and Zone with lifted equality, where
        /// two nulls count as equal and a null never equals a value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(ThumbStickState a, ThumbStickState b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, b))
                return true;

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
                return false;

            // Return true if the fields match:
            return a.Position.X == b.Position.X &&
                   a.Position.Y == b.Position.Y &&
                   (a.Degree == b.Degree) &&
                   (a.Zone == b.Zone);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(ThumbStickState a, ThumbStickState b)
        {
            return !(a == b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(ThumbStickState other)
        {
            if (ReferenceEquals(other, null))
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Degree and Zone use Nullable.Equals, which also treats two nulls as equal and a null
            // against a value as unequal.
            return other.Degree.Equals(Degree) && other.Zone.Equals(Zone) && other.Position.Equals(Position);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // The exact type check means an instance of a derived class never equals a
            // ThumbStickState.
            if (obj.GetType() != typeof(ThumbStickState))
                return false;

            return Equals((ThumbStickState)obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // A null Degree or Zone adds 0, so a null Zone and Zone 0 hash alike; that is allowed
            // because the Equals methods still tell them apart.
            var hashCode = (Degree.HasValue ? Degree.Value.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Zone.HasValue ? Zone.Value : 0);
            hashCode = (hashCode * 397) ^ Position.GetHashCode();
            return hashCode;
        }
    }
}

using System;
using SlimDX;

namespace Joystix_Pro.ExtensionMethods
{
    /// <summary>
    /// Stick arithmetic: positions are normalised to -1..1 with positive Y pointing down.
    /// </summary>
    public static class VectorExtensions
    {
        /// <summary>
        /// Offsets the raw reading by the resting position and scales it by range, each axis
        /// clamped to -1..1.
        /// </summary>
        public static Vector2 Normalize(this Vector2 raw, Vector2 centre, int range)
        {
            return new Vector2(Clamp((raw.X - centre.X) / range), Clamp((raw.Y - centre.Y) / range));
        }

        /// <summary>
        /// Positions inside the dead zone become zero; the rest is rescaled so that the edge of
        /// the dead zone is 0 and max is 1.
        /// </summary>
        public static Vector2 CorrectForCircularDeadZone(this Vector2 position, float deadZone, float max)
        {
            float length = position.Length();
            if (length <= deadZone || length == 0)
                return new Vector2(0, 0);

            float scaled = (Math.Min(length, max) - deadZone) / (max - deadZone);
            return new Vector2(position.X / length * scaled, position.Y / length * scaled);
        }

        /// <summary>
        /// The angle in degrees from 0 to 360: 0 is right, 90 down, 180 left and 270 up.
        /// </summary>
        public static double GetDegree(this Vector2 position, double max)
        {
            double degree = Math.Atan2(position.Y / max, position.X / max) * 180d / Math.PI;
            return degree < 0 ? degree + 360d : degree;
        }

        /// <summary>
        /// Eight 45 degree zones centred on the directions: 0 right, 2 down, 4 left, 6 up. No
        /// angle gives no zone.
        /// </summary>
        public static int? GetZone(this double? degree)
        {
            if (!degree.HasValue)
                return null;
            return (int)Math.Floor((degree.Value + 22.5d) / 45d) % 8;
        }

        private static float Clamp(float value)
        {
            return Math.Max(-1f, Math.Min(1f, value));
        }
    }
}

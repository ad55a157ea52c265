using System.Globalization;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Maths helpers.
    /// </summary>
    public static class Maths
    {
        /// <summary>
        /// Moves current toward target by at most maxDelta, without passing it.
        /// </summary>
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (System.Math.Abs(target - current) <= maxDelta)
            {
                return target;
            }
            return current + System.Math.Sign(target - current) * maxDelta;
        }
    
        /// <summary>
        /// Reads a point written as iOS writes one: "{x, y}".
        /// </summary>
        public static Vector2 Vector2FromiOSString(string text)
        {
            string[] parts = text.Trim().TrimStart('{').TrimEnd('}').Split(',');
            return new Vector2(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture));
        }
    }
}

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
    }
}

namespace Utils
{
    /// <summary>
    /// Random numbers, safe from any thread.
    /// </summary>
    public static class Random
    {
        /// <summary>
        /// From min up to but not including max.
        /// </summary>
        public static int RandomInt(int min, int max)
        {
            return System.Random.Shared.Next(min, max);
        }
    }
}

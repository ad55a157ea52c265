namespace GameData
{
    /// <summary>
    /// Game data settings.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// When set, playthroughs upload with seed 0, so debug players all meet.
        /// </summary>
        public const bool kDebugGetParsePlayersWithZeroSeed = false;
    }
}

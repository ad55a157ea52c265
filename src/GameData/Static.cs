namespace GameData
{
    /// <summary>
    /// The game's data, made once; the game sets the clock and the seed on it.
    /// </summary>
    public static class Static
    {
        public static IGameData gameData { get; } = new GameSession();
        public static IGameRandom random { get; } = new GameRandom();
    }
}

namespace GameData
{
    /// <summary>
    /// The plain game state that Static holds.
    /// </summary>
    public class GameSession : IGameData
    {
        public GameClock clock { get; } = new GameClock();
    }
}

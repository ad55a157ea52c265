namespace GameData
{
    /// <summary>
    /// The state of the game in play.
    /// </summary>
    public interface IGameData
    {
        GameClock clock { get; }
    }
}

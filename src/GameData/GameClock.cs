namespace GameData
{
    /// <summary>
    /// The game's clock, which the game sets as it plays.
    /// </summary>
    public class GameClock
    {
        public Utils.Time currentTime { get; set; }
    }
}

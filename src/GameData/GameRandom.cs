namespace GameData
{
    /// <summary>
    /// The plain seed holder that Static holds.
    /// </summary>
    public class GameRandom : IGameRandom
    {
        public int seedIndex { get; set; }
    }
}

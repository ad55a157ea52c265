namespace GameData
{
    /// <summary>
    /// The game's random seed: players of the same seed share a world.
    /// </summary>
    public interface IGameRandom
    {
        int seedIndex { get; set; }
    }
}

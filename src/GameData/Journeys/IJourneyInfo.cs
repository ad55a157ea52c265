namespace GameData.Journeys
{
    /// <summary>
    /// A journey on a route; a custom one is made by a player rather than shipped with the game.
    /// </summary>
    public interface IJourneyInfo
    {
        string name { get; }
        bool isCustom { get; }
    }
}

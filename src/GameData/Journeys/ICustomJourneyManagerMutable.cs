namespace GameData.Journeys
{
    /// <summary>
    /// Takes custom journeys, such as those on other players' routes.
    /// </summary>
    public interface ICustomJourneyManagerMutable
    {
        void AddCustomJourney(IJourneyInfo journey);
    }
}

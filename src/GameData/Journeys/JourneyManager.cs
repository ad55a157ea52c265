namespace GameData.Journeys
{
    /// <summary>
    /// The journeys a globe knows, the custom ones among them.
    /// </summary>
    public class JourneyManager
    {
        public ICustomJourneyManagerMutable customJourneyManagerMutable { get; } = new CustomJourneyManager();
    }
}

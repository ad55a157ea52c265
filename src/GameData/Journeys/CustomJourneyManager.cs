using System.Collections.Generic;

namespace GameData.Journeys
{
    /// <summary>
    /// Keeps the custom journeys it is given.
    /// </summary>
    public class CustomJourneyManager : ICustomJourneyManagerMutable
    {
        public IList<IJourneyInfo> customJourneys { get; } = new List<IJourneyInfo>();

        public void AddCustomJourney(IJourneyInfo journey)
        {
            customJourneys.Add(journey);
        }
    }
}

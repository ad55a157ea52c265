using GameData.Journeys;

namespace GameViews.Globe
{
    /// <summary>
    /// The view of the globe and the journeys it shows.
    /// </summary>
    public interface IGlobeView
    {
        JourneyManager journeyManager { get; }
    }
}

using GameData.Journeys;
using UnityEngine;

namespace GameViews.Globe
{
    /// <summary>
    /// The scene's globe view, holding its journey manager.
    /// </summary>
    public class GlobeView : MonoBehaviour, IGlobeView
    {
        public JourneyManager journeyManager { get; } = new JourneyManager();
    }
}

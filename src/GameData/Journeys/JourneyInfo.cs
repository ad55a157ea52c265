/*
 * Both values are set once by the constructor and are read-only afterwards.
 */
namespace GameData.Journeys
{
    /// <summary>
    /// A plain journey.
    /// </summary>
    public class JourneyInfo : IJourneyInfo
    {
        public JourneyInfo(string name, bool isCustom)
        {
            this.name = name;
            this.isCustom = isCustom;
        }

        public string name { get; }
        public bool isCustom { get; }
    }
}

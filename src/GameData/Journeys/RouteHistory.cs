using System.Collections.Generic;
using System.Linq;

namespace GameData.Journeys
{
    /// <summary>
    /// The journeys a player has taken, and whether the route crosses the date line.
    /// </summary>
    public class RouteHistory
    {
        public RouteHistory(IList<IJourneyInfo> journeys, bool crossesDateLine)
        {
            this.journeys = journeys;
            this.crossesDateLine = crossesDateLine;
        }

        public IList<IJourneyInfo> journeys { get; }
        public bool crossesDateLine { get; }

        /// <summary>
        /// The journeys as the server keeps them: a list of {"name", "isCustom"}.
        /// </summary>
        public IList<object> parseData => journeys
            .Select(journey => (object)new Dictionary<string, object> { { "name", journey.name }, { "isCustom", journey.isCustom } })
            .ToList();

        public static RouteHistory FromParseData(IList<object> parseData, bool crossesDateLine)
        {
            IList<IJourneyInfo> journeys = parseData
                .Cast<IDictionary<string, object>>()
                .Select(journey => (IJourneyInfo)new JourneyInfo((string)journey["name"], (bool)journey["isCustom"]))
                .ToList();
            return new RouteHistory(journeys, crossesDateLine);
        }
    }
}

using System;
using System.Collections.Generic;
using GameData.Journeys;
using Parse;
using UnityEngine;

namespace GameData.Multiplayer
{
    /// <summary>
    /// A player's trip: the player's own, or another player's read from a playthrough on the
    /// server.
    /// </summary>
    public class Ghost
    {
        public Ghost(RouteHistory routeHistory, Vector2 coordinates, Utils.Time time, bool completedTrip, string playerName)
        {
            this.routeHistory = routeHistory;
            this.coordinates = coordinates;
            this.time = time;
            this.completedTrip = completedTrip;
            this.playerName = playerName;
        }

        /// <summary>
        /// Null for the player's own ghost.
        /// </summary>
        public string parsePlaythroughId { get; private set; }

        public RouteHistory routeHistory { get; }
        public IEnumerable<IJourneyInfo> journeysOnRoute => routeHistory.journeys;
        public Vector2 coordinates { get; }
        public Utils.Time time { get; }
        public bool completedTrip { get; }
        public string playerName { get; }

        /// <summary>
        /// Reads the fields that SaveUploader saves; a missing required field throws.
        /// </summary>
        public static Ghost GhostWithPlaythroughParseObject(ParseObject playthrough)
        {
            IList<object> coordinates = playthrough.Get<IList<object>>("coordinates");
            playthrough.TryGetValue("crossedDateLine", out bool crossesDateLine);
            playthrough.TryGetValue("playerName", out string playerName);
            return new Ghost(
                RouteHistory.FromParseData(playthrough.Get<IList<object>>("routeHistory"), crossesDateLine),
                new Vector2(Convert.ToSingle(coordinates[0]), Convert.ToSingle(coordinates[1])),
                Utils.Time.ForMinutes(playthrough.Get<float>("clockTime")),
                playthrough.Get<bool>("completedTrip"),
                playerName)
            {
                parsePlaythroughId = playthrough.ObjectId
            };
        }
    }
}

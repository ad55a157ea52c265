/*
 * Uploads the player's current playthrough and its incidents to Parse. The playthrough ObjectId is
 * kept in user data. currentPlaythrough lazily builds either a reference from that id or a new
 * "Playthrough" object for the current user, and caches it until StartNewPlaythrough clears both.
 * Uploads write fields onto that object and save it asynchronously. The first successful save
 * stores the assigned ObjectId, and incident uploads wait until that id exists.
 */
using System.Collections.Generic;

using Parse;
using Utils;
using GameData.Journeys;
using UnityEngine;

namespace GameData.Multiplayer.Parse
{
	public class SaveUploader
	{
		private const string kCurrentPlaythroughUserDataLocation = "Multiplayer/Parse/currentplaythroughid";

		public string currentPlaythroughObjectId {
			get {
				return Utils.UserData.ReadString(kCurrentPlaythroughUserDataLocation);
			}
			private set {
				UserData.WriteString(kCurrentPlaythroughUserDataLocation, value);
			}
		}

		ParseObject _currentPlaythroughObj;
		public ParseObject currentPlaythrough {
			get {
				if (_currentPlaythroughObj == null) {
					// A stored id gives a data-less reference to the existing object; with no id,
					// a new object pointing at the current user is created. Either way the ACL is
					// set from defaultACL.
					if (!string.IsNullOrEmpty(currentPlaythroughObjectId))
					{
						_currentPlaythroughObj = ParseObject.CreateWithoutData("Playthrough", currentPlaythroughObjectId);
					}
					else
					{
						_currentPlaythroughObj = ParseObject.Create("Playthrough");
						_currentPlaythroughObj["user"] = ParseUser.CurrentUser;
					}
					_currentPlaythroughObj.ACL = ParseHelpers.defaultACL;
				} 
				return _currentPlaythroughObj;
			}
		}

		public void StartNewPlaythrough()
		{
			_currentPlaythroughObj = null;
			UserData.RemoveEntry(kCurrentPlaythroughUserDataLocation);
			
			var currentUser = ParseUser.CurrentUser;
			// Only a user already saved on the server, with a non-empty ObjectId, and holding a
			// currentPlaythrough key is changed; its save is not awaited.
			if (!string.IsNullOrEmpty(currentUser.ObjectId) &&
			    currentUser.ContainsKey("currentPlaythrough"))
			{
				currentUser.Remove("currentPlaythrough");
				currentUser.SaveAsync();
			}
		}

		void UpdateCurrentPlaythroughObjectWithDetails(IDictionary<string, object> details)
		{
			var currentPlaythrough = this.currentPlaythrough;
			foreach (string key in details.Keys) {
				currentPlaythrough[key] = details[key];
			}
			// Only a save that neither faulted nor was canceled records the id. currentPlaythrough
			// still returns the cached object that was just saved, now holding its ObjectId.
			currentPlaythrough.SaveAsync().ContinueWith( parseResponse => {
				if (parseResponse.IsFaulted)
					ParseHelpers.LogParseResponseErrors(parseResponse);
				else if (!parseResponse.IsCanceled)
					currentPlaythroughObjectId = this.currentPlaythrough.ObjectId;
			});
		}

		#region Upload stuff
		public void UploadUpdatedPlaythrough(Ghost ghost)
		{
			var user = ParseUser.CurrentUser;
			// set user version
			user["version"] = 5;
			// The version and build string are set on the user, with debug fields in debug builds,
			// and saved without waiting for the result.
			user["buildVersion"] = VersionNumber.versionString;

			if (Debug.isDebugBuild)
			{
				user["debug"] = true;
				user["debugDeviceName"] = Application.platform.ToString();
			}

			user.SaveAsync();

			var routeHistory = ghost.routeHistory;
			var coordinates = ghost.coordinates;
			// Coordinates are sent as a two-element float array. gameSeed is 0 when
			// Constants.kDebugGetParsePlayersWithZeroSeed is set, and otherwise the random seed
			// index.
			var details = new Dictionary<string, object>() {
                { "routeHistory", routeHistory.parseData },
                { "coordinates", new float[] { coordinates.x, coordinates.y } },
                { "clockTime", ghost.time.minutes },
                { "completedTrip", ghost.completedTrip },
                { "crossedDateLine", routeHistory.crossesDateLine },
                { "gameSeed", Constants.kDebugGetParsePlayersWithZeroSeed ? 0 : random.seedIndex },
                {"version", 5 },
                {"buildVersion", VersionNumber.versionString}
            };
			
			if (Debug.isDebugBuild)
			{
				details["debug"] = true;
			}

			// Added only when set, so a null name leaves any earlier value on the object
			// unchanged.
			if (ghost.playerName != null)
				details ["playerName"] = ghost.playerName;

			UpdateCurrentPlaythroughObjectWithDetails (details);
		}

		public void UploadIncident(IIncident incident)
		{
			var playthrough = currentPlaythrough;
			// Incidents are uploaded only after a playthrough save has produced a server ObjectId.
			// For example, a brand-new playthrough not yet saved has an empty ObjectId, so its
			// incidents are not uploaded.
			var hasCurrentPlaythrough = !string.IsNullOrEmpty(playthrough?.ObjectId);

			if (hasCurrentPlaythrough) {
				if (incident.isValid) {
					var parseObject = incident.parseObject;
					parseObject["version"] = 5;
					parseObject["playthrough"] = playthrough;
					parseObject.SaveAsync().ContinueWith(parseResponse => {
						if(parseResponse.IsFaulted) {
							ParseHelpers.LogParseResponseErrors(parseResponse);
						}
					});
				}
			}
		}
		#endregion
		
		private static IGameRandom random => Static.random;
	}	
}

/*
 * Fetches multiplayer ghosts and incidents through Parse cloud functions and converts the returned
 * ParseObjects into game objects. A feed refresh calls "refreshFeed" with the clock minutes, the
 * seed index and versions 3 to 5. It then converts incidents and afterwards playthroughs through
 * chains of main-thread continuations, and passes read-only lists to the caller's handler.
 * isRefreshing is set when a refresh starts and cleared wherever the handler is called. Custom
 * journeys found on ghost routes are registered with the globe view's custom journey manager once
 * all ghosts are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

using Newtonsoft.Json.Linq;
using Parse;
using Utils;


using GameData.Journeys;
using GameViews.Globe;
using DalbeVel.Utils.Tasks;

namespace GameData.Multiplayer.Parse
{
	public class MultiplayerDataProvider : MonoBehaviour
	{
		bool _isRefreshing = false;
		public bool isRefreshing {
			get { return _isRefreshing; }
			private set { _isRefreshing = value; }
		}

		#region MonoBehaviour overrides
		public void Awake ()
		{
		}
		/// <summary>
		/// Resets isRefreshing when the component is destroyed, whatever refresh is still pending.
		/// </summary>
		public void OnDestroy ()
		{
			isRefreshing = false;
		}
		#endregion

		/// <summary>
		/// Main way of begining a refresh of data that the multiplayer system can show. It returns ghosts and incidents that are relevant
		/// to the current user (in the current clock time, current game seed and current game version)
		/// The resultHandler is guaranteed to be read only collections - either an array or readonly dictionary
		/// It is also guaranteed not to return null with either results
		/// </summary>
		public void AsyncFetchPlaythroughsAndIncidents (int playthroughCount, int incidentCount, Action<IList<Ghost>, IList<IIncident>> resultHandler)
		{
			isRefreshing = true;
			// The clock is sent as whole minutes through an int cast, alongside the seed index, so
			// the server can match this player's time and seed.
			int gameClock = (int)gameData.clock.currentTime.minutes;
			int gameSeedIndex = Static.random.seedIndex;
			var parameters = new Dictionary<string,object> () {
				{ "incidentLimit", incidentCount },
				{ "playthroughLimit", playthroughCount },
				{ "clockTime", gameClock },
				{ "minVersion", 3 },
				{ "maxVersion", 5 },
				{ "gameSeed", gameSeedIndex }
			};

			ParseCloud.CallFunctionAsync<IDictionary<string,object>> ("refreshFeed", parameters).ContinueWith (parseResponse => {
				try {
					// A faulted call or a null result passes two empty read-only lists, keeping
					// the promise that neither argument is null.
					if (parseResponse.IsFaulted || parseResponse.Result == null) {
						ParseHelpers.LogParseResponseErrors (parseResponse);
						resultHandler (new List<Ghost> ().AsReadOnly (), new List<IIncident> ().AsReadOnly ());
						isRefreshing = false;
					} else {
						IDictionary<string,object> result = parseResponse.Result;
						
						/* Make sure we process the incidents first, then the playthroughs */
						var incidentsTask = AsyncIncidentArrayFromParseObjects(ToParseObjectList (result ["incidents"])).ContinueWithOnMainThread(task => {
							if (task.IsFaulted)
								throw task.Exception;
							
							return task.Result;
						});
						// Waiting here makes the playthrough chain start only after every incident
						// continuation has run.
						incidentsTask.Wait ();

						var playthroughsTask = AsyncGhostArrayFromPlaythroughParseObjects (ToParseObjectList (result ["playthroughs"]));
						var playthroughsContinuationTask = playthroughsTask.ContinueWithOnMainThread (task => {
							if (task.IsFaulted)
								throw task.Exception;

							return task.Result;
						});
						// Waits for ghost conversion, including the final step that registers
						// custom journeys.
						playthroughsTask.Wait ();
							
						// The handler and the flag reset run on the main thread, and a faulted
						// conversion is replaced by an empty list.
						TaskUtils.RunOnMainThread(() =>
						{
							IList<IIncident> finalIncidentsArray = incidentsTask.IsFaulted ? new List<IIncident> () : incidentsTask.Result;
							IList<Ghost> finalPlaythroughArray = playthroughsTask.IsFaulted ? new List<Ghost> () : playthroughsTask.Result;

							resultHandler(finalPlaythroughArray.AsReadOnly (), finalIncidentsArray.AsReadOnly ());
							isRefreshing = false;
						});
					} 
				} catch (Exception) {
					// Any exception lands here, such as a missing "incidents" key or Wait
					// rethrowing a faulted chain. Empty lists are passed and the flag is reset.
					resultHandler (new List<Ghost> ().AsReadOnly (), new List<IIncident> ().AsReadOnly ());
					isRefreshing = false;
					//we don't care about the exception, we just need to reset
				}
			});
		}

		private IList<ParseObject> ToParseObjectList (object result)
		{
			// A non-list result or a non-ParseObject element throws an InvalidCastException, which
			// the refresh's catch handles.
			return ((IList<object>)result).Select (obj => (ParseObject)obj).ToList ();
		}

		/// <summary>
		/// Resolves to null when the ghost has no playthrough id or the fetch fails, otherwise to the
		/// incidents sorted by clockTime.
		/// </summary>
		public Task<IList<IIncident>> AsyncFetchIncidentsForGhost (Ghost ghost)
		{
			var tcs = new TaskCompletionSource<IList<IIncident>> ();
			if (ghost.parsePlaythroughId != null) {
				var parameters = new Dictionary<string, object>() {
                    { "playthroughId", ghost.parsePlaythroughId }
                };
				ParseCloud.CallFunctionAsync<IList<ParseObject>> ("incidentsForPlaythrough", parameters).ContinueWith (parseResponse => {
					// A failed cloud call is logged, and it or a null answer resolves to null.
					if (parseResponse.Status == TaskStatus.RanToCompletion && parseResponse.Result != null) {
						IList<ParseObject> incidentObjects = parseResponse.Result;
						// After a successful conversion the incidents are ordered by clockTime
						// before the task resolves.
						AsyncIncidentArrayFromParseObjects (incidentObjects).ContinueWith (task => {
							if(task.IsFaulted) {
								tcs.SetException(task.Exception);
							}
							IList<IIncident> result = task.Result;
							// sort them
							result = result.OrderBy (incident => incident.clockTime).ToList();

							tcs.SetResult (result);
						});
					} else {
						ParseHelpers.LogParseResponseErrors (parseResponse);
						tcs.SetResult (null);
					}
				});
			} else {
				tcs.SetResult (null);
			}
			return tcs.Task;
		}

		/// <summary>
		/// On success the handler receives the ghost built from the fetched Playthrough. On failure
		/// the error is only logged and the handler is not called.
		/// </summary>
		public void AsyncFetchGhostForPlaythroughId (string playthroughId, Action<Ghost> resultHandler)
		{
			ParseObject.CreateWithoutData ("Playthrough", playthroughId).FetchAsync ().ContinueWith (parseResponse => {
				ParseObject result = parseResponse.Status == TaskStatus.RanToCompletion ? parseResponse.Result : null;
				if (result != null) {
					var ghost = Ghost.GhostWithPlaythroughParseObject (result);
					resultHandler (ghost);
				} else {
					ParseHelpers.LogParseResponseErrors (parseResponse);
				}
			});
		}

		static IGameData gameData => Static.gameData;

		/// <summary>
		/// Chains one main-thread continuation per object, all appending to the single list created
		/// by Task.FromResult. An object whose conversion throws is logged with its ObjectId and
		/// skipped. An empty input returns the already completed empty list.
		/// </summary>
		Task<IList<IIncident>> AsyncIncidentArrayFromParseObjects (IList<ParseObject> incidentObjects)
		{
			// iterate through incidentobjects
			// these objects are from parse
			// -> create final incident class from these types
			
			Task<IList<IIncident>> chainedTask = Task.FromResult<IList<IIncident>>(new List<IIncident>());
			foreach (ParseObject incidentObject in incidentObjects)
			{
				chainedTask = chainedTask.ContinueWithOnMainThread(task =>
				{
					// Rethrowing passes an earlier fault down the chain, so the final task faults.
					if (task.IsFaulted)
						throw task.Exception;
				
					var incidents = task.Result;
					IIncident incident = null;
					try 
					{
						incident = ParseIncident.IncidentWithParseObject(incidentObject);
					}
					catch (Exception p)
					{
						Debug.LogWarning("Ignoring Parse Incident " + incidentObject.ObjectId + " due to parse error: " + p);
					}

					if (incident != null)
					{
						incidents.Add(incident);
					}

					return task.Result;
				});
			}
			return chainedTask;
		}

		/// <summary>
		/// Accumulator passed along the ghost chain so that ghosts and the custom journeys found on
		/// their routes travel together.
		/// </summary>
		private class GhostReadData {
			public IList<Ghost> ghosts { get; } = new List<Ghost>();
			public IList<IJourneyInfo> customJourneys { get; } = new List<IJourneyInfo>();
		}

		/// <summary>
		/// Uses the same chaining as the incident conversion, but starts from Task.Run. Each step
		/// converts one playthrough, collects its custom journeys and skips failures with a
		/// warning. A last step registers the collected journeys and resolves to the ghost list. An
		/// empty input returns a completed empty list and never touches the manager.
		/// </summary>
		Task<IList<Ghost>> AsyncGhostArrayFromPlaythroughParseObjects (IList<ParseObject> playthroughObjects)
		{
			if (playthroughObjects.Count > 0) {
				Task<GhostReadData> chainedTask = Task.Run(() => new GhostReadData());
				foreach (ParseObject currPlaythroughObject in playthroughObjects) {
					// The continuation captures this local rather than the loop variable.
					ParseObject currPlaythroughObjectCopyRef = currPlaythroughObject;
					chainedTask = chainedTask.ContinueWithOnMainThread (task =>
					{
						if (task.IsFaulted)
							throw task.Exception;
						
						var data = task.Result;
						Ghost ghost = null;
						try {
							ghost = Ghost.GhostWithPlaythroughParseObject (currPlaythroughObjectCopyRef);
							if (ghost != null) {
								foreach (IJourneyInfo jInfo in ghost.journeysOnRoute) {
									if (jInfo.isCustom) {
										data.customJourneys.Add (jInfo);
									}
								}
								data.ghosts.Add (ghost);
							}
						} catch (Exception e) {
							Debug.LogWarning (string.Format ("Error reading multiplayer Ghost {0} from server: {1}", currPlaythroughObjectCopyRef, e));
						}
						return data;
					});
				}

				return chainedTask.ContinueWithOnMainThread(task =>
				{
					if (task.IsFaulted)
						throw task.Exception;
					
					var data = task.Result;
					foreach (IJourneyInfo jInfo in data.customJourneys)
					{
						customJourneyManager.AddCustomJourney(jInfo);
					}
					return data.ghosts;
				});
			}
			else
				return Task.FromResult<IList<Ghost>>(new List<Ghost>());
		}
		
		private static IGlobeView globeView {
			get {
				return GameViews.Static.globeView;
			}
		}
		/// <summary>
		/// Null when there is no globe view; otherwise the globe view journey manager's mutable
		/// custom journey manager.
		/// </summary>
		private static ICustomJourneyManagerMutable customJourneyManager {
			get {
				if (globeView == null)
					return null;
				return globeView.journeyManager.customJourneyManagerMutable;
			}
		}
	}
}

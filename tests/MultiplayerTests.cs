/*
 * These tests run sign-in, playthrough upload, incident upload and the multiplayer feed against a
 * Parse client. The constructor gives each test a fresh persistent data path for stored
 * credentials and ids, a main-thread dispatcher so continuations run during Frames, and a fixed
 * seed index. Work completes partly on pool threads and partly in frames, so tests poll with
 * Until. ParseClient.Reset cuts the backend mid-flow to check that every operation still ends,
 * with null, empty results or logged errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DalbeVel.Utils.Tasks;
using GameData;
using GameData.Journeys;
using GameData.Multiplayer;
using GameData.Multiplayer.Parse;
using GameViews.Globe;
using Parse;
using UnityEngine;
using Xunit;

public class MultiplayerTests : SceneTest
{
    private const string kPlaythroughIdLocation = "Multiplayer/Parse/currentplaythroughid";

    public MultiplayerTests()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        ParseClient.Initialize("app", "key");
        Add<UnityMainThreadTaskDispatcher>("Dispatcher");
        // Seed index 7 is what the uploaded playthrough later records as gameSeed.
        Static.random.seedIndex = 7;
    }

    /// <summary>Runs frames until the work on other threads and the main thread is done.</summary>
    private static void Until(Func<bool> done)
    {
        // Gives up after at most 400 frames, each followed by up to 5 ms of spinning, and then the
        // final assertion fails the test.
        for (int i = 0; i < 400 && !done(); i++)
        {
            Frames(1);
            SpinWait.SpinUntil(done, 5);
        }
        Assert.True(done());
    }

    /// <summary>Runs the work and returns the errors logged, from any thread, while it ran.</summary>
    private static List<string> ErrorsLoggedDuring(Action<List<string>> work)
    {
        var errors = new List<string>();
        // Logging can happen on pool threads, so adds are locked and callers lock the list to read
        // it. The handler is removed in finally so later tests' errors never land here.
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Error) lock (errors) errors.Add(text); };
        Application.logMessageReceived += log;
        try
        {
            work(errors);
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
        return errors;
    }

    private static ParseObject Fetch(string className, string id)
    {
        // Blocks the test thread on the fetch and returns the object with its saved fields.
        return ParseObject.CreateWithoutData(className, id).FetchAsync().Result;
    }

    private static Ghost OwnGhost()
    {
        // The route holds one normal and one custom journey, and only the custom one is expected
        // to be registered by the feed. Coordinates (1.5, -2) and 90 minutes are checked again
        // after upload.
        var journeys = new List<IJourneyInfo> { new JourneyInfo("London-Paris", false), new JourneyInfo("Home-Moon", true) };
        return new Ghost(new RouteHistory(journeys, true), new Vector2(1.5f, -2f), Utils.Time.ForMinutes(90), false, "Ann");
    }

    /// <summary>A signed-in player whose ghost is uploaded.</summary>
    private static SaveUploader Uploaded()
    {
        new ParseUser { Username = "ann", Password = "secret" }.SignUpAsync().Wait();
        var uploader = new SaveUploader();
        uploader.UploadUpdatedPlaythrough(OwnGhost());
        // Uploading is asynchronous, and the object id is set only once the save has finished.
        Until(() => uploader.currentPlaythroughObjectId != null);
        return uploader;
    }

    private static IIncident Incident(string text, int clockTime)
    {
        ParseObject incident = ParseObject.Create("Incident");
        incident["text"] = text;
        // The coordinate string is expected back as Vector2 (3.5, -1) when incidents are read.
        incident["coordinates"] = "{3.5, -1}";
        incident["clockTime"] = clockTime;
        return ParseIncident.IncidentWithParseObject(incident);
    }

    [Fact]
    public void SignInCreatesAnAccountOnceAndSignsItInFromTheStoredCredentials()
    {
        int loggedIn = 0;
        // The counter is incremented atomically, so it stays correct whichever thread raises the
        // event.
        EventHandler<DynamicEvent.Args> listener = (src, args) => Interlocked.Increment(ref loggedIn);
        DynamicEvent.AddListener("MultiplayerLoggedIn", listener);
        try
        {
            // With the client reset, InitiateLogin neither starts nor completes a login and stores
            // no credentials.
            ParseClient.Reset();
            AutomaticUserCreation.InitiateLogin();
            Assert.False(AutomaticUserCreation.loginInProgress || AutomaticUserCreation.isLoggedIn);
            Assert.Null(Utils.UserData.ReadString("Multiplayer/Parse/user_credentials.json"));

            ParseClient.Initialize("app", "key");
            AutomaticUserCreation.InitiateLogin();
            // The first login creates a user whose name starts with UNITY_ and writes its
            // credentials to user data.
            Until(() => !AutomaticUserCreation.loginInProgress);
            Assert.True(AutomaticUserCreation.isLoggedIn);
            ParseUser first = ParseUser.CurrentUser;
            Assert.StartsWith("UNITY_", first.Username);
            Assert.Contains(first.Username, Utils.UserData.ReadString("Multiplayer/Parse/user_credentials.json"));

            // Logging in again after logout reuses the stored credentials. The result is the same
            // id and name, one user in the backend, and the event raised twice in all.
            AutomaticUserCreation.LogOut();
            Assert.False(AutomaticUserCreation.isLoggedIn);
            AutomaticUserCreation.InitiateLogin();
            Until(() => !AutomaticUserCreation.loginInProgress);
            Assert.Equal((first.ObjectId, first.Username), (ParseUser.CurrentUser.ObjectId, ParseUser.CurrentUser.Username));
            Assert.Equal(2, loggedIn);
            Assert.Single(ParseUser.Query.FindAsync().Result);

            // The backend going away ends a sign-in, whether it fails the query or the logout first.
            AutomaticUserCreation.LogOut();
            AutomaticUserCreation.InitiateLogin();
            ParseClient.Reset();
            Until(() => !AutomaticUserCreation.loginInProgress);
            ParseClient.Initialize("app", "key");
            new ParseUser { Username = "ann", Password = "secret" }.SignUpAsync().Wait();
            AutomaticUserCreation.InitiateLogin();
            ParseClient.Reset();
            Until(() => !AutomaticUserCreation.loginInProgress);
        }
        finally
        {
            DynamicEvent.RemoveListener("MultiplayerLoggedIn", listener);
        }
    }

    [Fact]
    public void UploadedPlaythroughKeepsTheGhostsFieldsAndItsIdInUserData()
    {
        SaveUploader uploader = Uploaded();
        // The id stored under kPlaythroughIdLocation is how the current playthrough is found
        // again.
        string id = Utils.UserData.ReadString(kPlaythroughIdLocation);
        Assert.Equal(uploader.currentPlaythrough.ObjectId, id);
        ParseObject saved = Fetch("Playthrough", id);
        // Traced from OwnGhost and the constructor: 90 minutes becomes clockTime 90, seed index 7
        // becomes gameSeed 7, completedTrip is false, and crossedDateLine takes the route
        // history's true flag.
        Assert.Equal((90, 7, 5, false, true), (saved.Get<int>("clockTime"), saved.Get<int>("gameSeed"), saved.Get<int>("version"), saved.Get<bool>("completedTrip"), saved.Get<bool>("crossedDateLine")));
        // Coordinates come back from the backend as a list of doubles.
        Assert.Equal(new object[] { 1.5, -2.0 }, saved.Get<IList<object>>("coordinates"));
        Assert.Equal(ParseUser.CurrentUser.ObjectId, saved.Get<ParseObject>("user").ObjectId);
        // Uploading also stamps the current user with this build's version string.
        Assert.Equal(VersionNumber.versionString, Fetch("_User", ParseUser.CurrentUser.ObjectId).Get<string>("buildVersion"));
    }

    [Fact]
    public void IncidentIsDroppedUntilThePlaythroughHasAnIdThenLinkedToIt()
    {
        new ParseUser { Username = "ann", Password = "secret" }.SignUpAsync().Wait();
        var uploader = new SaveUploader();
        IIncident early = Incident("Early", 10);
        // Without a playthrough id the incident is dropped, not queued: it still has no object id
        // after the playthrough is saved.
        uploader.UploadIncident(early);
        Assert.Null(early.parseObject.ObjectId);

        uploader.UploadUpdatedPlaythrough(OwnGhost());
        Until(() => uploader.currentPlaythroughObjectId != null);
        IIncident incident = Incident("Lost luggage", 100);
        uploader.UploadIncident(incident);
        Until(() => incident.parseObject.ObjectId != null);
        ParseObject saved = Fetch("Incident", incident.parseObject.ObjectId);
        Assert.Equal(uploader.currentPlaythroughObjectId, saved.Get<ParseObject>("playthrough").ObjectId);
        Assert.Equal(5, saved.Get<int>("version"));
        Assert.Null(early.parseObject.ObjectId);
    }

    [Fact]
    public void StartNewPlaythroughForgetsTheCurrentOne()
    {
        SaveUploader uploader = Uploaded();
        ParseUser user = ParseUser.CurrentUser;
        // The pointer is set by hand so the test can watch StartNewPlaythrough remove it.
        user["currentPlaythrough"] = uploader.currentPlaythrough;
        user.SaveAsync().Wait();
        // Local ids clear at once, but the pointer leaves the server copy of the user later, hence
        // the polling.
        uploader.StartNewPlaythrough();
        Assert.Null(uploader.currentPlaythroughObjectId);
        Assert.Null(uploader.currentPlaythrough.ObjectId);
        Until(() => !Fetch("_User", user.ObjectId).ContainsKey("currentPlaythrough"));
    }

    [Fact]
    public void FeedHandsOverReadOnlyGhostsAndIncidentsAndRegistersCustomJourneys()
    {
        SaveUploader uploader = Uploaded();
        IIncident incident = Incident("Lost luggage", 100);
        uploader.UploadIncident(incident);
        Until(() => incident.parseObject.ObjectId != null);
        // This playthrough has seed 8 instead of 7, and the feed leaves it out, returning only the
        // uploaded ghost.
        ParseObject otherSeed = ParseObject.Create("Playthrough");
        otherSeed["version"] = 5;
        otherSeed["gameSeed"] = 8;
        otherSeed.SaveAsync().Wait();
        var globe = Add<GlobeView>("Globe");
        var provider = Add<MultiplayerDataProvider>("Provider");

        IList<Ghost> ghosts = null;
        IList<IIncident> incidents = null;
        provider.AsyncFetchPlaythroughsAndIncidents(10, 10, (g, i) => { incidents = i; ghosts = g; });
        Until(() => ghosts != null);
        Assert.False(provider.isRefreshing);
        Assert.Equal(uploader.currentPlaythroughObjectId, ghosts.Single().parsePlaythroughId);
        Assert.Equal("Lost luggage", incidents.Single().text);
        Assert.True(ghosts.IsReadOnly && incidents.IsReadOnly);
        // The fetched ghost's custom journey, Home-Moon, ends up registered with the globe's
        // journey manager.
        var custom = ((CustomJourneyManager)globe.journeyManager.customJourneyManagerMutable).customJourneys;
        Assert.Equal("Home-Moon", custom.Single().name);

        // With the client reset, the fetch still calls back, with empty read-only lists, and logs
        // a NotInitialized error.
        List<string> errors = ErrorsLoggedDuring(_ =>
        {
            ParseClient.Reset();
            ghosts = null;
            provider.AsyncFetchPlaythroughsAndIncidents(10, 10, (g, i) => { incidents = i; ghosts = g; });
            Until(() => ghosts != null);
        });
        Assert.Empty(ghosts);
        Assert.Empty(incidents);
        lock (errors) Assert.Contains("NotInitialized", errors);
    }

    [Fact]
    public void IncidentsForAGhostComeSortedByClockTimeWithoutMalformedOnes()
    {
        SaveUploader uploader = Uploaded();
        // Incidents are uploaded out of order, each waiting for its id so all three are linked to
        // the playthrough.
        foreach (int clockTime in new[] { 300, 100, 200 })
        {
            IIncident incident = Incident("At " + clockTime, clockTime);
            uploader.UploadIncident(incident);
            Until(() => incident.parseObject.ObjectId != null);
        }
        // This incident has a playthrough pointer but no text, coordinates or clock time, and it
        // is left out of the result.
        ParseObject malformed = ParseObject.Create("Incident");
        malformed["playthrough"] = uploader.currentPlaythrough;
        malformed.SaveAsync().Wait();
        var provider = Add<MultiplayerDataProvider>("Provider");

        Ghost ghost = Ghost.GhostWithPlaythroughParseObject(Fetch("Playthrough", uploader.currentPlaythroughObjectId));
        var incidents = provider.AsyncFetchIncidentsForGhost(ghost);
        Until(() => incidents.IsCompleted);
        Assert.Equal(new float[] { 100, 200, 300 }, incidents.Result.Select(i => i.clockTime.minutes));
        Assert.Equal(new Vector2(3.5f, -1f), incidents.Result[0].coordinates);
        // A ghost built locally has no playthrough id, and its result is null.
        Assert.Null(provider.AsyncFetchIncidentsForGhost(OwnGhost()).Result);
        ParseClient.Reset();
        incidents = provider.AsyncFetchIncidentsForGhost(ghost);
        // After a reset the task still finishes within 2 s, with null rather than a fault.
        Assert.True(incidents.Wait(2000));
        Assert.Null(incidents.Result);
    }

    [Fact]
    public void GhostForAPlaythroughIdCarriesTheUploadedValues()
    {
        SaveUploader uploader = Uploaded();
        Ghost read = null;
        var provider = Add<MultiplayerDataProvider>("Provider");
        ErrorsLoggedDuring(errors =>
        {
            // An unknown id never calls back and logs ObjectNotFound. The check locks the list
            // because the error may be logged on another thread.
            provider.AsyncFetchGhostForPlaythroughId("nosuchid", g => read = g);
            Until(() => { lock (errors) return errors.Contains("ObjectNotFound"); });
        });
        Assert.Null(read);
        provider.AsyncFetchGhostForPlaythroughId(uploader.currentPlaythroughObjectId, g => read = g);
        Until(() => read != null);
        Ghost own = OwnGhost();
        Assert.Equal(uploader.currentPlaythroughObjectId, read.parsePlaythroughId);
        // The uploaded ghost reads back with its coordinates, time, trip flag, player name,
        // date-line flag and journeys unchanged.
        Assert.Equal((own.coordinates, own.time.minutes, own.completedTrip, own.playerName, true), (read.coordinates, read.time.minutes, read.completedTrip, read.playerName, read.routeHistory.crossesDateLine));
        Assert.Equal(own.journeysOnRoute.Select(j => (j.name, j.isCustom)), read.journeysOnRoute.Select(j => (j.name, j.isCustom)));
    }
}

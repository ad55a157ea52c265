/*
 * Checks the analytics start-up path. Two initializer copies leave a single analytics object that
 * survives a scene load. The helper records a start-up screen after one frame and the build-info
 * events after the next. The user's opt-out is kept in player prefs. Each test builds its prefab
 * at run time through Host.CreateAsset, so no asset files are needed.
 */
using System.Linq;
using System.Reflection;
using Strobotnik.GUA;
using UnityEngine;
using Xunit;

public class AnalyticsTests : SceneTest
{
    private static GameObject AnalyticsPrefab()
    {
        var prefab = Host.CreateAsset("GA");
        prefab.AddComponent<GoogleAnalyticsHelper>();
        return prefab;
    }

    [Fact]
    public void InitializersMakeOneAnalyticsObjectKeptAcrossSceneLoads()
    {
        var initializerPrefab = Host.CreateAsset("Initializer");
        var initializer = initializerPrefab.AddComponent<GoogleAnalyticsInitializer>();
        // The prefab field is private, so it is set through reflection before the initializer is
        // cloned.
        typeof(GoogleAnalyticsInitializer).GetField("_googleAnalyticsPrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(initializer, AnalyticsPrefab());
        Object.Instantiate(initializerPrefab);
        // The second clone is deliberate: the Single call below proves it makes no further
        // analytics object.
        Object.Instantiate(initializerPrefab);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Next");
        var analytics = Object.FindObjectsOfType<GoogleAnalytics>().Single();
        Assert.Equal("GoogleAnalytics", analytics.name);
        Assert.Null(Object.FindObjectOfType<GoogleAnalyticsInitializer>());
    }

    [Fact]
    public void HelperReportsTheBuildOnStartup()
    {
        var analytics = Object.Instantiate(AnalyticsPrefab()).GetComponent<Analytics>();
        Assert.Equal(VersionNumber.versionString, analytics.appVersion);
        // The start-up screen appears only after the first frame, and the BuildInfo events only
        // after the second.
        Frames(1);
        Assert.Same(analytics, Analytics.Instance);
        Assert.Equal(new[] { "Game Startup" }, analytics.screens);
        Assert.Empty(analytics.events);
        Frames(1);
        Assert.Equal(new[] { "versionString", "version", "buildGUID", "buildType", "platformString", "platform" }, analytics.events.Select(e => e.action));
        Assert.All(analytics.events, e => Assert.Equal(("BuildInfo", -1L), (e.category, e.value)));
        Assert.Equal(("buildGUID", "None"), (analytics.events[2].action, analytics.events[2].label));
        var custom = UnityEngine.Analytics.Analytics.customEvents.Single();
        Assert.Equal("BuildInfo", custom.name);
        // The Unity Analytics custom event must carry the same labels as the six events, in the
        // same order.
        Assert.Equal(analytics.events.Select(e => e.label), custom.data.Values.Cast<string>());
    }

    [Fact]
    public void OptingOutHoldsInPlayerPrefsAndKeepsNoEvent()
    {
        GoogleAnalyticsHelper.analyticsEnabled = false;
        Assert.False(GoogleAnalyticsHelper.analyticsEnabled);
        // Turning analytics off is read back from player prefs as the user opt-out flag.
        Assert.True(Analytics.getPlayerPref_disableAnalyticsByUserOptOut());
        var analytics = Object.Instantiate(AnalyticsPrefab()).GetComponent<Analytics>();
        Frames(2);
        Assert.Empty(analytics.screens);
        Assert.Empty(analytics.events);
        GoogleAnalyticsHelper.analyticsEnabled = true;
        Analytics.changeScreen("Menu");
        Assert.Equal(new[] { "Menu" }, analytics.screens);
    }
}

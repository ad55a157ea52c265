/*
 * Reports build and platform details to analytics at startup. Awake gets the analytics component
 * and sets the app version. Start marks the startup screen, waits one frame, then sends six build
 * fields both as analytics system-info events and as a single Unity Analytics custom event. A
 * static property maps a user's enable choice onto the stored opt-out preference.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(GoogleAnalytics))]
public class GoogleAnalyticsHelper : MonoBehaviour 
{
    public static bool analyticsEnabled
    {
        // The preference stores opt-out, so both the setter and the getter negate it.
        set { Strobotnik.GUA.Analytics.setPlayerPref_disableAnalyticsByUserOptOut(!value); }
        get { return !Strobotnik.GUA.Analytics.getPlayerPref_disableAnalyticsByUserOptOut(); }
    }


    Strobotnik.GUA.Analytics _analytics;


	void Awake()
	{
        // Fetched as the base Analytics type, which the required GoogleAnalytics component derives
        // from.
        _analytics = GetComponent<Strobotnik.GUA.Analytics>();

        // Set app version
        string appVersion = VersionNumber.versionString;
        Debug.Log("Google Analytics detected app version " + appVersion);

        // Set in Awake so the version is in place before Start sends any events.
        _analytics.appVersion = appVersion;
	}

	System.Collections.IEnumerator Start () 
    {
        // Set initialized screen
        if (Strobotnik.GUA.Analytics.Instance != null)
            Strobotnik.GUA.Analytics.changeScreen("Game Startup");

        Debug.Log("Google Universal Analytics Initialised.");

        // Waits one frame before gathering and sending build info.
        yield return null;

        string versionString = VersionNumber.versionString;
        string version = Application.version;
        // An empty or null GUID is reported as "None".
        string buildGUID = Application.buildGUID.IsNullOrEmpty() ? "None" : Application.buildGUID;
        string buildType = VersionNumber.buildType.ToString();
        string platformString = VersionNumber.platformString;
        string platform = Application.platform.ToString();

        string eventCategory = "BuildInfo";
        _analytics.sendSystemInfoEvent(eventCategory, "versionString", versionString, -1);
        _analytics.sendSystemInfoEvent(eventCategory, "version", version, -1);
        _analytics.sendSystemInfoEvent(eventCategory, "buildGUID", buildGUID, -1);
        _analytics.sendSystemInfoEvent(eventCategory, "buildType", buildType, -1);
        _analytics.sendSystemInfoEvent(eventCategory, "platformString", platformString, -1);
        _analytics.sendSystemInfoEvent(eventCategory, "platform", platform, -1);

        // Sends the same six fields to Unity Analytics as one event.
        UnityEngine.Analytics.Analytics.CustomEvent(eventCategory, new Dictionary<string, object>
            {
                { "versionString", versionString },
                { "version", version },
                { "buildGUID", buildGUID },
                { "buildType", buildType },
                { "platformString", platformString },
                { "platform", platform }
            });

	}
}

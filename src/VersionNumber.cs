/*
 * In debug builds, shows a grey build label in the bottom-left corner for displayDuration seconds
 * after Awake. The label text is built once per run from the application version, a build-type
 * suffix, a platform name, a DEBUG marker and the build GUID, then cached in a static field.
 * buildType always returns BuildType.Steam, so the suffix is always "s".
 */
using UnityEngine;

public class VersionNumber : MonoBehaviour
{
    public float displayDuration = 10.0f;

    private float _remainingDisplayDuration;

    void Awake()
    {
        // Clamping here means a negative duration behaves like zero and the label never shows.
        _remainingDisplayDuration = Mathf.Max(displayDuration, 0.0f);
    }

    void OnValidate()
    {
        // Keeps the inspector value from going negative.
        displayDuration = Mathf.Max(displayDuration, 0.0f);
    }

    void OnGUI()
    {
        if (Debug.isDebugBuild)
        {
            if (_remainingDisplayDuration > 0.0f)
            {
                GUI.contentColor = Color.gray;
                // The label sits 30 pixels above the bottom of the screen and is 500 wide.
                GUI.Label(new Rect(10, Screen.height - 30, 500, 30), "Build: " + versionString);
            }
        }
    }

    void Update()
    {
        // The countdown uses scaled frame time, so it stalls while Time.timeScale is 0 and stops
        // at zero, which hides the label.
        _remainingDisplayDuration = Mathf.Max(_remainingDisplayDuration - Time.deltaTime, 0.0f);
    }

    private static string _versionNumberString;
    public static string versionString
    {
        get
        {
            // The string is static, so it is built on the first read and shared by every instance
            // afterwards.
            if (_versionNumberString == null)
            {
                _versionNumberString = calcVersionNumberString;
            }
            return _versionNumberString;
        }
    }

    public static BuildType buildType
    {
        get { return BuildType.Steam; }
    }

    public static string buildTypeAppendString
    {
        get
        {
            switch (buildType)
            {
                case BuildType.Standard: return "";
                case BuildType.Steam:    return "s";
                case BuildType.GoGGalaxy:return "g";
                case BuildType.AppStore: return "a";
                default:                 return "u";
            }
        }
    }

    public static string platformString
    {
        get
        {
            switch(Application.platform)
            {
                case RuntimePlatform.OSXEditor:  return "macOSEditor";
                case RuntimePlatform.WindowsEditor: return "WinEditor";
                case RuntimePlatform.WindowsPlayer: return "Win";
                case RuntimePlatform.OSXPlayer: return "macOS";
                // Any platform not listed, including other players, reports Unknown.
                default: return "Unknown";
            }
        }
    }

    private static string calcVersionNumberString
    {
        get
        {
            // Version 1.2 in a Windows debug player gives "1.2s Win DEBUG" followed by a space and
            // the GUID. In a non-debug build the marker is empty, leaving two spaces before the
            // GUID.
            return Application.version + buildTypeAppendString + " " + platformString + " " +  (Debug.isDebugBuild ? "DEBUG" : "") + " "  + Application.buildGUID;
        }
    }
}

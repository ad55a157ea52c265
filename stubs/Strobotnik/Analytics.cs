// Stand-in for Strobotnik's Google Universal Analytics plug-in (an analytics service): it sends
// nothing anywhere, and keeps the screens and events it is given for the host to read.
using System.Collections.Generic;
using UnityEngine;

namespace Strobotnik.GUA
{
    public class Analytics : MonoBehaviour
    {
        private const string kOptOutPref = "GUA-DisableAnalyticsByUserOptOut";

        public bool enabledByDefault = true;
        public string appVersion;

        public readonly List<string> screens = new List<string>();
        public readonly List<(string category, string action, string label, long value)> events = new List<(string, string, string, long)>();

        public static Analytics Instance { get; private set; }

        private bool isSending => enabledByDefault && !getPlayerPref_disableAnalyticsByUserOptOut();

        public static void setPlayerPref_disableAnalyticsByUserOptOut(bool disable)
        {
            PlayerPrefs.SetInt(kOptOutPref, disable ? 1 : 0);
            PlayerPrefs.Save();
        }

        public static bool getPlayerPref_disableAnalyticsByUserOptOut() => PlayerPrefs.GetInt(kOptOutPref) != 0;

        public static void changeScreen(string newScreenName)
        {
            if (Instance.isSending)
            {
                Instance.screens.Add(newScreenName);
            }
        }

        public void sendSystemInfoEvent(string category, string action, string label, long value)
        {
            if (isSending)
            {
                events.Add((category, action, label, value));
            }
        }

        /// <summary>The plug-in's own start-up, which a subclass may hide; nothing to do here.</summary>
        protected void Awake() { }

        private void Start() => Instance = this;
    }
}

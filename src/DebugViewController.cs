/*
 * Keeps a registry of the scene's debug views, keyed by lowercased name, and shows at most one at
 * a time. Awake fills the registry in debug builds. In other builds it destroys the views and the
 * controller. ShowDebugView hides the current view before showing a new one, and HideDebugView
 * clears the tracked view.
 */
using System.Collections.Generic;
using System.Linq;
using Utils;
using Utils.Debug.Views;

public class DebugViewController : UnityEngine.MonoBehaviour, IDebugViewController
{
    /// <summary>
    /// The debug view currently presented, or null if none is being shown.
    /// </summary>
    IDebugView _currentShownView = null;

    /// <summary>
    /// A dictionary linking view names to IDebugView objects, for efficient lookup.
    /// </summary>
    IDictionary<string, IDebugView> _availableViews = new Dictionary<string, IDebugView>();

    public bool isShown
    {
        get { return _currentShownView != null; }
    }

    public string currentShownViewName
    {
        get {
            if (_currentShownView == null)
            {
                return null;
            }
            else
            {
                return _currentShownView.viewName;
            }
        }
    }

	public ICollection<string> availableViewNames
    {
        // Returns each view's own name, not the lowercased dictionary key.
        get { return _availableViews.Values.Select(debugView => debugView.viewName).ToList(); }
    }

    public void ShowDebugView(string viewName)
    {
        // Lowercasing makes lookup case-insensitive; an unknown name is ignored and the current
        // view stays shown.
        string lowerKeyViewName = viewName.ToLower();
        if (_availableViews.ContainsKey(lowerKeyViewName))
        {
			// Hiding first keeps a single view shown even when the same view is requested again.
			HideDebugView(); // Currently we only support showing one view at a time.
            IDebugView viewToShow = _availableViews[lowerKeyViewName];
            viewToShow.isShown = true;
            _currentShownView = viewToShow;
        }
    }

    public void HideDebugView()
    {
        if (_currentShownView != null)
        {
            _currentShownView.isShown = false;
            _currentShownView = null;            
        }
    }

    void Awake()
    {
        if (UnityEngine.Debug.isDebugBuild)
        {
            foreach (IDebugView debugView in allDebugViews)
            {
                // Null entries are skipped.
                if (debugView != null)
                {
                    debugView.isShown = false;
                    string viewName = debugView.viewName;
                    // Dictionary.Add throws if two views share a name that differs only in case.
                    _availableViews.Add(viewName.ToLower(), debugView);
                }
            }
        }
        else
        {
            foreach (IDebugView debugView in allDebugViews)
            {
                // Only views that are Unity objects can be destroyed; others are left alone.
                UnityEngine.Object unityObj = debugView as UnityEngine.Object;
                if (unityObj != null) {
                    UnityEngine.Object.Destroy(unityObj);
                }
            }
            UnityEngine.Object.Destroy(gameObject);
        }
    }

	private IDebugView[] allDebugViews
	{
		// Searched again on every access; Awake reads it once in whichever branch runs.
		get { return GameObject.FindAllComponentsWhichImplement<IDebugView>(); }
	}
}

/*
 * Instantiates the analytics prefab once per run, names it and keeps it across scene loads.
 */
using UnityEngine;

public class GoogleAnalyticsInitializer : MonoBehaviour 
{
	#pragma warning disable 0169
	#pragma warning disable 0414 // disable unused variables warning
	[SerializeField] 
	private GameObject _googleAnalyticsPrefab = null;
    /// <summary>
    /// Static, so later initializers in reloaded or other scenes skip creating a duplicate.
    /// </summary>
    private static bool _createdAnalyticsInstance = false;
	#pragma warning restore 0414
	#pragma warning restore 0169
	
	protected void Awake()
	{
        if (!_createdAnalyticsInstance)
		{
			GameObject gaInitializer = Instantiate(_googleAnalyticsPrefab);
			gaInitializer.name = "GoogleAnalytics";
            DontDestroyOnLoad(gaInitializer);
            _createdAnalyticsInstance = true;
		}
	}
}

/*
 * Creates the debug console prefab once per run in debug builds, under a GameObject that persists
 * across scene loads.
 */
using UnityEngine;

public class DebugConsoleCreator : MonoBehaviour 
{
	public GameObject debugConsolePrefab;

	static bool _debugConsoleCreated = false;

	void Awake()
	{
		if (Debug.isDebugBuild == true && !_debugConsoleCreated)
		{
			GameObject debugConsoleGameObject = Object.Instantiate<GameObject>(debugConsolePrefab);

			Object.DontDestroyOnLoad(gameObject);
			debugConsoleGameObject.transform.SetParentKeepingLocalTransform(gameObject.transform);

            _debugConsoleCreated = true;

            // Removes only this component, so the persistent GameObject stays as the console's
            // parent.
            Object.Destroy(this);
		}
		else
		{
			Object.Destroy(gameObject);
		}
	}
}

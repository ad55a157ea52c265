/*
 * Marks this component's GameObject in Awake so that it survives scene loads.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{

    private void Awake () {
	    DontDestroyOnLoad (gameObject);
	}
}

using UnityEngine;

/// <summary>
/// Handles an event of the camera that a CameraListener sits on.
/// </summary>
public delegate void CameraListenerCallHandler(Camera camera);

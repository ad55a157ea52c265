using UnityEngine;

/// <summary>
/// Passes on the camera's enable, update and render events, which Unity sends only to scripts on
/// the camera's own object.
/// </summary>
public interface ICameraListener
{
    event CameraListenerCallHandler onEnableEvent;
    event CameraListenerCallHandler onDisableEvent;
    event CameraListenerCallHandler onUpdateEvent;
    event CameraListenerCallHandler onPreCullEvent;
    event CameraListenerCallHandler onPostCullEvent;
    event CameraListenerCallHandler onPostRenderEvent;

    Camera camera { get; }
}

/*
 * Rebroadcasts a camera's Unity lifecycle and render callbacks as C# events, each passing the
 * camera. Awake caches that camera before any event can fire. Each handler checks for subscribers
 * first, because an event with none is null. A container type makes the listener interface
 * serializable.
 */
using UnityEngine;

using CameraCallHandler = CameraListenerCallHandler;

[RequireComponent(typeof(Camera))]
public sealed class CameraListener : MonoBehaviour, ICameraListener { 
    Camera _camera;

    /* EVENTS */
    public event CameraCallHandler onEnableEvent;
    public event CameraCallHandler onDisableEvent;
    public event CameraCallHandler onUpdateEvent;
    public event CameraCallHandler onPreCullEvent;
    public event CameraCallHandler onPostCullEvent;
    public event CameraCallHandler onPostRenderEvent;

    /* UNITY CALLS */
    void Awake()
    {
        // Cached here because OnEnable, which raises the first event, runs after Awake.
        _camera = GetComponent<Camera>();
    }

    void OnEnable()
    {
        if (onEnableEvent != null) {
            onEnableEvent(_camera);
        }
    }

    void OnDisable()
    {
        if (onDisableEvent != null) {
            onDisableEvent(_camera);
        }
    }

    void Update()
    {
        if (onUpdateEvent != null) {
            onUpdateEvent(_camera);
        }
    }

    void OnPreCull()
    {
        if (onPreCullEvent != null) {
            onPreCullEvent(_camera);
        }
    }

    void OnPreRender()
    {
        if (onPostCullEvent != null) {
            onPostCullEvent(_camera);
        }
    }

    void OnPostRender()
    {
        if (onPostRenderEvent != null) {
            onPostRenderEvent(_camera);
        }
    }

    /* PROPERTY */
    Camera ICameraListener.camera {
        // Fetched on every access rather than reading the field cached in Awake.
        get { return GetComponent<Camera>(); }
    }
}

[System.Serializable]
public class ICameraListenerContainer : IUnifiedContainer<ICameraListener>
{
}

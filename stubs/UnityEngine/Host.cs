// Stand-in for the Unity engine's player loop: the host (the example, a test) builds a scene and
// calls Host.RunFrame once a frame; Host.Reset empties the world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Object> _pendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static GameObject _mouseDownTarget;

        internal static IEnumerable<GameObject> liveObjects => _objects.ToArray();

        internal static void Register(GameObject go) => _objects.Add(go);

        /// <summary>Plays one frame of Unity's player loop.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            GUI.drawnLabels.Clear();
            GL.drawn.Clear();
            foreach (Behaviour b in Behaviours().Where(b => !b._started))
            {
                b._started = true;
                if (Send(b, "Start") is IEnumerator routine)
                {
                    ((MonoBehaviour)b).StartCoroutine(routine);
                }
            }
            // Only OnMouseUpAsButton comes from the mouse here; Unity also sends OnMouseDown,
            // OnMouseUp, OnMouseEnter, OnMouseExit, OnMouseOver and OnMouseDrag.
            SendMouseEvents();
            // No FixedUpdate step runs here, while Unity calls FixedUpdate at a fixed timestep,
            // zero or more times a frame, before Update.
            Broadcast("Update");
            StepCoroutines(endOfFrame: false);
            Broadcast("LateUpdate");
            foreach (Graphic graphic in Behaviours().OfType<Graphic>())
            {
                graphic.Rebuild();
            }
            foreach (Camera camera in Behaviours().OfType<Camera>().OrderBy(c => c.depth))
            {
                camera.Render();
            }
            // OnGUI gets one call a frame here; Unity calls it at least twice, for the layout and
            // repaint events, and again for each input event.
            Broadcast("OnGUI");
            StepCoroutines(endOfFrame: true);
            // Pending destroys run after rendering and OnGUI here; Unity carries them out after
            // the Update loop but before rendering, so here a destroyed object still renders that
            // frame.
            DestroyPending();
            Input.EndFrame();
        }

        /// <summary>Destroys every object and puts time, input and settings back to a new player's.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                DestroyNow(go);
            }
            _pendingDestroy.Clear();
            coroutines.Clear();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            Debug.isDebugBuild = false;
            PlayerPrefs.DeleteAll();
            Resources.assets.Clear();
            Analytics.Analytics.customEvents.Clear();
            GUI.drawnLabels.Clear();
            GL.drawn.Clear();
        }

        /// <summary>An object not in the scene, as a prefab asset: its components do not wake.</summary>
        public static GameObject CreateAsset(string name) => new GameObject(name, false, Type.EmptyTypes);

        /// <summary>A scene load: every root that DontDestroyOnLoad did not keep is destroyed.</summary>
        internal static void LoadScene()
        {
            foreach (GameObject go in _objects.Where(go => go.transform.parent == null && !go._keptOnLoad).ToArray())
            {
                DestroyNow(go);
            }
        }

        internal static IEnumerable<Behaviour> Behaviours() =>
            liveObjects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<Behaviour>().Where(b => b.isActiveAndEnabled);

        internal static void Broadcast(string message)
        {
            foreach (Behaviour b in Behaviours().ToArray())
            {
                if (b.isActiveAndEnabled && (b._started || message == "OnGUI" || message == "OnRenderObject"))
                {
                    Send(b, message);
                }
            }
        }

        internal static void SendToObject(GameObject go, string message)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().Where(b => b.isActiveAndEnabled))
            {
                Send(b, message);
            }
        }

        /// <summary>
        /// Calls the message method of that name, private ones too, the most derived first. An
        /// exception is logged and the loop goes on, as in Unity.
        /// </summary>
        internal static object Send(Component target, string message)
        {
            MethodInfo method;
            lock (_messages)
            {
                var key = (target.GetType(), message);
                if (!_messages.TryGetValue(key, out method))
                {
                    for (Type t = target.GetType(); method == null && t != null; t = t.BaseType)
                    {
                        method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    }
                    _messages[key] = method;
                }
            }
            try
            {
                return method?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                bool due = endOfFrame
                    ? c.wait is WaitForEndOfFrame
                    : c.lastStepFrame < Time.frameCount && (c.wait == null || (c.wait is WaitForSeconds && Time.time >= c.resumeTime));
                if (!c.done && due && c.owner != null && c.owner.gameObject.activeInHierarchy)
                {
                    c.Step();
                }
            }
            coroutines.RemoveAll(c => c.done || c.owner == null);
        }

        /// <summary>OnMouseUpAsButton goes to the collider under the mouse that was also under it at the press.</summary>
        private static void SendMouseEvents()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _mouseDownTarget = ObjectUnderMouse();
            }
            if (Input.GetMouseButtonUp(0))
            {
                GameObject target = ObjectUnderMouse();
                if (target != null && target == _mouseDownTarget)
                {
                    SendToObject(target, "OnMouseUpAsButton");
                }
                _mouseDownTarget = null;
            }
        }

        private static GameObject ObjectUnderMouse()
        {
            Camera camera = Camera.main;
            return camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit) ? hit.collider.gameObject : null;
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj != null)
            {
                _pendingDestroy.Add(obj);
            }
        }

        private static void DestroyPending()
        {
            foreach (Object obj in _pendingDestroy.ToArray())
            {
                DestroyNow(obj);
            }
            _pendingDestroy.Clear();
        }

        private static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.Cast<Transform>().ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.Reverse())
                {
                    DestroyNow(c);
                }
                go.transform.SetParent(null, false);
                _objects.Remove(go);
            }
            obj._destroyed = true;
            if (obj is Behaviour b)
            {
                b.SyncEnabled();
                if (b._awake)
                {
                    Send(b, "OnDestroy");
                }
            }
            if (obj is Component component && !(obj is Transform))
            {
                component.gameObject.Detach(component);
            }
        }
    }
}

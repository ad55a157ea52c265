// Stand-in for the Unity engine's UI, event system and scene modules: Graphics rebuilt into a
// VertexHelper whose quads stay readable, ScrollRect, the pointer-over-UI state that the host
// sets, a scene load, and Unity Analytics custom events.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color color;

        public static UIVertex simpleVert => new UIVertex { color = Color.white };
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> _vertices = new List<UIVertex>();

        public int currentVertCount => _vertices.Count;

        public void Clear() => _vertices.Clear();
        public void AddUIVertexQuad(UIVertex[] verts) => _vertices.AddRange(verts[..4]);
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = _vertices[i];
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        private bool _verticesDirty = true;

        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>What the last rebuild produced.</summary>
        public VertexHelper vertexHelper { get; private set; }

        public virtual void SetVerticesDirty() => _verticesDirty = true;

        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();

        internal void Rebuild()
        {
            if (_verticesDirty)
            {
                _verticesDirty = false;
                var vh = new VertexHelper();
                OnPopulateMesh(vh);
                vertexHelper = vh;
            }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        /// <summary>The UI object under the pointer, as the host sets it.</summary>
        public GameObject pointerOverGameObject;

        public static EventSystem current { get; private set; }

        public bool IsPointerOverGameObject() => pointerOverGameObject != null;

        private void OnEnable() => current = this;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.LoadScene();
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    /// <summary>Keeps the custom events for the host to read.</summary>
    public static class Analytics
    {
        public static readonly List<(string name, IDictionary<string, object> data)> customEvents = new List<(string, IDictionary<string, object>)>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            customEvents.Add((customEventName, eventData));
            return AnalyticsResult.Ok;
        }
    }
}

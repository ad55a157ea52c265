// Stand-in for the Unity engine's cameras and drawing: a simple perspective Camera, render and 2D
// textures that hold pixels, shaders, materials, renderers, canvas groups, and GL and GUI calls
// that are kept for the host to read instead of drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;

        /// <summary>The viewport in 0-1 of the target.</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public static Camera current { get; private set; }

        public static Camera main => Host.Behaviours().OfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        private Vector2 targetSize => targetTexture != null
            ? new Vector2(targetTexture.width, targetTexture.height)
            : new Vector2(Screen.width, Screen.height);

        public Rect pixelRect
        {
            get { Vector2 s = targetSize; return new Rect(rect.x * s.x, rect.y * s.y, rect.width * s.x, rect.height * s.y); }
            set { Vector2 s = targetSize; rect = new Rect(value.x / s.x, value.y / s.y, value.width / s.x, value.height / s.y); }
        }

        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        public float aspect => pixelRect.width / pixelRect.height;
        public Matrix4x4 projectionMatrix => Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
        private float tanHalfFov => (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);

        /// <summary>Pixels from the bottom left; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Rect r = pixelRect;
            float x = local.x / (local.z * tanHalfFov * aspect);
            float y = local.y / (local.z * tanHalfFov);
            return new Vector3(r.x + (x + 1f) / 2f * r.width, r.y + (y + 1f) / 2f * r.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            float x = (position.x - r.x) / r.width * 2f - 1f;
            float y = (position.y - r.y) / r.height * 2f - 1f;
            var local = new Vector3(x * position.z * tanHalfFov * aspect, y * position.z * tanHalfFov, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>Starts on the near plane and points away from the camera.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, origin - transform.position);
        }

        /// <summary>
        /// Sends the render messages; a target texture gets its pixel rect filled with the
        /// background colour.
        /// </summary>
        public void Render()
        {
            current = this;
            Host.SendToObject(gameObject, "OnPreCull");
            Host.SendToObject(gameObject, "OnPreRender");
            targetTexture?.Fill(pixelRect, backgroundColor);
            Host.Broadcast("OnRenderObject");
            Host.SendToObject(gameObject, "OnPostRender");
            current = null;
        }
    }

    public class Texture : Object
    {
        internal Color[] pixels;

        protected Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public int width { get; }
        public int height { get; }

        /// <summary>Rows run bottom-up.</summary>
        internal void Fill(Rect area, Color color)
        {
            for (int y = Mathf.Max(0, (int)area.y); y < Mathf.Min(height, area.yMax); y++)
                for (int x = Mathf.Max(0, (int)area.x); x < Mathf.Min(width, area.xMax); x++)
                    pixels[y * width + x] = color;
        }
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active;

        /// <summary>
        /// The depth argument is ignored.
        /// </summary>
        public RenderTexture(int width, int height, int depth) : base(width, height) { }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) : base(width, height) { }

        /// <summary>Copies the source rect of the active render texture to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    pixels[(destY + y) * width + destX + x] = from.pixels[((int)source.y + y) * from.width + (int)source.x + x];
        }

        public void Apply() { }

        public Color[] GetPixels() => (Color[])pixels.Clone();
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// An unknown name gives a new shader here, never null as it does in Unity.
        /// </summary>
        public static Shader Find(string name)
        {
            lock (_shaders)
            {
                if (!_shaders.TryGetValue(name, out Shader shader))
                {
                    _shaders[name] = shader = new Shader { name = name };
                }
                return shader;
            }
        }
    }

    public sealed class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; }

        /// <summary>
        /// Always reports success and changes no state.
        /// </summary>
        public bool SetPass(int pass) => true;
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";

        public Matrix4x4 localToWorldMatrix => transform.localToWorldMatrix;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    /// <summary>Keeps the primitives drawn this frame, each vertex through the model matrix.</summary>
    public static class GL
    {
        public sealed class Primitive
        {
            public int mode;
            public Color color;
            public Matrix4x4 projection;
            public readonly List<Vector3> vertices = new List<Vector3>();
        }

        public const int LINES = 1;
        public static readonly List<Primitive> drawn = new List<Primitive>();
        private static readonly Stack<(Matrix4x4, Matrix4x4)> _stack = new Stack<(Matrix4x4, Matrix4x4)>();
        private static Matrix4x4 _model = Matrix4x4.identity;
        private static Matrix4x4 _projection = Matrix4x4.identity;
        private static Primitive _current;

        public static void PushMatrix() => _stack.Push((_model, _projection));
        public static void PopMatrix() => (_model, _projection) = _stack.Pop();
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) => Load(Matrix4x4.Ortho(left, right, bottom, top, -1f, 100f));
        public static void LoadOrtho() => Load(Matrix4x4.Ortho(0f, 1f, 0f, 1f, -1f, 100f));
        public static void LoadProjectionMatrix(Matrix4x4 mat) => _projection = mat;
        public static void MultMatrix(Matrix4x4 mat) => _model = mat;
        public static void Begin(int mode) => _current = new Primitive { mode = mode, projection = _projection };
        /// <summary>
        /// Unity's GL.Color sets the colour of each vertex that follows it. Here one colour covers
        /// the whole primitive, the last call wins, and each Begin starts again from the default
        /// colour.
        /// </summary>
        public static void Color(Color c) => _current.color = c;
        public static void Vertex(Vector3 v) => _current.vertices.Add(_model.MultiplyPoint(v));
        public static void End() => drawn.Add(_current);

        private static void Load(Matrix4x4 projection)
        {
            _projection = projection;
            _model = Matrix4x4.identity;
        }
    }

    /// <summary>Keeps the labels drawn this frame.</summary>
    public static class GUI
    {
        public static Color contentColor = Color.white;
        public static readonly List<(Rect position, string text, Color color)> drawnLabels = new List<(Rect, string, Color)>();

        public static void Label(Rect position, string text) => drawnLabels.Add((position, text, contentColor));
    }
}

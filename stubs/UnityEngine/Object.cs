// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and ScriptableObject, with the attributes the scripts put on them. The host's
// frame loop that drives them is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool _destroyed;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed;
            bool bNull = b is null || b._destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        /// <summary>
        /// Compares references only, unlike Unity's Equals, which also treats a destroyed object as
        /// equal to null.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Carried out at the end of the frame.</summary>
        public static void Destroy(Object obj) => Host.DestroyLater(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            go.transform.root.gameObject._keptOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        /// <summary>
        /// Anything but a component or GameObject, such as a ScriptableObject, fails the cast here,
        /// while Unity copies any Object. The copy also keeps the original's name, where Unity
        /// appends (Clone).
        /// </summary>
        public static Object Instantiate(Object original)
        {
            if (original is Component component)
            {
                return component.gameObject.Clone(null).GetComponent(component.GetType());
            }
            return ((GameObject)original).Clone(null);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Only components on active objects in Host.liveObjects are found, never
        /// ScriptableObjects, which Unity also returns.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.liveObjects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _live;
        internal bool _keptOnLoad;
        private bool _activeSelf = true;

        public int layer;
        /// <summary>
        /// Any string is accepted here, while Unity throws for a tag that is not defined.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        /// <summary>A RectTransform among the types takes the place of the Transform.</summary>
        public GameObject(string name, params Type[] components) : this(name, true, components) { }

        internal GameObject(string name, bool live, Type[] components)
        {
            this.name = name;
            _live = live;
            bool rect = components.Contains(typeof(RectTransform));
            Attach(rect ? new RectTransform() : new Transform());
            if (live)
            {
                Host.Register(this);
            }
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public Transform transform { get; private set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal IEnumerable<Component> components => _components.ToArray();

        public void SetActive(bool value)
        {
            if (_activeSelf != value)
            {
                _activeSelf = value;
                SyncSubtree(transform);
            }
        }

        private static void SyncSubtree(Transform t)
        {
            foreach (Behaviour b in t.gameObject.components.OfType<Behaviour>())
            {
                b.SyncEnabled();
            }
            foreach (Transform child in t)
            {
                SyncSubtree(child);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds what RequireComponent asks for first, then runs Awake and OnEnable.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (req.m_Type0 == typeof(RectTransform) && !(transform is RectTransform))
                {
                    Attach(new RectTransform(transform));
                }
                else if (GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            var component = (Component)Activator.CreateInstance(type, nonPublic: true);
            Attach(component);
            if (_live)
            {
                component.Awaken();
            }
            return component;
        }

        private void Attach(Component component)
        {
            component._gameObject = this;
            if (component is Transform t)
            {
                _components.Remove(transform);
                _components.Insert(0, t);
                transform = t;
            }
            else
            {
                _components.Add(component);
            }
        }

        internal void Detach(Component component) => _components.Remove(component);

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();

        /// <summary>
        /// Copies the object with its children; each component gets a fresh instance whose
        /// serialised fields (public or [SerializeField]) are copied, then Awake.
        /// </summary>
        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(name, true, Type.EmptyTypes) { layer = layer, tag = tag, _activeSelf = _activeSelf };
            if (transform is RectTransform)
            {
                copy.Attach(new RectTransform(copy.transform));
            }
            transform.CopyLocalTo(copy.transform);
            copy.transform.SetParent(parent, false);
            var added = new List<Component>();
            foreach (Component original in components.Where(c => !(c is Transform)))
            {
                var component = (Component)Activator.CreateInstance(original.GetType(), nonPublic: true);
                CopySerialisedFields(original, component);
                copy.Attach(component);
                added.Add(component);
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Clone(copy.transform);
            }
            foreach (Component component in added)
            {
                component.Awaken();
            }
            return copy;
        }

        private static void CopySerialisedFields(object from, object to)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
                    {
                        object value = f.GetValue(from);
                        // Unlike Unity, references into the copied hierarchy still point at the
                        // original. Only arrays are cloned, so lists and nested serialisable
                        // objects stay shared.
                        f.SetValue(to, value is Array array ? array.Clone() : value);
                    }
                }
            }
            if (from is Behaviour b)
            {
                ((Behaviour)to)._enabled = b._enabled;
            }
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;

        public override string name
        {
            get => _gameObject.name;
            set => _gameObject.name = value;
        }

        public string tag
        {
            get => _gameObject.tag;
            set => _gameObject.tag = value;
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();

        internal virtual void Awaken() { }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal bool _awake;
        internal bool _enableSent;
        internal bool _started;

        public bool enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                SyncEnabled();
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy && !_destroyed;

        internal override void Awaken()
        {
            _awake = true;
            Host.Send(this, "Awake");
            SyncEnabled();
        }

        /// <summary>Sends OnEnable or OnDisable when the behaviour's live state changes.</summary>
        internal void SyncEnabled()
        {
            bool live = _awake && gameObject._live && isActiveAndEnabled;
            if (live != _enableSent)
            {
                _enableSent = live;
                Host.Send(this, live ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine up to its first yield now; the frame loop resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            coroutine.Step();
            return coroutine;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Unlike Unity, T needs a public parameterless constructor, and no Awake or OnEnable is
        /// sent.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator _routine;
        internal object wait;
        internal float resumeTime;
        internal int lastStepFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _routine = routine;
            Host.coroutines.Add(this);
        }

        internal void Step()
        {
            lastStepFrame = Time.frameCount;
            done = !_routine.MoveNext();
            wait = done ? null : _routine.Current;
            if (wait is WaitForSeconds w)
            {
                resumeTime = Time.time + w.seconds;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class PropertyAttribute : Attribute { }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;

        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Unity's attribute can name up to three types; this one keeps only the first.
        /// </summary>
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

// Stand-in for the Unity engine: objects, game objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        [NonSerialized] internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public HideFlags hideFlags { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            var aNull = a is null || a.destroyed;
            var bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object target)
        {
            return !(target is null) && !target.destroyed;
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // Uses the short type name, so a game object named Cube prints as Cube (GameObject);
            // Unity prints Cube (UnityEngine.GameObject).
            return name + " (" + GetType().Name + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T) Copies.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T) Copies.Instantiate(original, parent);
        }

        public static Object Instantiate(Object original)
        {
            return Copies.Instantiate(original, null);
        }

        public static void Destroy(Object target)
        {
            Destroy(target, 0);
        }

        public static void Destroy(Object target, float seconds)
        {
            if (target)
            {
                FrameLoop.destroyQueue.Add((target, Time.time + seconds));
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of the target's hierarchy persistent even when the target is a child;
            // Unity's DontDestroyOnLoad works only on root objects and warns for others.
            go.transform.root.gameObject.persistent = true;
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool live;
        internal bool persistent;
        private bool isActive = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every game object starts with a RectTransform, so its transform can always be cast
            // to RectTransform; Unity gives new game objects a plain Transform.
            Attach(new RectTransform());
            if (!asset)
            {
                roots.Add(this);
                live = true;
            }
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => isActive;
        public bool active => activeInHierarchy;
        public bool activeInHierarchy => isActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            isActive = value;
            Refresh();
        }

        internal void SetActiveQuietly(bool value)
        {
            isActive = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Tree().Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T) AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var needed in new[] {require.m_Type0, require.m_Type1, require.m_Type2})
                {
                    if (needed != null && GetComponent(needed) == null && !needed.IsAbstract)
                    {
                        AddComponent(needed);
                    }
                }
            }
            var component = (Component) Activator.CreateInstance(type, true);
            Attach(component);
            if (live)
            {
                component.Activate(true);
            }
            return component;
        }

        public static GameObject Find(string name)
        {
            // Matches the name only: a name containing '/' is not followed as a path, so
            // "Canvas/Button" finds nothing unless an object has that exact name; Unity's
            // GameObject.Find walks such a name through the hierarchy.
            return roots.SelectMany(root => root.Tree()).FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }

        internal void Attach(Component component)
        {
            component.go = this;
            components.Add(component);
            if (component is Transform t && transform == null)
            {
                transform = t;
            }
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var child in transform.children.ToArray())
            {
                foreach (var go in child.gameObject.Tree())
                {
                    yield return go;
                }
            }
        }

        // Applies Awake/OnEnable/OnDisable to this object and its children after a change of state.
        internal void Refresh()
        {
            var now = !isAsset && !destroyed && activeInHierarchy;
            if (now != live)
            {
                live = now;
                foreach (var component in components.ToArray())
                {
                    if (live == now)
                    {
                        component.Activate(now);
                    }
                }
            }
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.Refresh();
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            var tree = Tree().ToList();
            foreach (var go in tree)
            {
                foreach (var component in go.components.ToArray())
                {
                    component.DestroyNow();
                }
                go.destroyed = true;
                go.live = false;
            }
            transform.parent?.children.Remove(transform);
            roots.Remove(this);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public override string name
        {
            get => go.name;
            set => go.name = value;
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return go.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return go.GetComponentInParent<T>();
        }

        internal virtual void Activate(bool on)
        {
        }

        internal override void DestroyNow()
        {
            destroyed = true;
            go.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private bool isEnabled = true;
        [NonSerialized] internal bool awoken;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    if (awoken && go.live)
                    {
                        Toggled(value);
                    }
                }
            }
        }

        public bool isActiveAndEnabled => isEnabled && go != null && go.live;

        internal override void Activate(bool on)
        {
            if (on && !awoken)
            {
                awoken = true;
                Awoke();
                Send("Awake");
            }
            if (isEnabled && awoken && go.live == on)
            {
                Toggled(on);
            }
        }

        internal virtual void Awoke()
        {
        }

        internal virtual void Toggled(bool on)
        {
            Send(on ? "OnEnable" : "OnDisable");
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            if (awoken && isEnabled && go.live)
            {
                Send("OnDisable");
            }
            if (awoken)
            {
                Send("OnDestroy");
            }
            base.DestroyNow();
        }

        // Calls a Unity message method (Awake, Start, Update...) declared anywhere in the script's class chain.
        internal void Send(string message)
        {
            var type = GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != typeof(Behaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                var result = method.Invoke(this, null);
                // Any message method that returns an IEnumerator is run as a coroutine here, Awake
                // and Update included; Unity does this for Start but not for Awake or Update.
                if (result is IEnumerator routine && this is MonoBehaviour script)
                {
                    script.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return new Coroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine?.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            FrameLoop.coroutines.FirstOrDefault(c => c.owner == (object) this && c.routine == routine)?.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in FrameLoop.coroutines.Where(c => c.owner == (object) this).ToArray())
            {
                coroutine.Stop();
            }
        }

        internal override void Awoke()
        {
            FrameLoop.behaviours.Add(this);
        }

        internal override void Activate(bool on)
        {
            base.Activate(on);
            if (!on)
            {
                StopAllCoroutines();
            }
        }

        internal override void DestroyNow()
        {
            base.DestroyNow();
            StopAllCoroutines();
            FrameLoop.behaviours.Remove(this);
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;

        public Vector3 position
        {
            // World position is just the sum of local positions up the chain, ignoring parent
            // scale and rotation: a parent at (10, 0, 0) with scale 2 and a child at local (1, 0,
            // 0) gives (11, 0, 0) here, where Unity gives (12, 0, 0).
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Quaternion rotation
        {
            // World rotation is the local rotation, as parents' rotations are not combined here;
            // Unity composes them.
            get => localRotation;
            set => localRotation = value;
        }

        public Vector3 eulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                GameObject.roots.Remove(gameObject);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else if (!gameObject.isAsset)
            {
                GameObject.roots.Add(gameObject);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            gameObject.Refresh();
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string path)
        {
            var found = this;
            foreach (var part in path.Split('/'))
            {
                found = found?.children.FirstOrDefault(child => child.name == part);
            }
            return found;
        }

        public int GetSiblingIndex()
        {
            return parentTransform?.children.IndexOf(this) ?? 0;
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Insert(Math.Min(Math.Max(index, 0), parentTransform.children.Count), this);
            }
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Kept apart from localPosition: changing one leaves the other unchanged, while in Unity
        /// they move together.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Stored on their own: setting offsetMin or offsetMax here leaves anchoredPosition and
        /// sizeDelta unchanged, while Unity derives all of them from one another.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }

        /// <summary>
        /// Size comes only from sizeDelta and pivot: with the default 100 by 100 size and centred
        /// pivot the rect is (-50, -50, 100, 100) whatever the anchors; in Unity stretched anchors
        /// add the parent's size.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}

// Stand-in for Unity's UnityEngine core object model: Object (with Unity's null semantics, Instantiate,
// Destroy), GameObject, Component, Transform, RectTransform, Behaviour and MonoBehaviour, plus the
// scene they live in. Lifecycle messages (Awake, OnEnable, OnDisable, OnDestroy) are found by
// reflection, as Unity does; the frame loop that sends the others is in EngineLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>Fields of stand-in components that Instantiate leaves fresh instead of copying.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class NotCopiedAttribute : Attribute { }

    public class Object
    {
        private string m_name = "";

        /// <summary>Set once the object is really destroyed (at the end of the frame Destroy was called in).</summary>
        internal bool m_destroyed;

        /// <summary>Set by Destroy; the object goes away at the end of the frame.</summary>
        internal bool m_destroyPending;

        public virtual string name
        {
            get => m_name;
            set => m_name = value ?? "";
        }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && m_destroyed;
        }

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            (T)Cloner.Instantiate(original, parent, instantiateInWorldSpace);

        /// <summary>Marks the object for destruction at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.m_destroyPending) return;
            obj.m_destroyPending = true;
            Scene.PendingDestroy.Add(obj);
        }

        /// <summary>There is one scene and it is never unloaded, so this does nothing.</summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        /// <summary>
        /// Every object gets a RectTransform here, unlike Unity, where only UI objects have one and
        /// the rest get a plain Transform, so in this stub any object's transform can be cast to
        /// RectTransform.
        /// </summary>
        internal readonly RectTransform m_transform;
        internal bool m_activeSelf = true;

        /// <summary>A prefab loaded from Resources, or an object inside one: not in the scene, no lifecycle.</summary>
        internal bool m_isAsset;

        /// <summary>The activeInHierarchy value the components were last told about.</summary>
        internal bool m_appliedActive;

        public string tag { get; set; } = "Untagged";

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            m_isAsset = isAsset;
            m_transform = new RectTransform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!isAsset)
            {
                Scene.Roots.Add(this);
                m_appliedActive = true;
            }
        }

        public Transform transform => m_transform;

        public GameObject gameObject => this;

        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || m_isAsset || !m_activeSelf) return false;
                Transform p = m_transform.m_parent;
                return p == null || p.m_gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_destroyed || m_activeSelf == value) return;
            m_activeSelf = value;
            Lifecycle.RefreshActive(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_components)
                if (!c.m_destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                T c = t.m_gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) => Builder.AddComponent(this, type, 0, null);

        /// <summary>Calls the named method on every component of the object that has it, as Unity does.</summary>
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                if (c.m_destroyed) continue;
                MethodInfo m = Lifecycle.FindMessage(c.GetType(), methodName, value);
                if (m == null) continue;
                received = true;
                object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
                Lifecycle.SafeInvoke(m, c, args);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>The first active scene object with this name, or at this path ("a/b").</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject root in Scene.Roots.ToArray())
                {
                    if (root.m_destroyed || root.name != first) continue;
                    Transform t = slash < 0 ? root.m_transform : root.m_transform.Find(path.Substring(slash + 1));
                    if (t != null && t.m_gameObject.activeInHierarchy) return t.m_gameObject;
                }
                return null;
            }
            foreach (GameObject go in Scene.AllObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Scene.AllObjects())
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;

        public Transform transform => m_gameObject?.m_transform;

        public override string name
        {
            get => m_gameObject != null ? m_gameObject.name : base.name;
            set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; }
        }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();

        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        internal Transform() { }

        public Transform parent => m_parent;

        public int childCount => m_children.Count;

        public Transform GetChild(int index) => m_children[index];

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (m_destroyed || newParent == m_parent) return;
            for (Transform t = newParent; t != null; t = t.m_parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: " + name + " cannot become a child of its own descendant");
                    return;
                }
            }

            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;

            GameObject go = m_gameObject;
            if (m_parent != null) m_parent.m_children.Remove(this);
            else Scene.Roots.Remove(go);
            m_parent = newParent;
            if (newParent != null) newParent.m_children.Add(this);
            else if (!go.m_isAsset) Scene.Roots.Add(go);

            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = newParent != null ? newParent.lossyScale : Vector3.one;
                m_localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            Lifecycle.RefreshActive(go);
        }

        private static float Div(float a, float b) => b == 0f ? a : a / b;

        /// <summary>A descendant by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform child in current.m_children)
                {
                    if (!child.m_destroyed && child.name == part) { next = child; break; }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public Vector3 localPosition
        {
            get => m_localPosition;
            set => m_localPosition = value;
        }

        public Vector3 localScale
        {
            get => m_localScale;
            set => m_localScale = value;
        }

        /// <summary>
        /// Internal in this stub, while Unity's lossyScale is public.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                if (m_parent == null) return m_localScale;
                return Vector3.Scale(m_parent.lossyScale, m_localScale);
            }
        }

        /// <summary>
        /// Internal in this stub, while Unity's Transform.rotation is public.
        /// </summary>
        internal Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }

        /// <summary>
        /// Internal in this stub, as is InverseTransformPoint below; Unity makes both public.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 local) => position + rotation * Vector3.Scale(lossyScale, local);

        internal Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (world - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        /// <summary>Copies the local placement of another transform (used by Instantiate).</summary>
        internal virtual void CopyPlacement(Transform src)
        {
            m_localPosition = src.m_localPosition;
            m_localRotation = src.m_localRotation;
            m_localScale = src.m_localScale;
        }
    }

    /// <summary>
    /// Every GameObject's transform. Its parent is taken to be a screen-sized, full-screen UI root:
    /// rect is Screen's size plus sizeDelta, and anchoredPosition is localPosition's x and y.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get => new Vector2(m_localPosition.x, m_localPosition.y);
            set => m_localPosition = new Vector3(value.x, value.y, m_localPosition.z);
        }

        public Rect rect
        {
            get
            {
                float w = Screen.width + sizeDelta.x;
                float h = Screen.height + sizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        /// <summary>
        /// Upper-right corner relative to the anchors: anchoredPosition + sizeDelta * (1 - pivot).
        /// Setting it keeps the lower-left corner (anchoredPosition - sizeDelta * pivot) in place.
        /// </summary>
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 min = anchoredPosition - Vector2.Scale(sizeDelta, pivot);
                sizeDelta = value - min;
                anchoredPosition = min + Vector2.Scale(sizeDelta, pivot);
            }
        }

        internal override void CopyPlacement(Transform src)
        {
            base.CopyPlacement(src);
            if (src is RectTransform r)
            {
                sizeDelta = r.sizeDelta;
                pivot = r.pivot;
            }
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb) Lifecycle.RefreshEnabled(mb);
            }
        }

        public bool isActiveAndEnabled => m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;
        internal bool m_onEnableSent;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (m_gameObject == null || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.m_owner, this)) routine.Stop();
        }
    }

    /// <summary>The one scene: its root objects and the objects waiting for end-of-frame destruction.</summary>
    internal static class Scene
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();

        /// <summary>Every scene object, parents before children, in sibling order.</summary>
        internal static List<GameObject> AllObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject root in Roots.ToArray()) Collect(root.m_transform, list);
            return list;
        }

        private static void Collect(Transform t, List<GameObject> list)
        {
            if (t.m_gameObject.m_destroyed) return;
            list.Add(t.m_gameObject);
            foreach (Transform child in t.m_children.ToArray()) Collect(child, list);
        }

        /// <summary>Every behaviour on an active scene object, in hierarchy order.</summary>
        internal static List<MonoBehaviour> ActiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_components)
                    if (c is MonoBehaviour mb && !mb.m_destroyed) list.Add(mb);
            }
            return list;
        }

        internal static void FlushDestroyed()
        {
            while (PendingDestroy.Count > 0)
            {
                Object[] batch = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (Object o in batch)
                    if (!o.m_destroyed) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            // Destroying a Transform here destroys its whole GameObject, unlike Unity, which
            // refuses to destroy a Transform component and logs an error.
            if (obj is GameObject go) DestroyGameObject(go, true);
            else if (obj is Transform t) DestroyGameObject(t.m_gameObject, true);
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_destroyed = true;
        }

        private static void DestroyGameObject(GameObject go, bool detach)
        {
            if (go.m_destroyed) return;
            foreach (Transform child in go.m_transform.m_children.ToArray())
                DestroyGameObject(child.m_gameObject, false);
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                {
                    if (mb.m_onEnableSent)
                    {
                        mb.m_onEnableSent = false;
                        Lifecycle.Send(mb, "OnDisable");
                    }
                    if (mb.m_awoken) Lifecycle.Send(mb, "OnDestroy");
                }
            }
            foreach (Component c in go.m_components) c.m_destroyed = true;
            go.m_destroyed = true;
            go.m_appliedActive = false;
            if (detach)
            {
                Transform p = go.m_transform.m_parent;
                if (p != null) p.m_children.Remove(go.m_transform);
                else Roots.Remove(go);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_gameObject == null) { c.m_destroyed = true; return; }
            if (c is MonoBehaviour mb)
            {
                if (mb.m_onEnableSent)
                {
                    mb.m_onEnableSent = false;
                    Lifecycle.Send(mb, "OnDisable");
                }
                if (mb.m_awoken) Lifecycle.Send(mb, "OnDestroy");
            }
            c.m_destroyed = true;
            c.m_gameObject.m_components.Remove(c);
        }
    }

    /// <summary>Finds and sends Unity's messages to behaviours; an exception is logged, never passed on.</summary>
    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string), MethodInfo> s_cache = new Dictionary<(Type, string), MethodInfo>();

        private const BindingFlags Declared =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The most derived parameterless instance method with this name, public or not.</summary>
        internal static MethodInfo Find(Type type, string name)
        {
            var key = (type, name);
            if (s_cache.TryGetValue(key, out MethodInfo m)) return m;
            m = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
            {
                foreach (MethodInfo candidate in t.GetMethods(Declared))
                {
                    if (candidate.Name == name && candidate.GetParameters().Length == 0 && !candidate.IsGenericMethodDefinition)
                    {
                        m = candidate;
                        break;
                    }
                }
            }
            s_cache[key] = m;
            return m;
        }

        /// <summary>A method for SendMessage: one parameter accepting the value, or none.</summary>
        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            MethodInfo noArgs = null;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                        return m;
                    if (ps.Length == 0 && noArgs == null) noArgs = m;
                }
            }
            return noArgs;
        }

        internal static object SafeInvoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>Sends a parameterless message if the behaviour defines it. Returns what it returned.</summary>
        internal static object Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = Find(mb.GetType(), message);
            return m == null ? null : SafeInvoke(m, mb, null);
        }

        internal static bool Defines(MonoBehaviour mb, string message) => Find(mb.GetType(), message) != null;

        /// <summary>Brings a behaviour in line with its object's active flag: Awake once, then OnEnable.</summary>
        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Send(mb, "Awake");
            }
            if (!mb.m_destroyed && mb.m_enabled && !mb.m_onEnableSent && mb.m_gameObject.activeInHierarchy)
            {
                mb.m_onEnableSent = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void RefreshEnabled(MonoBehaviour mb)
        {
            if (mb.m_destroyed || mb.m_gameObject == null || !mb.m_gameObject.activeInHierarchy) return;
            if (mb.m_enabled) Activate(mb);
            else if (mb.m_onEnableSent)
            {
                mb.m_onEnableSent = false;
                Send(mb, "OnDisable");
            }
        }

        /// <summary>Tells the components of an object and its children about a change of activeInHierarchy.</summary>
        internal static void RefreshActive(GameObject go)
        {
            if (go.m_destroyed || go.m_isAsset) return;
            bool now = go.activeInHierarchy;
            if (now != go.m_appliedActive)
            {
                go.m_appliedActive = now;
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
                    if (now) Activate(mb);
                    else
                    {
                        if (mb.m_onEnableSent)
                        {
                            mb.m_onEnableSent = false;
                            Send(mb, "OnDisable");
                        }
                        Coroutines.StopAll(mb);
                    }
                }
            }
            foreach (Transform child in go.m_transform.m_children.ToArray()) RefreshActive(child.m_gameObject);
        }
    }
}

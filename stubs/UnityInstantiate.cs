// Stand-in for what Unity's serialization does for the game: AddComponent (with RequireComponent),
// the filling of a new component's GameObject/Component fields with child objects (prefabs and
// scenes are not stored as Unity assets here), and Object.Instantiate, which deep-clones an object
// with its children and component field values and points references into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
    /// <summary>Adds components and gives their unset object fields a child object each.</summary>
    internal static class Builder
    {
        /// <summary>How deep fields of fields are filled with new child objects.</summary>
        private const int MaxDepth = 4;

        private const BindingFlags Declared =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Component AddComponent(GameObject go, Type type, int depth, List<Type> chain)
        {
            if (Object.IsNull(go)) throw new NullReferenceException("AddComponent on a destroyed GameObject");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent: " + type + " is not a component that can be added");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;

            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type t = req.m_Type0;
                if (t != null && go.GetComponent(t) == null) AddComponent(go, t, depth, chain);
            }

            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = go;
            go.m_components.Add(c);
            FillFields(c, depth, chain);
            if (c is MonoBehaviour mb && go.activeInHierarchy) Lifecycle.Activate(mb);
            return c;
        }

        /// <summary>Public or [SerializeField] instance fields, not [NonSerialized] and not readonly, base classes included.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
            }
        }

        /// <summary>
        /// Unlike Unity, where a component made by AddComponent starts with its GameObject and
        /// Component fields null, this stub gives each unset one a new child object named after the
        /// field, holding a new component of the field's type when the field is not a GameObject or
        /// Transform.
        /// </summary>
        private static void FillFields(Component c, int depth, List<Type> chain)
        {
            if (depth >= MaxDepth) return;
            var myChain = new List<Type>(chain ?? new List<Type>()) { c.GetType() };
            GameObject go = c.gameObject;
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                Type ft = f.FieldType;
                bool isGameObject = ft == typeof(GameObject);
                bool isTransform = typeof(Transform).IsAssignableFrom(ft);
                // Serialized arrays and lists are never null in Unity: unset, they are empty.
                if (f.GetValue(c) == null && (ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))))
                    f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                if (!isGameObject && !typeof(Component).IsAssignableFrom(ft)) continue;
                if (!Object.IsNull(f.GetValue(c) as Object)) continue;
                if (!isGameObject && !isTransform)
                {
                    if (ft.IsAbstract || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour)) continue;
                    if (myChain.Exists(t => ft.IsAssignableFrom(t))) continue;
                }

                var child = new GameObject(f.Name, go.m_isAsset);
                child.m_transform.SetParent(go.transform, false);
                object value;
                if (isGameObject) value = child;
                else if (isTransform) value = child.transform;
                else value = AddComponent(child, ft, depth + 1, myChain);
                f.SetValue(c, value);
            }
        }
    }

    /// <summary>Object.Instantiate.</summary>
    internal static class Cloner
    {
        private const BindingFlags Declared =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private sealed class RefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) => ReferenceEquals(a, b);
            public int GetHashCode(object o) => RuntimeHelpers.GetHashCode(o);
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // An asset that is not a GameObject (Sprite, TextAsset...): a copy of its fields.
                var copy = (Object)FormatterServices.GetUninitializedObject(original.GetType());
                foreach (FieldInfo f in AllFields(original.GetType())) f.SetValue(copy, f.GetValue(original));
                copy.m_destroyed = false;
                copy.m_destroyPending = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(new RefComparer());
            GameObject clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            if (parent == null || worldPositionStays)
            {
                // Placed where the original is in the world; otherwise its local placement is kept under the parent.
                Transform src = srcGo.m_transform, dst = clone.m_transform;
                dst.m_localPosition = src.position;
                dst.m_localRotation = src.rotation;
                dst.m_localScale = src.lossyScale;
            }
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component src && !(src is Transform)) CopyComponentFields(src, (Component)pair.Value, map);
            }

            if (parent != null) clone.m_transform.SetParent(parent, worldPositionStays);
            bool intoScene = parent == null || !parent.gameObject.m_isAsset;
            if (intoScene)
            {
                MakeSceneObject(clone.m_transform);
                if (parent == null) Scene.Roots.Add(clone);
                Lifecycle.RefreshActive(clone);
            }

            return (Object)map[original];
        }

        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared)) yield return f;
        }

        /// <summary>The hierarchy's objects and components, built inert (flagged as assets until placed).</summary>
        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true);
            go.tag = src.tag;
            go.m_activeSelf = src.m_activeSelf;
            map[src] = go;
            map[src.m_transform] = go.m_transform;
            go.m_transform.CopyPlacement(src.m_transform);
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                go.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.m_transform.m_children)
            {
                if (child.m_destroyed) continue;
                GameObject childCopy = CloneTree(child.m_gameObject, map);
                childCopy.m_transform.m_parent = go.m_transform;
                go.m_transform.m_children.Add(childCopy.m_transform);
            }
            return go;
        }

        private static void MakeSceneObject(Transform t)
        {
            t.m_gameObject.m_isAsset = false;
            t.m_gameObject.m_appliedActive = false;
            foreach (Transform child in t.m_children) MakeSceneObject(child);
        }

        private static void CopyComponentFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Every declared field is copied here, including private fields without
                // [SerializeField] and [NonSerialized] fields; Unity's Instantiate copies only
                // serialized fields, so the other fields keep the values that the clone's own
                // initializers give them.
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsDefined(typeof(NotCopiedAttribute), false)) continue;
                    object value = f.GetValue(src);
                    object mine = f.GetValue(dst);
                    // A UnityEvent field keeps whatever the clone's constructor made, so its
                    // listeners are not carried over; in Unity, Instantiate copies a UnityEvent's
                    // persistent listeners to the clone.
                    if (value is Events.UnityEventBase) continue;
                    if (!TryCopy(value, map, out object copied))
                    {
                        // Not something Unity would copy (a dictionary, a delegate, a plain object):
                        // the clone keeps what its own constructor made, or shares the reference.
                        if (mine != null) continue;
                        copied = value;
                    }
                    f.SetValue(dst, copied);
                }
            }
        }

        private static bool IsFrameworkType(Type t)
        {
            string n = t.FullName ?? "";
            return t.Assembly == typeof(object).Assembly || n.StartsWith("System.", StringComparison.Ordinal) ||
                   n.StartsWith("Newtonsoft.", StringComparison.Ordinal);
        }

        /// <summary>A copy as Unity's serialization makes it; false when the value is not one it copies.</summary>
        private static bool TryCopy(object value, Dictionary<object, object> map, out object copy)
        {
            copy = value;
            if (value == null || value is string) return true;
            if (value is Object o)
            {
                if (map.TryGetValue(o, out object mapped)) copy = mapped;
                return true;
            }
            Type type = value.GetType();
            if (type.IsValueType) return true;
            // Reusing an earlier copy keeps shared references and cycles between plain
            // serializable objects inside the clone; Unity's default serialization does not keep
            // such sharing, and two fields that point at one such object get separate copies.
            if (map.TryGetValue(value, out object done)) { copy = done; return true; }

            if (value is Array array)
            {
                var newArray = (Array)array.Clone();
                map[value] = newArray;
                for (int i = 0; i < array.Length; i++)
                {
                    TryCopy(array.GetValue(i), map, out object e);
                    newArray.SetValue(e, i);
                }
                copy = newArray;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (object item in (IList)value)
                {
                    TryCopy(item, map, out object e);
                    list.Add(e);
                }
                copy = list;
                return true;
            }
            if (type.IsSerializable && !IsFrameworkType(type) && !(value is Delegate))
            {
                object obj = type.GetConstructor(Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type)
                    : FormatterServices.GetUninitializedObject(type);
                map[value] = obj;
                foreach (FieldInfo f in AllFields(type))
                {
                    object v = f.GetValue(value);
                    if (!TryCopy(v, map, out object c)) c = v;
                    f.SetValue(obj, c);
                }
                copy = obj;
                return true;
            }
            return false;
        }
    }
}

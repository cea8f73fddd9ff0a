// Stand-in for the Unity engine: the base of every engine object (name, Destroy, Instantiate, and the
// "destroyed object equals null" check that Unity code relies on).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61,
    }

    public class Object
    {
        static int s_nextId = 1;
        int m_id = s_nextId++;
        string m_name = "";
        internal bool m_destroyed;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value ?? ""; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return m_id;
        }

        public override int GetHashCode()
        {
            return m_id;
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (ReferenceEquals(o, null) && other != null)
                return false;
            return this == o;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        internal static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null), yNull = ReferenceEquals(y, null);
            if (xNull && yNull) return true;
            if (yNull) return x.m_destroyed;
            if (xNull) return y.m_destroyed;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj))
                return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj))
                return;
            obj.DestroyNow();
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // One scene only: nothing is unloaded.
        }

        internal virtual void DestroyNow()
        {
            m_destroyed = true;
        }

        /// <summary>Called on a copy of an asset that Instantiate made member by member: a class that holds
        /// a mutable collection gives the copy its own.</summary>
        internal virtual void OnCloned()
        {
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in FindObjectsOfType(type))
                return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in FindObjectsOfType(type: typeof(T)))
                list.Add((T)o);
            return list.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject root in EngineLoop.SceneRoots())
            {
                foreach (GameObject go in root.SelfAndDescendants())
                {
                    if (!go.activeInHierarchy)
                        continue;
                    if (type.IsInstanceOfType(go))
                        found.Add(go);
                    foreach (Component c in go.m_components)
                    {
                        if (IsAlive(c) && type.IsInstanceOfType(c))
                            found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        public static Object Instantiate(Object original)
        {
            return InstantiateUnder(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return InstantiateUnder(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return InstantiateUnder(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return InstantiateUnder(original, null, false, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return InstantiateUnder(original, parent, true, position, rotation);
        }

        static Object InstantiateUnder(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!IsAlive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject source = original as GameObject;
            Component sourceComponent = original as Component;
            if (source == null && sourceComponent != null)
                source = sourceComponent.gameObject;
            if (source == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.m_id = s_nextId++;
                copy.name = original.name + "(Clone)";
                copy.OnCloned();
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Cloner.CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            if (parent != null)
                clone.transform.SetParent(parent, worldStays);
            if (position.HasValue)
                clone.transform.position = position.Value;
            if (rotation.HasValue)
                clone.transform.rotation = rotation.Value;
            clone.EnterScene();

            if (sourceComponent != null)
                return map[sourceComponent];
            return clone;
        }

        /// <summary>Copies a GameObject tree as Unity's Instantiate does: serialized fields are copied
        /// (public or [SerializeField], not [NonSerialized]), references into the copied tree point at the
        /// copies, and every other field keeps the value a new instance starts with.</summary>
        internal static class Cloner
        {
            public static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
            {
                GameObject clone = Copy(source, map);
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    Component from = pair.Key as Component;
                    if (from == null || from is Transform)
                        continue;
                    CopySerializedFields(from, (Component)pair.Value, map);
                }
                return clone;
            }

            static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
            {
                GameObject go = GameObject.CreateDetached(source.name);
                go.m_activeSelf = source.m_activeSelf;
                go.layer = source.layer;
                go.tag = source.tag;
                map[source] = go;
                map[source.transform] = go.transform;
                go.transform.CopyLocalFrom(source.transform);
                foreach (Component c in source.m_components)
                {
                    if (c is Transform || !IsAlive(c))
                        continue;
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.name = c.name;
                    Behaviour b = copy as Behaviour;
                    if (b != null)
                        b.m_enabled = ((Behaviour)c).m_enabled;
                    go.AttachComponent(copy);
                    map[c] = copy;
                }
                foreach (Transform child in source.transform.m_children)
                {
                    GameObject childCopy = Copy(child.gameObject, map);
                    childCopy.transform.AttachTo(go.transform);
                }
                return go;
            }

            public static bool IsSerialized(FieldInfo f)
            {
                if (f.IsStatic || f.IsLiteral || f.IsInitOnly)
                    return false;
                if (f.IsDefined(typeof(NonSerializedAttribute), false))
                    return false;
                if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                    return false;
                return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
            }

            static void CopySerializedFields(object from, object to, Dictionary<Object, Object> map)
            {
                for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!IsSerialized(f))
                            continue;
                        f.SetValue(to, CloneValue(f.GetValue(from), map, 0));
                    }
                }
            }

            static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
            {
                if (value == null || depth > 8)
                    return value;
                Object o = value as Object;
                if (!ReferenceEquals(o, null))
                {
                    Object mapped;
                    return map.TryGetValue(o, out mapped) ? mapped : o;
                }
                Type type = value.GetType();
                if (type.IsPrimitive || type.IsEnum || value is string)
                    return value;
                if (type.IsArray)
                {
                    Array a = (Array)value;
                    Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                        copy.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                    return copy;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    IList list = (IList)value;
                    IList copy = (IList)Activator.CreateInstance(type);
                    foreach (object item in list)
                        copy.Add(CloneValue(item, map, depth + 1));
                    return copy;
                }
                if (type.IsSerializable && !type.IsValueType && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    object copy = Activator.CreateInstance(type, true);
                    CopySerializedFields(value, copy, map);
                    return copy;
                }
                return value;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}

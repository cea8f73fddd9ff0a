// Stand-in for the Unity engine: GameObject, its components, activation and the lifecycle calls that
// activation and AddComponent make (Awake, OnEnable, OnDisable).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        // Part of an asset (a prefab read by Resources.Load): outside the scene, never updated.
        internal bool m_isAsset;
        readonly Transform m_transform;

        /// <summary>
        /// Any int is kept as the layer. Unity only takes layers 0 to 31 and logs an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string can be set as a tag and is simply compared by CompareTag and the tag
        /// searches. Unity throws when a tag that is not defined in the tag manager is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, EngineLoop.LoadingAsset)
        {
            if (!m_isAsset)
                EngineLoop.AddRoot(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        GameObject(string name, bool asset)
        {
            this.name = name;
            m_isAsset = asset;
            m_transform = new Transform();
            AttachComponent(m_transform);
        }

        /// <summary>A GameObject that belongs to no scene yet (Instantiate's copies before they enter it).</summary>
        internal static GameObject CreateDetached(string name)
        {
            return new GameObject(name, true);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_isAsset || m_destroyed)
                    return false;
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.gameObject.m_activeSelf)
                        return false;
                }
                return true;
            }
        }

        [Obsolete]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            HierarchyActivationChanged(was);
        }

        [Obsolete]
        public void SetActiveRecursively(bool state)
        {
            foreach (GameObject go in SelfAndDescendants())
                go.SetActive(state);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    // A component that requires its own type is satisfied by itself, as in Unity.
                    if (t != null && t != componentType && !t.IsAbstract && GetComponent(t) == null)
                        AddComponent(t);
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            if (activeInHierarchy)
                EngineLoop.Awaken(c);
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        internal void DetachComponent(Component c)
        {
            m_components.Remove(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T && IsAlive(c))
                    return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && IsAlive(c))
                    return c;
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
            {
                if (c.GetType().Name == type && IsAlive(c))
                    return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T && IsAlive(c))
                    list.Add((T)(object)c);
            }
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && IsAlive(c))
                    list.Add(c);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject go in SelfAndDescendants())
            {
                if (!includeInactive && !go.activeInHierarchy && !m_isAsset)
                    continue;
                T c = go.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        public Component GetComponentInChildren(Type type)
        {
            foreach (GameObject go in SelfAndDescendants())
            {
                if (!go.activeInHierarchy && !m_isAsset)
                    continue;
                Component c = go.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (GameObject go in SelfAndDescendants())
            {
                if (!includeInactive && !go.activeInHierarchy && !m_isAsset)
                    continue;
                list.AddRange(go.GetComponents<T>());
            }
            return list.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in SelfAndDescendants())
            {
                if (!includeInactive && !go.activeInHierarchy && !m_isAsset)
                    continue;
                list.AddRange(go.GetComponents(type));
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        /// <summary>
        /// includeInactive is ignored: every ancestor is searched, active or not. Unity, given
        /// false, leaves out components on inactive objects.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            for (Transform t = m_transform; t != null; t = t.m_parent)
                list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy)
                return;
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour && IsAlive(c))
                    received |= EngineLoop.InvokeMessage(c, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// options is ignored, because each object is sent DontRequireReceiver, so no error is
        /// logged when nothing receives the message. Unity logs one under RequireReceiver.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
                t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// As in SendMessageUpwards, options is ignored here, so a message that reaches no receiver
        /// in the whole tree logs nothing. Unity logs an error for it under RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (GameObject go in SelfAndDescendants())
                go.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        // ---- find ----

        /// <summary>Finds an active object by name, or by path when the name holds a '/'.</summary>
        public static GameObject Find(string name)
        {
            if (name == null)
                return null;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject root in EngineLoop.SceneRoots())
                {
                    if (root.name != rootName || !root.activeInHierarchy)
                        continue;
                    if (slash < 0)
                        return root;
                    Transform t = root.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
                return null;
            }
            foreach (GameObject root in EngineLoop.SceneRoots())
            {
                foreach (GameObject go in root.SelfAndDescendants())
                {
                    if (go.name == name && go.activeInHierarchy)
                        return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        /// <summary>
        /// A tag that no object has, defined or not, gives an empty array here and null from
        /// FindWithTag. Unity throws a UnityException when the tag is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in EngineLoop.SceneRoots())
            {
                foreach (GameObject go in root.SelfAndDescendants())
                {
                    if (go.tag == tag && go.activeInHierarchy)
                        list.Add(go);
                }
            }
            return list.ToArray();
        }

        // ---- internals ----

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                foreach (GameObject go in child.gameObject.SelfAndDescendants())
                    yield return go;
            }
        }

        /// <summary>A copy made by Instantiate joins the scene: it becomes a root if it has no parent, and its
        /// components wake up.</summary>
        internal void EnterScene()
        {
            foreach (GameObject go in SelfAndDescendants())
                go.m_isAsset = false;
            if (m_transform.m_parent == null)
                EngineLoop.AddRoot(this);
            if (activeInHierarchy)
                ActivateTree();
        }

        /// <summary>Runs the Awake/OnEnable or OnDisable calls that a change of activeInHierarchy causes in
        /// this object and below.</summary>
        internal void HierarchyActivationChanged(bool wasActive)
        {
            bool now = activeInHierarchy;
            if (wasActive == now)
                return;
            if (now)
                ActivateTree();
            else
                DeactivateTree();
        }

        void ActivateTree()
        {
            if (!activeInHierarchy)
                return;
            foreach (Component c in m_components.ToArray())
            {
                if (IsAlive(c))
                    EngineLoop.Awaken(c);
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                if (child.gameObject.m_activeSelf)
                    child.gameObject.ActivateTree();
            }
        }

        void DeactivateTree()
        {
            foreach (Component c in m_components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && IsAlive(b))
                    EngineLoop.Disable(b);
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                if (child.gameObject.m_activeSelf)
                    child.gameObject.DeactivateTree();
            }
        }

        internal override void DestroyNow()
        {
            if (m_destroyed)
                return;
            bool wasActive = activeInHierarchy;
            foreach (Transform child in m_transform.m_children.ToArray())
                child.gameObject.DestroyNow();
            foreach (Component c in m_components.ToArray())
            {
                if (c is Transform)
                    continue;
                c.DestroyComponent(wasActive);
            }
            m_transform.Detach();
            EngineLoop.RemoveRoot(this);
            m_transform.m_destroyed = true;
            m_destroyed = true;
        }
    }
}

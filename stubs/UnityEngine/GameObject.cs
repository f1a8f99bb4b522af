// Stand-in for the Unity engine (UnityEngine.GameObject): components, activity, tags and the scene lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        /// <summary>Stands for a prefab or scene object whose content is missing (the placeholder rule).</summary>
        internal bool m_Placeholder;

        /// <summary>Made for a GameObject field of a placeholder's component: the prefab's reference, not one of its listed items.</summary>
        internal bool m_FieldObject;
        /// <summary>A loaded asset (prefab), not part of the scene: never active, never updated.</summary>
        internal bool m_Asset;
        internal bool m_DontDestroyOnLoad;
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, false, false)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool rectTransform, bool asset, bool placeholder)
        {
            this.name = name;
            m_Asset = asset;
            m_Placeholder = placeholder;
            m_Transform = rectTransform ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!asset)
            {
                PlayerLoop.roots.Add(this);
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        public int layer { get; set; }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        #region Activity

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        /// <summary>Active and in the scene: a loaded asset (prefab) is never active in a hierarchy.</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (!ActiveFlags)
                {
                    return false;
                }
                GameObject root = m_Transform.root.m_GameObject;
                return !root.m_Asset && !root.m_Destroyed;
            }
        }

        /// <summary>This object and all its parents are set active (assets too).</summary>
        internal bool ActiveFlags
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>Awake/OnEnable or OnDisable run on the objects whose activeInHierarchy changes.</summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            if (activeInHierarchy != before)
            {
                PlayerLoop.ActiveChanged(this, !before);
            }
        }

        #endregion

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return PlayerLoop.AddComponent(this, componentType);
        }

        /// <summary>On a placeholder a missing component is added (the placeholder rule).</summary>
        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            // Unity's GetComponent only looks and gives null when nothing matches; here a
            // placeholder also gets the missing component added, where PlayerLoop.CanAdd allows
            // the type.
            if (c == null && m_Placeholder && PlayerLoop.CanAdd(type))
            {
                c = AddComponent(type);
            }
            return c;
        }

        public Component GetComponent(string type)
        {
            Type t = PlayerLoop.ComponentType(type);
            return t == null ? null : GetComponent(t);
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            Collect(typeof(T), false, true, list);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        /// <summary>Depth first over this object and its children; on a placeholder a missing one is added here.</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(typeof(T), true, includeInactive, list);
            // Unity would give null here; on a placeholder the component is added to this object
            // itself, not to a child.
            if (list.Count == 0 && m_Placeholder && PlayerLoop.CanAdd(typeof(T)))
            {
                return GetComponent<T>();
            }
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>
        /// On a placeholder where none is found, a game script asked for stands for the items the prefab lists
        /// below it: each child (active ones unless includeInactive; not a field's object) gets one (the placeholder rule).
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(typeof(T), true, includeInactive, list);
            // Unity gives an empty array here; the check on the assembly keeps types from the same
            // assembly as GameObject from being added to the children.
            if (list.Count == 0 && m_Placeholder && PlayerLoop.CanAdd(typeof(T)) && typeof(T).Assembly != typeof(GameObject).Assembly)
            {
                foreach (Transform child in m_Transform.m_Children.ToArray())
                {
                    if ((includeInactive || child.m_GameObject.activeSelf) && !child.m_GameObject.m_FieldObject)
                    {
                        child.m_GameObject.AddComponent(typeof(T));
                    }
                }
                Collect(typeof(T), true, includeInactive, list);
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (t.m_GameObject.ActiveFlags)
                {
                    Component c = t.m_GameObject.FindComponent(typeof(T));
                    if (c != null)
                    {
                        return (T)(object)c;
                    }
                }
            }
            return default(T);
        }

        private void Collect<T>(Type type, bool children, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !ActiveFlags)
            {
                return;
            }
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    list.Add((T)(object)c);
                }
            }
            if (children)
            {
                foreach (Transform child in m_Transform.m_Children.ToArray())
                {
                    child.m_GameObject.Collect(type, true, includeInactive, list);
                }
            }
        }

        #endregion

        #region Messages

        /// <summary>Calls the method on every MonoBehaviour of this object (active objects only).</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour && !c.m_Destroyed)
                {
                    received |= PlayerLoop.CallMessage(c, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>Calls the method on every MonoBehaviour of this object and of each of its parents.</summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (MonoBehaviour mb in t.gameObject.GetComponents<MonoBehaviour>())
                {
                    received |= PlayerLoop.CallMessage(mb, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
            }
        }

        /// <summary>Calls the method on every MonoBehaviour of this object and its active children.</summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>())
            {
                received |= PlayerLoop.CallMessage(mb, methodName, parameter);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        #endregion

        #region Scene lookups

        /// <summary>
        /// An active object by name or "a/b/c" path. A scene object that is not there is a placeholder
        /// (the scene is missing): created as a root, with the path's children under it.
        /// </summary>
        public static GameObject Find(string name)
        {
            string path = name.TrimStart('/');
            string[] parts = path.Split('/');
            foreach (GameObject root in PlayerLoop.roots.ToArray())
            {
                GameObject found = FindActive(root.m_Transform, parts);
                if (found != null)
                {
                    return found;
                }
            }
            // Unity returns null whenever no active match exists. Here a placeholder root is made
            // only when no active root has the first name. An active root of that name that is not
            // a placeholder gives null.
            GameObject first = null;
            foreach (GameObject root in PlayerLoop.roots)
            {
                if (root.name == parts[0] && root.activeInHierarchy)
                {
                    first = root;
                    break;
                }
            }
            if (first == null)
            {
                first = new GameObject(parts[0], true, false, true);
            }
            else if (!first.m_Placeholder)
            {
                return null;
            }
            if (parts.Length == 1)
            {
                return first;
            }
            Transform t = first.m_Transform.Find(path.Substring(parts[0].Length + 1));
            return t != null && t.m_GameObject.activeInHierarchy ? t.m_GameObject : null;
        }

        private static GameObject FindActive(Transform t, string[] parts)
        {
            if (!t.m_GameObject.activeInHierarchy)
            {
                return null;
            }
            if (t.m_GameObject.name == parts[0])
            {
                Transform cur = t;
                for (int i = 1; i < parts.Length && cur != null; i++)
                {
                    Transform next = null;
                    foreach (Transform child in cur.m_Children)
                    {
                        if (child.m_GameObject.name == parts[i] && child.m_GameObject.activeInHierarchy)
                        {
                            next = child;
                            break;
                        }
                    }
                    cur = next;
                }
                if (cur != null)
                {
                    return cur.m_GameObject;
                }
            }
            foreach (Transform child in t.m_Children)
            {
                GameObject found = FindActive(child, parts);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>The first active object with the tag; a missing scene object is a placeholder root named after the tag.</summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in PlayerLoop.AllSceneObjects())
            {
                if (go.m_Tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            // Unity returns null when no active object has the tag, rather than making an object.
            GameObject placeholder = new GameObject(tag, true, false, true);
            placeholder.m_Tag = tag;
            return placeholder;
        }

        #endregion
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}

// Stand-in for the Unity engine's player loop: the scene, the frame loop (lifecycle, coroutines, Invoke, Destroy),
// Instantiate and the placeholder rule. Its state belongs to the running EngineHost and is reset by it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        /// <summary>Virtual seconds a frame lasts.</summary>
        internal const float FrameStep = 1f / 30f;
        /// <summary>Virtual seconds between FixedUpdate calls (Unity's default).</summary>
        internal const float FixedStep = 0.02f;
        /// <summary>Real milliseconds a frame waits at most for the requests in flight before the host fails.</summary>
        private const int NetworkWaitMs = 60000;

        private const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal sealed class InvokeEntry
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal float due;
            internal readonly float repeat;

            internal InvokeEntry(MonoBehaviour owner, string method, float due, float repeat)
            {
                this.owner = owner;
                this.method = method;
                this.due = due;
                this.repeat = repeat;
            }
        }

        private sealed class PendingDestroy
        {
            internal Object target;
            internal float due;
        }

        private static readonly object Skip = new object();

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
        private static readonly List<Task> s_Requests = new List<Task>();
        // a stand-in server's "still handling what the game sent" (or a notice of its due): kept from its start to its stop, across hosts
        private static readonly List<Func<bool>> s_Busy = new List<Func<bool>>();
        private static readonly List<Type> s_Filling = new List<Type>();
        private static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        private static readonly Dictionary<string, Type> s_ComponentTypes = new Dictionary<string, Type>();

        internal static float time;
        internal static float deltaTime;
        internal static float unscaledTime;
        internal static float timeScale = 1f;
        internal static int frameCount;
        private static float s_FixedTime;
        private static bool s_QuitSent;

        /// <summary>A clean scene at time 0 (a new EngineHost).</summary>
        internal static void Reset()
        {
            // what the last run left is gone: references to it test null, as destroyed objects do
            foreach (GameObject go in AllSceneObjects())
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
            roots.Clear();
            invokes.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Destroys.Clear();
            s_Requests.Clear();
            s_Filling.Clear();
            time = 0f;
            deltaTime = 0f;
            unscaledTime = 0f;
            timeScale = 1f;
            frameCount = 0;
            Input.s_ReleaseFrame = -1;
            s_FixedTime = 0f;
            s_QuitSent = false;
            Resources.ClearCache();
        }

        #region Frame

        /// <summary>One frame: Start, FixedUpdate (as often as fixed steps fit), Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines, then Destroy.</summary>
        internal static void RunFrame()
        {
            // Before the frame begins, this blocks in real time until every request added since
            // the last frame is answered, and throws a TimeoutException after NetworkWaitMs. Unity
            // never holds a frame for a network request, so there an answer may arrive any number
            // of frames later.
            WaitForRequests();
            frameCount++;
            // Each frame lasts exactly FrameStep virtual seconds, whatever real time has passed.
            // time advances by FrameStep times timeScale, and unscaledTime by FrameStep alone.
            // Unity instead measures deltaTime from the real time between frames. With timeScale
            // 1, thirty frames advance both clocks by one second.
            deltaTime = FrameStep * timeScale;
            time += deltaTime;
            unscaledTime += FrameStep;
            // The frame waits in real time while any registered busy check returns true, and
            // throws after NetworkWaitMs. Unity has no such wait; there, frames keep running while
            // a server is still working.
            WaitWhileBusy();

            MonoBehaviour[] behaviours = s_Behaviours.ToArray();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_Awoken && !mb.m_Started && mb.isActiveAndEnabled)
                {
                    mb.m_Started = true;
                    IEnumerator routine = Call(mb, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        StartCoroutine(mb, routine, "Start");
                    }
                }
            }
            while (s_FixedTime + FixedStep <= time)
            {
                s_FixedTime += FixedStep;
                foreach (MonoBehaviour mb in behaviours)
                {
                    if (mb.m_Started && mb.isActiveAndEnabled)
                    {
                        Call(mb, "FixedUpdate");
                    }
                }
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_Started && mb.isActiveAndEnabled)
                {
                    Call(mb, "Update");
                }
            }
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_Started && mb.isActiveAndEnabled)
                {
                    Call(mb, "LateUpdate");
                }
            }
            RunCoroutines(true);
            RunDestroys();
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
            if (Application.isQuitting && !s_QuitSent)
            {
                // Application.Quit: every script hears OnApplicationQuit before the player stops
                s_QuitSent = true;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.m_GameObject.activeInHierarchy)
                    {
                        Call(mb, "OnApplicationQuit");
                    }
                }
                PlayerPrefs.Save();
                // then the player stops: every object is destroyed (OnDisable, OnDestroy)
                foreach (GameObject root in roots.ToArray())
                {
                    DestroyNow(root);
                }
                Application.RemoveMadeFolder();
            }
        }

        /// <summary>
        /// Network I/O is real, but virtual time does not advance while a request is in flight: the next frame waits in
        /// real time for every answer, so a run gives the same result at any load. An answer that never comes fails the host.
        /// </summary>
        private static void WaitForRequests()
        {
            s_Requests.RemoveAll(t => t.IsCompleted);
            if (s_Requests.Count > 0 && !Task.WaitAll(s_Requests.ToArray(), NetworkWaitMs))
            {
                throw new TimeoutException("No answer to a request in " + NetworkWaitMs / 1000 + " real seconds");
            }
            s_Requests.Clear();
        }

        internal static void SetBusy(Func<bool> busy, bool on)
        {
            lock (s_Busy)
            {
                if (on)
                {
                    s_Busy.Add(busy);
                }
                else
                {
                    s_Busy.Remove(busy);
                }
            }
        }

        private static void WaitWhileBusy()
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(NetworkWaitMs);
            Func<bool>[] busy;
            lock (s_Busy)
            {
                busy = s_Busy.ToArray();
            }
            while (Array.Exists(busy, b => b()))
            {
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException("A server still busy after " + NetworkWaitMs / 1000 + " real seconds");
                }
                System.Threading.Thread.Sleep(1);
            }
        }

        // the requests sent since this frame began, answered yet or not: the next frame waits for them, so whether a
        // frame more runs does not hang on how fast the answer came
        internal static int RequestsInFlight
        {
            get { return s_Requests.Count; }
        }

        internal static void AddRequest(Task request)
        {
            s_Requests.Add(request);
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.owner.m_Destroyed)
                {
                    invokes.Remove(e);
                    continue;
                }
                if (time < e.due || !invokes.Contains(e))
                {
                    continue;
                }
                if (e.repeat > 0f)
                {
                    e.due += e.repeat;
                }
                else
                {
                    invokes.Remove(e);
                }
                CallMethod(e.owner, e.method, null);
            }
        }

        private static void RunDestroys()
        {
            foreach (PendingDestroy d in s_Destroys.ToArray())
            {
                if (time >= d.due)
                {
                    s_Destroys.Remove(d);
                    DestroyNow(d.target);
                }
            }
        }

        #endregion

        #region Lifecycle

        /// <summary>Calls a lifecycle method (private ones too), logging what it throws as Unity does.</summary>
        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            return m == null ? null : Invoke(m, mb, null);
        }

        internal static object CallMethod(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, value == null ? 0 : 1) ?? FindMethod(mb.GetType(), name, value == null ? 1 : 0);
            if (m == null)
            {
                Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " which does not exist");
                return null;
            }
            return Invoke(m, mb, m.GetParameters().Length == 0 ? null : new object[] { value });
        }

        /// <summary>SendMessage: true when the component has the method.</summary>
        internal static bool CallMessage(Component c, string name, object value)
        {
            MethodInfo m = FindMethod(c.GetType(), name, value == null ? 0 : 1) ?? FindMethod(c.GetType(), name, value == null ? 1 : 0);
            if (m == null)
            {
                return false;
            }
            Invoke(m, c, m.GetParameters().Length == 0 ? null : new object[] { value });
            return true;
        }

        private static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            string key = type.FullName + ":" + name + ":" + parameterCount;
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(AllInstance))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.ContainsGenericParameters)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_Methods[key] = found;
            return found;
        }

        private static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                Call(mb, "OnEnable");
            }
        }

        /// <summary>go's activeInHierarchy has changed: callbacks on it and its children that follow it.</summary>
        internal static void ActiveChanged(GameObject go, bool active)
        {
            List<GameObject> objects = new List<GameObject>();
            CollectFollowing(go, objects);
            foreach (GameObject o in objects)
            {
                foreach (Component c in o.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed)
                    {
                        continue;
                    }
                    if (active)
                    {
                        if (o.activeInHierarchy)
                        {
                            Activate(mb);
                        }
                    }
                    else
                    {
                        StopCoroutines(mb, null, null);
                        if (mb.m_Awoken && mb.m_Enabled)
                        {
                            Call(mb, "OnDisable");
                        }
                    }
                }
            }
        }

        private static void CollectFollowing(GameObject go, List<GameObject> objects)
        {
            objects.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    CollectFollowing(child.m_GameObject, objects);
                }
            }
        }

        #endregion

        #region Components

        internal static bool CanAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters
                && !typeof(Transform).IsAssignableFrom(type);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            return AddComponent(go, type, null);
        }

        /// <summary>Adds the component; configure sets the values a prefab holds in it, before Awake.</summary>
        internal static Component AddComponent(GameObject go, Type type, Action<Component> configure)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform))
                {
                    UseRectTransform(go);
                }
                return go.m_Transform;
            }
            if (!CanAdd(type))
            {
                Debug.LogError("AddComponent: " + type + " is not a component that can be added");
                return null;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && go.FindComponent(required) == null)
                    {
                        AddComponent(go, required);
                    }
                }
            }
            Component c = (Component)Create(type);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            // Unity has no counterpart to filling a placeholder's null serialized fields with
            // children named after those fields and with the values PrefabLayout gives. In Unity,
            // AddComponent never creates child objects for a component's fields.
            if (go.m_Placeholder && type.Assembly != typeof(Object).Assembly)
            {
                FillPlaceholder(c);
                PrefabLayout.SetValues(c);
            }
            if (configure != null)
            {
                configure(c);
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                s_Behaviours.Add(mb);
                if (go.activeInHierarchy)
                {
                    Activate(mb);
                }
            }
            return c;
        }

        private static object Create(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>Adding a RectTransform replaces the Transform (as Unity does), keeping values and hierarchy.</summary>
        private static void UseRectTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            }
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = rt;
                rt.m_Children.Add(child);
            }
            old.m_Children.Clear();
            old.m_Destroyed = true;
            go.m_Components[0] = rt;
            go.m_Transform = rt;
        }

        /// <summary>A component type by its name (for GetComponent("Name")), from every loaded assembly.</summary>
        internal static Type ComponentType(string name)
        {
            Type found;
            if (s_ComponentTypes.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = Array.FindAll(e.Types, t => t != null);
                }
                foreach (Type t in types)
                {
                    if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
                    {
                        found = t;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            s_ComponentTypes[name] = found;
            return found;
        }

        #endregion

        #region Placeholder rule

        /// <summary>A child of a placeholder, created because the game asked for it.</summary>
        internal static Transform CreatePlaceholderChild(Transform parent, string name)
        {
            GameObject go = new GameObject(name, true, true, true);
            go.m_Transform.m_Parent = parent;
            parent.m_Children.Add(go.m_Transform);
            PrefabLayout.AddButtons(go.m_Transform);
            return go.m_Transform;
        }

        /// <summary>
        /// A game component added to a placeholder gets its null serialized fields filled: Component/GameObject
        /// fields with children named after the fields, arrays and lists empty (an array whose elements
        /// PrefabLayout knows: those), strings "", serializable classes new; not a field that PrefabLayout leaves
        /// for the component's own code to set.
        /// </summary>
        private static void FillPlaceholder(Component c)
        {
            s_Filling.Add(c.GetType());
            try
            {
                for (Type t = c.GetType(); !IsCoreBase(t); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(AllInstance))
                    {
                        if (f.IsInitOnly || f.IsLiteral || !IsSerialized(f) || !ReferenceEquals(f.GetValue(c), null)
                            || PrefabLayout.IsSetByCode(c, f.Name))
                        {
                            continue;
                        }
                        object value = PlaceholderValue(c, f);
                        if (value != null)
                        {
                            f.SetValue(c, value);
                            PrefabLayout.SetStartState(c, f.Name, value);
                        }
                    }
                }
            }
            finally
            {
                s_Filling.RemoveAt(s_Filling.Count - 1);
            }
        }

        private static object PlaceholderValue(Component c, FieldInfo f)
        {
            Type ft = f.FieldType;
            if (ft == typeof(string))
            {
                return "";
            }
            if (ft.IsArray)
            {
                string[] paths = PrefabLayout.ElementPathsOf(c, f.Name);
                Array array = Array.CreateInstance(ft.GetElementType(), paths != null ? paths.Length : 0);
                for (int i = 0; i < array.Length; i++)
                {
                    GameObject element = c.transform.Find(paths[i]).m_GameObject;
                    array.SetValue(ft.GetElementType() == typeof(GameObject) ? (object)element : element.GetComponent(ft.GetElementType()), i);
                }
                return array;
            }
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(ft);
            }
            if (ft == typeof(GameObject))
            {
                GameObject fieldObject = c.transform.Find(PrefabLayout.PathOf(c, f.Name)).m_GameObject;
                fieldObject.m_FieldObject = true;
                return fieldObject;
            }
            if (typeof(Transform).IsAssignableFrom(ft) || (CanAdd(ft) && !s_Filling.Contains(ft)))
            {
                return c.transform.Find(PrefabLayout.PathOf(c, f.Name)).m_GameObject.GetComponent(ft);
            }
            if (ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
            {
                return Activator.CreateInstance(ft);
            }
            return null;
        }

        /// <summary>Unity's serialized fields: public ones (not [NonSerialized]) and [SerializeField] ones.</summary>
        private static bool IsSerialized(FieldInfo f)
        {
            return (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false);
        }

        private static bool IsCoreBase(Type t)
        {
            return t == null || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)
                || t == typeof(Object) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(object);
        }

        #endregion

        #region Instantiate

        internal static Object Instantiate(Object original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
            if (source == null)
            {
                // an asset (material, sprite ...): a copy of its fields
                Object copy = (Object)Create(original.GetType());
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CopyTree(source, null, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
                Behaviour b = pair.Key as Behaviour;
                if (b != null)
                {
                    ((Behaviour)pair.Value).m_Enabled = b.m_Enabled;
                }
            }
            clone.name = source.name + "(Clone)";
            clone.m_Asset = false;
            roots.Add(clone);
            clone.m_Transform.m_LocalPosition = source.m_Transform.position;
            clone.m_Transform.m_LocalRotation = source.m_Transform.rotation;
            if (clone.activeInHierarchy)
            {
                ActiveChanged(clone, true);
            }
            return original is GameObject ? clone : map[original];
        }

        private static GameObject CopyTree(GameObject source, GameObject parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(source.name, source.m_Transform is RectTransform, true, source.m_Placeholder);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            Transform st = source.m_Transform;
            Transform t = go.m_Transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            if (t is RectTransform)
            {
                ((RectTransform)t).CopyRect((RectTransform)st);
            }
            map[source] = go;
            map[st] = t;
            if (parent != null)
            {
                t.m_Parent = parent.m_Transform;
                parent.m_Transform.m_Children.Add(t);
            }
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)Create(c.GetType());
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
                if (copy is MonoBehaviour)
                {
                    s_Behaviours.Add((MonoBehaviour)copy);
                }
            }
            foreach (Transform child in st.m_Children)
            {
                CopyTree(child.m_GameObject, go, map, pairs);
            }
            return go;
        }

        /// <summary>
        /// Copies the serialized fields (the game's) or all fields (the engine's own types); references into the
        /// copied tree point at the copies.
        /// </summary>
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = to.GetType(); !IsCoreBase(t); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(AllInstance))
                {
                    if (f.IsInitOnly || f.IsLiteral || (!engine && !IsSerialized(f)))
                    {
                        continue;
                    }
                    object value = CloneValue(f.GetValue(from), map, depth);
                    if (value != Skip)
                    {
                        f.SetValue(to, value);
                    }
                }
            }
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsValueType || value is string)
            {
                return value;
            }
            if (value is Delegate || depth >= 10)
            {
                return Skip;
            }
            Array array = value as Array;
            if (array != null && array.Rank == 1)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element = CloneValue(array.GetValue(i), map, depth + 1);
                    if (element != Skip)
                    {
                        copy.SetValue(element, i);
                    }
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object element in (IList)value)
                {
                    object e = CloneValue(element, map, depth + 1);
                    if (e != Skip)
                    {
                        copy.Add(e);
                    }
                }
                return copy;
            }
            // a plain class: the engine's own ones and the game's [Serializable] ones are copied by value
            bool engine = t.Assembly == typeof(Object).Assembly;
            bool game = !t.Assembly.GetName().Name.StartsWith("System") && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
            if ((engine || game) && !t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Create(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return Skip;
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object target, float delay)
        {
            s_Destroys.Add(new PendingDestroy { target = target, due = time + Math.Max(0f, delay) });
        }

        internal static void DestroyNow(Object target)
        {
            if (target.m_Destroyed)
            {
                return;
            }
            GameObject go = target as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    ActiveChanged(go, false);
                }
                List<GameObject> objects = new List<GameObject>();
                CollectAll(go, objects);
                foreach (GameObject o in objects)
                {
                    foreach (Component c in o.m_Components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && mb.m_Awoken && !mb.m_Destroyed)
                        {
                            Call(mb, "OnDestroy");
                        }
                    }
                }
                foreach (GameObject o in objects)
                {
                    o.m_Destroyed = true;
                    foreach (Component c in o.m_Components)
                    {
                        c.m_Destroyed = true;
                    }
                }
                Transform t = go.m_Transform;
                if (t.m_Parent != null)
                {
                    t.m_Parent.m_Children.Remove(t);
                }
                else
                {
                    roots.Remove(go);
                }
                return;
            }
            if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                return;
            }
            Component component = target as Component;
            if (component != null)
            {
                MonoBehaviour mb = component as MonoBehaviour;
                if (mb != null)
                {
                    StopCoroutines(mb, null, null);
                    if (mb.m_Awoken && mb.isActiveAndEnabled)
                    {
                        Call(mb, "OnDisable");
                    }
                    if (mb.m_Awoken)
                    {
                        Call(mb, "OnDestroy");
                    }
                }
                component.m_Destroyed = true;
                if (component.m_GameObject != null)
                {
                    component.m_GameObject.m_Components.Remove(component);
                }
                return;
            }
            target.m_Destroyed = true;
        }

        private static void CollectAll(GameObject go, List<GameObject> objects)
        {
            objects.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                CollectAll(child.m_GameObject, objects);
            }
        }

        /// <summary>Every object of the scene (inactive ones too), depth first from the roots.</summary>
        internal static List<GameObject> AllSceneObjects()
        {
            List<GameObject> objects = new List<GameObject>();
            foreach (GameObject root in roots)
            {
                CollectAll(root, objects);
            }
            return objects;
        }

        internal static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            foreach (GameObject go in AllSceneObjects())
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.m_Components)
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName, IEnumerator routine)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Owner == (object)owner && (methodName == null || co.m_MethodName == methodName)
                    && (routine == null || co.m_Routine == routine))
                {
                    co.m_Done = true;
                }
            }
        }

        /// <summary>Runs the coroutine to its next yield; a yielded IEnumerator runs nested.</summary>
        private static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Done = true;
                    return;
                }
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        co.m_Done = true;
                    }
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = current;
                co.m_YieldFrame = frameCount;
                WaitForSeconds seconds = current as WaitForSeconds;
                co.m_WaitUntil = seconds == null ? 0f : time + seconds.m_Seconds;
                return;
            }
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            object wait = co.m_Wait;
            if (wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || co.m_YieldFrame >= frameCount)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return time >= co.m_WaitUntil;
            }
            if (wait is Coroutine)
            {
                return ((Coroutine)wait).m_Done;
            }
            if (wait is AsyncOperation)
            {
                return ((AsyncOperation)wait).isDone;
            }
            if (wait is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)wait).keepWaiting;
            }
            // Any other yielded value, WaitForFixedUpdate included, resumes in the next frame's
            // pass after Update and Invoke. In Unity, WaitForFixedUpdate resumes right after the
            // FixedUpdate calls.
            return true;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy)
                {
                    co.m_Done = true;
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    Step(co);
                }
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        #endregion
    }
}

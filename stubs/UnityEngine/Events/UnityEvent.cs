// Stand-in for the Unity engine (UnityEngine.Events.UnityEvent): keeps its listeners and calls them on Invoke; the
// listeners a prefab holds (persistent calls: a target's method by name) come first and stay through
// RemoveAllListeners and Instantiate, as in Unity.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        // the listeners added at run time; readonly, so Instantiate does not copy them (as in Unity)
        protected readonly List<System.Delegate> mListeners = new List<System.Delegate>();

        public void RemoveAllListeners()
        {
            mListeners.Clear();
        }

        // Invoke calls a copy, so a listener may add or remove listeners while it runs.
        protected System.Delegate[] Snapshot()
        {
            return mListeners.ToArray();
        }
    }

    /// <summary>A listener the prefab holds: the target's public method of that name, without arguments.</summary>
    internal sealed class PersistentCall
    {
        internal Object m_Target;
        internal string m_MethodName;
    }

    public class UnityEvent : UnityEventBase
    {
        // the prefab's listeners; Instantiate copies them, the target re-pointed into the copy
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public void AddListener(UnityAction call)
        {
            mListeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            mListeners.Remove(call);
        }

        internal void AddPersistentListener(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName });
        }

        /// <summary>The prefab's listeners whose target is still there, then those added at run time.</summary>
        public void Invoke()
        {
            List<UnityAction> calls = new List<UnityAction>();
            foreach (PersistentCall call in m_PersistentCalls)
            {
                if (call.m_Target)
                {
                    MethodInfo m = call.m_Target.GetType().GetMethod(call.m_MethodName, BindingFlags.Instance | BindingFlags.Public, null, System.Type.EmptyTypes, null);
                    calls.Add((UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), call.m_Target, m));
                }
            }
            foreach (var d in Snapshot())
            {
                calls.Add((UnityAction)d);
            }
            foreach (var call in calls)
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            mListeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            mListeners.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var d in Snapshot())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}

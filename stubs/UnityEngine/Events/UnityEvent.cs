// Stand-in for the Unity engine (UnityEngine.Events.UnityEvent): keeps its listeners and calls them on Invoke.
using System.Collections.Generic;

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

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            mListeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            mListeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (var d in Snapshot())
            {
                ((UnityAction)d)();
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

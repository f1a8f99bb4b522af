// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): lifecycle methods found by name, coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;

        /// <summary>Runs the routine up to its first yield now; it goes on in later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine, null);
        }

        /// <summary>Starts the method of that name (which returns IEnumerator).</summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            IEnumerator routine = PlayerLoop.CallMethod(this, methodName, value) as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return PlayerLoop.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            PlayerLoop.StopCoroutines(this, methodName, null);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            PlayerLoop.StopCoroutines(this, null, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
            {
                routine.m_Done = true;
            }
        }

        public void StopAllCoroutines()
        {
            PlayerLoop.StopCoroutines(this, null, null);
        }

        /// <summary>Calls the method after time seconds (virtual time).</summary>
        public void Invoke(string methodName, float time)
        {
            PlayerLoop.invokes.Add(new PlayerLoop.InvokeEntry(this, methodName, Time.time + time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // A repeatRate of zero or less is accepted here and the call then runs only once, as
            // Invoke does, while Unity refuses repeat rates that are not above a small positive
            // bound.
            PlayerLoop.invokes.Add(new PlayerLoop.InvokeEntry(this, methodName, Time.time + time, repeatRate));
        }

        public void CancelInvoke()
        {
            PlayerLoop.invokes.RemoveAll(e => e.owner == (object)this);
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.invokes.RemoveAll(e => e.owner == (object)this && e.method == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return PlayerLoop.invokes.Exists(e => e.owner == (object)this && e.method == methodName);
        }

        public bool IsInvoking()
        {
            return PlayerLoop.invokes.Exists(e => e.owner == (object)this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}

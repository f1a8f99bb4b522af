/*
 * Adds a click callback to any GameObject through the pointer click interface.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Galletor.Hunter.Framework.Event
{
    /// <summary>
    /// 给任意 GameObject 加点击回调：EventTriggerListener.Get(go).onClick = go => {...}
    /// </summary>
    public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
    {
        public delegate void VoidDelegate(GameObject go);

        /// <summary>
        /// A single delegate field: assigning with = replaces any earlier handler, and += adds to
        /// it.
        /// </summary>
        public VoidDelegate onClick;

        public static EventTriggerListener Get(GameObject go)
        {
            // Reuses an existing listener, so calling Get again returns the same component.
            EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
            if (listener == null)
                listener = go.AddComponent<EventTriggerListener>();
            return listener;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (this.onClick != null)
                this.onClick(this.gameObject);
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.EventSystems.BaseEventData, PointerEventData): what a handler is told
// about the touch the host makes.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
            currentInputModule = eventSystem;
        }

        public EventSystem currentInputModule { get; private set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public InputButton button { get; set; }

        /// <summary>The object that took the pointer down.</summary>
        public GameObject pointerPress { get; set; }
    }
}

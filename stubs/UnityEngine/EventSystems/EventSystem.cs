// Stand-in for the Unity engine (UnityEngine.EventSystems.EventSystem): the current selection, and the host's touches
// (Click, Type) delivered to the handlers as Unity's input module does.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem mCurrent;
        private GameObject mCurrentSelected;

        /// <summary>The scene's event system; made on first use, as the scene that held it is not shipped.</summary>
        public static EventSystem current
        {
            get
            {
                if (mCurrent == null)
                {
                    mCurrent = new GameObject("EventSystem").AddComponent<EventSystem>();
                }
                return mCurrent;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return mCurrentSelected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            mCurrentSelected = selected;
        }

        protected override void OnEnable()
        {
            if (mCurrent == null)
            {
                mCurrent = this;
            }
        }

        protected override void OnDestroy()
        {
            if (mCurrent == this)
            {
                mCurrent = null;
            }
        }

        /// <summary>
        /// A touch on go: pointer down, up and click, each sent to the first object from go up its parents with a
        /// handler for it; a pressed control (Selectable) becomes the selection. Returns whether anything handled the click.
        /// whileHeld runs between down and up (a touch held down while the host runs frames).
        /// </summary>
        public bool Click(GameObject go, System.Action whileHeld = null)
        {
            var data = new PointerEventData(this);
            SetSelectedGameObject(null);
            var downTarget = Execute<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            if (whileHeld != null)
            {
                whileHeld();
            }
            var clickTarget = FindHandler<IPointerClickHandler>(go);
            data.pointerPress = downTarget ?? clickTarget;
            Execute<IPointerUpHandler>(data.pointerPress ?? go, h => h.OnPointerUp(data));
            if (clickTarget == null)
            {
                return downTarget != null;
            }
            Execute<IPointerClickHandler>(clickTarget, h => h.OnPointerClick(data));
            return true;
        }

        /// <summary>Typing into the InputField on go: the text is set and the edit ended, as when the keyboard closes.</summary>
        public bool Type(GameObject go, string text)
        {
            var input = go.GetComponent<InputField>();
            if (input == null || !input.IsActive() || !input.IsInteractable())
            {
                return false;
            }
            SetSelectedGameObject(go);
            try
            {
                input.text = text;
                input.onEndEdit.Invoke(input.text);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        private static GameObject FindHandler<T>(GameObject go) where T : class
        {
            for (var t = go == null ? null : go.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static GameObject Execute<T>(GameObject go, System.Action<T> call) where T : class
        {
            var target = FindHandler<T>(go);
            if (target != null)
            {
                foreach (var h in Handlers<T>(target))
                {
                    // as Unity's ExecuteEvents: a handler's exception is logged, the others still run
                    try
                    {
                        call(h);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            return target;
        }

        // The handlers of T on go; a Behaviour counts only when active and enabled.
        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            var list = new List<T>();
            foreach (var c in go.GetComponents<Component>())
            {
                var h = c as T;
                var b = c as Behaviour;
                if (h != null && (b == null || b.isActiveAndEnabled))
                {
                    list.Add(h);
                }
            }
            return list;
        }
    }
}

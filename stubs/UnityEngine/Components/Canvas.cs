// Stand-in for the Unity engine (UnityEngine.Canvas, CanvasGroup): nothing is drawn; the settings the game gives
// are kept, and a CanvasGroup that is not interactable stops the controls under it (see Selectable).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        private float mScaleFactor = 1f;

        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }

        public float scaleFactor
        {
            get { return mScaleFactor; }
            set { mScaleFactor = Mathf.Max(0.01f, value); }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }
}

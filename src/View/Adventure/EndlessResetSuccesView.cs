/*
 * On wake, replaces the sprite on the child named "Text" with the image at a path resolved through
 * ResourceManager.
 */
using Galletor.Hunter.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Adventure
{
    public class EndlessResetSuccesView : MonoBehaviour
    {
        private void Awake()
        {
            var path = ResourceManager.GetPath(false, true, "Adventure/Endless/zi-chongzhichenggong");
            transform.Find("Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}

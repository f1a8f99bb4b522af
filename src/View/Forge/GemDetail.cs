/*
 * Loads the sprites for the two buttons in the gem detail panel, the mosaic choose icon and the
 * compose label, from paths built by ResourceManager.
 */
using UnityEngine;
using Galletor.Hunter.Manager;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Forge
{
    public class GemDetail : MonoBehaviour
    {
        void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Forge/zi-xiangqian");
            transform.Find("GemDetail/chooseBtn/ChooseIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Forge/hecheng-blue");
            transform.Find("GemDetail/chooseBtn/Compose").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}

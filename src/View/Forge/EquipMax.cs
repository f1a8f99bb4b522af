/*
 * Loads the sprites for the strengthen and advance button labels on the maxed-equipment panel from
 * paths built by ResourceManager.
 */
using UnityEngine;
using Galletor.Hunter.Manager;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Forge
{
    public class EquipMax : MonoBehaviour
    {
        void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Forge/zi-qianghua-red");
            transform.Find("UseBtn/streng").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Forge/zi-jinjie-red");
            transform.Find("UseBtn/advance").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

    }
}

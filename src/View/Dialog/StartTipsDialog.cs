/*
 * Shows a dialog that lists key and number pairs from a dictionary, one row each. Init hands the
 * dictionary to ShowItem. ShowItem clears the panel, then builds one row per entry from a prefab
 * through CreateUi. CreateUi and RemoveAllChild are public, so other code can reuse them with any
 * parent.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;


namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/GetStarDialog")]
    public class StartTipsDialog : DialogBase
    {
        System.Action _callback = null;
        public GameObject ItemListPanel;

        public void Init(Dictionary<string,int> list,int width, System.Action callback = null)
        {
            Debug.Log("出现在TOP层的而是这个吗");
            ShowItem(list);
            
        }

        /// <summary>
        /// Clears the panel first, so calling it again replaces the rows instead of adding to them.
        /// Rows appear in the dictionary's enumeration order, and an empty dictionary leaves an
        /// empty panel.
        /// </summary>
        void ShowItem(Dictionary<string, int> list, bool isGetItem = false)
        {
            RemoveAllChild(ItemListPanel);

            foreach (KeyValuePair<string, int>  item in list)
            {
                GameObject _itempanel = this.CreateUi("GUI/Dialog/StarItem", ItemListPanel);
                _itempanel.transform.Find("key").GetComponent<Text>().text =item.Key;
                _itempanel.transform.Find("Value").GetComponent<Text>().text =item.Value.ToString();
            }
        }

        /// <summary>
        /// Loads the prefab from Resources, instantiates it and resets its local scale, position
        /// and rotation. With a null parent the object stays at the scene root. The prefab must
        /// carry a RectTransform, because sizeDelta is set to zero.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            Object _prfab = Resources.Load(prefabPath);
            GameObject _ui = Instantiate(_prfab) as GameObject;
            if (parent != null)
            {
                _ui.transform.SetParent(parent.transform);
            }
            _ui.transform.localScale = Vector3.one;
            _ui.transform.localPosition = Vector3.zero;
            _ui.transform.localEulerAngles = Vector3.zero;
            _ui.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

            return _ui;
        }


        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                var _child = parentGameObject.transform.GetChild(0);
                // Destroy only takes effect at the end of the frame. Detaching the child first
                // lowers childCount right away, so the loop ends.
                _child.SetParent(null);
                GameObject.Destroy(_child.gameObject);
            }
        }
    }
}

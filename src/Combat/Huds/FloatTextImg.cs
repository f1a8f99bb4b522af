/*
 * Drives one floating combat number. The caller picks a variant with ShowNum, ShowMpFloatNum or
 * ShowDodge, which switch on child objects under "Scale". The number variants also hand a digit
 * prefab to the ImgStrView under "Scale/Num" and then set its value. Awake must run first so the
 * Crit and Dodge images have their sprites.
 */
using System;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Combat.Huds {
    public class FloatTextImg : MonoBehaviour {

        private GameObject NumPrefab;
        private int value;

        void Awake() {
            // The sprites are assigned here at runtime; if Resources.Load finds nothing, the Image
            // sprite is set to null.
            string path = ResourceManager.GetPath(false, true, "CombatUI/baoji");
            transform.Find("Scale/Crit").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "CombatUI/shanbi");
            transform.Find("Scale/Dodge").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void ShowNum(int num, bool isCrit) {
            // The sign is dropped for display but num is still tested below. For example, num =
            // -120 without crit shows 120 with the Num5 digits and the hurt marker, and num = 0
            // also takes the hurt branch.
            value = Math.Abs(num);
            if (!isCrit) {
                if (num > 0) {
                    NumPrefab = Resources.Load("GUI/Common/Num/Num9") as GameObject;
                    transform.Find("Scale/Reduce/plus").gameObject.SetActive(true);
                } else {
                    NumPrefab = Resources.Load("GUI/Common/Num/Num5") as GameObject;
                    transform.Find("Scale/Reduce/hurt").gameObject.SetActive(true);
                }
            } else {
                NumPrefab = Resources.Load("GUI/Common/Num/Num6") as GameObject;
                transform.Find("Scale/Crit").gameObject.SetActive(true);
                transform.Find("Scale/Reduce/crit").gameObject.SetActive(true);
            }
            // unitPrefab is assigned before SetValue, so the prefab chosen above is in place when
            // the value is set.
            transform.Find("Scale/Num").GetComponent<ImgStrView>().unitPrefab = NumPrefab;
            transform.Find("Scale/Num").GetComponent<ImgStrView>().SetValue(value, false, ImgStrView.PivotType.Left);
        }

        public void ShowMpFloatNum(int num) {
            value = Math.Abs(num);
            NumPrefab = Resources.Load("GUI/Common/Num/Num10") as GameObject;
            transform.Find("Scale/Reduce/mana").gameObject.SetActive(true);
            transform.Find("Scale/Num").GetComponent<ImgStrView>().unitPrefab = NumPrefab;
            transform.Find("Scale/Num").GetComponent<ImgStrView>().SetValue(value, false, ImgStrView.PivotType.Left);
        }

        /// <summary>
        /// 显示闪避图片
        /// </summary>
        public void ShowDodge() {
            transform.Find("Scale/Dodge").gameObject.SetActive(true);
        }

    }
}

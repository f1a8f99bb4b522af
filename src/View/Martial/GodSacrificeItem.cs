/*
 * Shows one sacrifice stone: an icon picked by its data type, a name-and-level label, grey
 * material while level is below 1, and an experience bar of exp over the stone's exp cap. Clicking
 * the icon opens a dialog with the stone's id and current exp, and passes SetGodStone as its
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Framework.Dialog;

namespace Galletor.Hunter.View.Martial
{
    public class GodSacrificeItem : MonoBehaviour
    {
        public Image GodStoneImg;
        public Text LevelText;

        GodSacrificeVO _godStoneInfo;
        int _godStoneExp;

		public void SetGodStone(GodSacrificeVO info, int exp)
        {
			_godStoneInfo = info;
            _godStoneExp = exp;
            GodStoneImg.overrideSprite = Resources.Load<Sprite>("icon/Sacrifice/shenshi_" + _godStoneInfo.data_type);
            LevelText.text = string.Format("{0}{1}级", info.name, _godStoneInfo.lv);
            if (_godStoneInfo.lv < 1)
            {
                Material mat = Resources.Load<Material>("Materials/Grey Material");
                GodStoneImg.material = mat;
            }
            else
            {
                GodStoneImg.material = null;
            }
            // SetGodStone can run again on the same item, so clearing the listeners first keeps a
            // single click handler.
            GodStoneImg.GetComponent<Button>().onClick.RemoveAllListeners();
            GodStoneImg.GetComponent<Button>().onClick.AddListener(ClickStone);

            transform.Find("ExpSlider").GetComponent<Slider>().value = (float)exp / info.exp;
            transform.Find("ExpSlider/NumText").GetComponent<Text>().text = string.Format("{0}/{1}", exp, info.exp);
        }

        void ClickStone()
        {
            DialogSystem.Instance.ShowGodSacrificeDialog(_godStoneInfo.id, _godStoneExp, SetGodStone);
        }
    }
}

/*
 * Fills one team member row with level, name, battle power figure and VIP badge.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
    /// <summary>
    /// 副本队伍中的一个成员
    /// </summary>
    public class SenceCopyMemberItem : MonoBehaviour
    {
        public GameObject VIPGO;
        public Text LevelText;
        public Text NameText;
        public ImgStrView BattleISV;

        public void SetData(SenceMemberVO vo)
        {
            LevelText.text = string.Format("{0}级", vo.lv);
            NameText.text = vo.name;
            BattleISV.SetValue(vo.fightVal, false, ImgStrView.PivotType.Left);
            // Level 0 shows the VIP node and any higher level shows VIP2. The digit sprite is
            // loaded by the level itself, so viplv 12 loads icon/VipNum/12 into the single Num/0
            // image.
            VIPGO.transform.Find("VIP").gameObject.SetActive(vo.viplv == 0);
            VIPGO.transform.Find("VIP2").gameObject.SetActive(vo.viplv > 0);
            VIPGO.transform.Find("Num/0").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/VipNum/" + vo.viplv);
        }
    }
}

/*
 * Fills one row of the abattoir ranking with a player's VIP badge, level, name, fighting value,
 * score and rank, all wrapped in a single rich-text colour.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure;

namespace Galletor.Hunter.View.Adventure
{
    public class AbattoirRankDetail : MonoBehaviour
    {
        public GameObject VipGO;
        public Text LevelText;
        public Text NameText;
        public Text BattleNumText;
        public Text ScoreText;
        public Text RankText;

        public void Init(AbattoirMemberVO info, bool showColor)
        {
            if (info.viplv > 0)
            {
                VipGO.transform.Find("VIP").gameObject.SetActive(false);
                VipGO.transform.Find("VIP2").gameObject.SetActive(true);
            }
            else
            {
                VipGO.transform.Find("VIP").gameObject.SetActive(true);
                VipGO.transform.Find("VIP2").gameObject.SetActive(false);
            }
            // The sprite path is icon/VipNum/ plus the VIP level, loaded into the single Num/0
            // digit slot.
            VipGO.transform.Find("Num/0").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/VipNum/" + info.viplv);

            // Green is the default. With showColor on, rank 1 turns orange, 2 magenta, 3 green and
            // any other rank white. So rank 7 shows white, while the same row with showColor off
            // stays green.
            string color = "#57F10B";
            if (showColor)
            {
                if (info.rank == 1)
                {
                    color = "#FF7800";
                }
                else if (info.rank == 2)
                {
                    color = "#E30BFD";
                }
                else if (info.rank == 3)
                {
                    color = "#57F10B";
                }
                else
                {
                    color = "#FFFFFF";
                }
            }

            LevelText.text = string.Format("<color={0}>{1}级</color>", color, info.lv);
            NameText.text = string.Format("<color={0}>{1}</color>", color, info.name);
            BattleNumText.text = string.Format("<color={0}>{1}</color>", color, info.fightVal);
            ScoreText.text = string.Format("<color={0}>{1}</color>", color, info.score);
            // The rank uses a localized format string that takes the colour as {0} and the rank as
            // {1}.
            RankText.text = string.Format(Singleton<LanguageSystem>.Instance.getText("AbattoirRankDetail", "dm"), color, info.rank);
        }
    }
}

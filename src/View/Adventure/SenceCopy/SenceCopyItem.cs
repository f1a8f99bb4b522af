/*
 * Row for one scene-copy entry. SetData reads the copy's config from the entry, keeps the sid and
 * the remaining attempts for later reads, and fills the name, attempts, rewards and level
 * requirement.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
    /// <summary>
    /// 场景副本列表的一项：名称、等级要求、剩余次数、奖励
    /// </summary>
    public class SenceCopyItem : MonoBehaviour
    {
        public Text Txt_Name;
        public Text Txt_Level;
        public Text Txt_Times;
        public Text Txt_Reward;

        /// <summary>
        /// 副本ID
        /// </summary>
        public int Sid { get; private set; }

        /// <summary>
        /// 今天剩余挑战次数
        /// </summary>
        public int LastTime { get; private set; }

        public void SetData(SenceCopyItemVO vo)
        {
            SenceCopyConfig config = vo.Config;
            Sid = vo.sid;
            // Remaining attempts never go below zero: a limit of 3 with 5 used gives 0, shown as
            // "0/3".
            LastTime = Mathf.Max(0, config.limit_time - vo.num);

            Txt_Name.text = config.name;
            Txt_Times.text = string.Format("{0}/{1}", LastTime, config.limit_time);
            Txt_Reward.text = string.Format("{0} {1}  {2} {3}",
                Singleton<LanguageSystem>.Instance.getText("common", "exp"), config.rew_exp,
                Singleton<LanguageSystem>.Instance.getText("common", "coin"), config.rew_gold);
            // The requirement gets a color tag only when it is higher than the player's current
            // level.
            if (config.limit_level <= Singleton<UserModel>.Instance.Level)
            {
                Txt_Level.text = string.Format("{0}级", config.limit_level);
            }
            else
            {
                Txt_Level.text = string.Format("<color=#E41401>{0}级</color>", config.limit_level);
            }
        }
    }
}

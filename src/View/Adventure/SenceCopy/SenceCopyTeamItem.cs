/*
 * One team row. SetData keeps the team VO for later reads and shows the leader's level and name,
 * the power requirement, the member count against the fixed cap, a localized action hint and the
 * lock marker.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure.SenceCopy;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
    /// <summary>
    /// 队伍列表的一项（场景副本、竞技场共用）
    /// </summary>
    public class SenceCopyTeamItem : MonoBehaviour
    {
        //队伍人数上限
        private const int MaxMember = 5;

        public Text Txt_Name;
        public Text Txt_Power;
        public Text Txt_Num;
        public Text Txt_Click;
        public GameObject LockGO;

        public SenceCopyTeamVO SenceCopyTeamVO { get; private set; }

        public void SetData(SenceCopyTeamVO vo)
        {
            SenceCopyTeamVO = vo;
            Txt_Name.text = string.Format("<color=#57F10B>{0}级</color> {1}", vo.leaderlv, vo.leaderName);
            Txt_Power.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("SenceCopyTeamItem", "Txt_Power", vo.fightVal);
            // Example: memberNum 3 shows "(3/5)". The cap is the constant, not a value from the
            // VO.
            Txt_Num.text = string.Format("({0}/{1})", vo.memberNum, MaxMember);
            Txt_Click.text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "Txt_Click");
            LockGO.SetActive(vo.isLock);
        }
    }
}

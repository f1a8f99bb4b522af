/*
 * Draws one expandable team row in the score breakdown: its rank, the leader line and the team
 * score. Clicking toggles between a collapsed row with a hint and an expanded list of the other
 * members. Expanding fetches the team detail from SocietyManorModel, grows the row's LayoutElement
 * height with a short tween, and fills the member text when the tween ends. Collapsing tweens back
 * to minSize.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Society
{
    public class ScoreDetail : MonoBehaviour
    {
        public GameObject RankGO;
        public Text RankText;
        public Text LeaderText;
        public Text ScoreText;
        public GameObject TipsText;
        public Text MemberText;
        private bool isShowDetail = false;
        /// <summary>
        /// This is the collapsed preferred height. Expanding adds 22.5 to it for each member beyond
        /// the leader.
        /// </summary>
        private int minSize = 80;

        private SocietyManorTeamVO info;
        private string SocietyName;

        public void Init(SocietyManorTeamVO info, string SocietyName)
        {
            // Resetting the flag makes a reused row start collapsed, so the next click expands it.
            isShowDetail = false;
            this.info = info;
            this.SocietyName = SocietyName;
            TipsText.GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "clickToShowMember");
            ShowInfo();
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(Click);
        }

        private void ShowInfo()
        {
            // The first four children of RankGO are hidden before the matching rank is chosen.
            for (int i = 0; i < 4; i++)
            {
                RankGO.transform.GetChild(i).gameObject.SetActive(false);
            }
            // Ranks 1 to 3 turn on the RankGO child named after the rank. Any higher rank is shown
            // as text.
            if (info.rank > 3)
            {
                RankText.gameObject.SetActive(true);
                RankText.text = info.rank.ToString();
            }
            else
            {
                RankGO.transform.Find(info.rank.ToString()).gameObject.SetActive(true);
            }
            LeaderText.text = string.Format("<color=#57F10B>{0}级</color> {1} <color=#E30BFD>[{2}]{3}</color>{4}", info.leaderlv, info.leaderName, SocietyName, info.officeString, Singleton<LanguageSystem>.Instance.getText("SocietyManor", "sTeam"));
            ScoreText.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "teamScore") + ":" + info.score;
        }

        private void Click()
        {
            isShowDetail = !isShowDetail;
            TipsText.gameObject.SetActive(!isShowDetail);
            MemberText.gameObject.SetActive(isShowDetail);
            if (isShowDetail)
            {
                // A new detail request goes out on every expand, so the member list reflects the
                // model's latest data.
                Singleton<SocietyManorModel>.Instance.GetManorTeamDetail(info.teamId, teaminfo =>
                {
                    // The height grows with team size. With 4 members it is 80 + 3 × 22.5 = 147.5.
                    GetComponent<LayoutElement>().DOPreferredSize(
                        new Vector2(GetComponent<LayoutElement>().preferredWidth, minSize + (teaminfo.memberList.Length - 1) * 22.5f),
                        0.1f).OnComplete(() =>
                        {
                            // This re-applies the current toggle state. If the row was collapsed
                            // while the request or tween was pending, the member text stays
                            // hidden.
                            MemberText.gameObject.SetActive(isShowDetail);
                            string tem = "<color=#57F10B>{0}级</color> {1} <color=#E30BFD>[{2}]{3}</color>";
                            string memberString = string.Empty;
                            foreach (ManorMemberVO memberInfo in teaminfo.memberList)
                            {
                                // The leader already appears in LeaderText, so only the other
                                // members are listed. Each gets its own line.
                                if (memberInfo.uid == info.teamLeader)
                                {
                                    continue;
                                }
                                memberString += string.Format(tem, memberInfo.lv, memberInfo.name, SocietyName, memberInfo.officeString) + "\n";
                            }
                            Debug.Log("memberString=" + memberString);
                            MemberText.text = memberString; 
                        });
                });
            }
            else
            {
                GetComponent<LayoutElement>().DOPreferredSize(new Vector2(GetComponent<LayoutElement>().preferredWidth, minSize), 0.1f);
            }
        }
    }
}

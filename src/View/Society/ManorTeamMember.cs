/*
 * Shows one member of the player's own team: level, name, power, office, VIP badge and leader
 * marker. When the viewer is the team leader, the row also offers a kick button. Awake sets the
 * row's static art and text. Init stores the member and the leader id, then SetMemberInfo does all
 * the per-member display.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Society
{
    public class ManorTeamMember : MonoBehaviour
    {
        public GameObject VIPGO;
        public Text LevelText;
        public Text NameText;
        public Text SociatyInfoText;
        public ImgStrView BattleISV;
        public GameObject LeaderIconGO;
        public Button Btn_Kick;

        ManorMemberVO _memberInfo;
        private long _leaderId;

        /// <summary>
        /// Awake runs once per instance, so the kick icon and the localized leader label are set
        /// only once, however many times Init runs.
        /// </summary>
        void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "CombatUI/tichu");
            transform.Find("KickBtn/Image")
                .GetComponent<Image>()
                .sprite = Resources.Load<Sprite>(path);
            LeaderIconGO.transform.Find("Text")
                .GetComponent<Text>()
                .text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "Leader");
        }

        public void Init(ManorMemberVO info, long leaderid)
        {
            _memberInfo = info;
            _leaderId = leaderid;
            SetMemberInfo();
        }

        /// <summary>
        /// This is public, so a caller can redraw the row from the stored member and leader id
        /// without calling Init again.
        /// </summary>
        public void SetMemberInfo()
        {
            LevelText.text = string.Format("{0}级", _memberInfo.lv);
            NameText.text = _memberInfo.name;
            BattleISV.SetValue(_memberInfo.fightVal, false, ImgStrView.PivotType.Left);
            SociatyInfoText.text = string.Format("[{0}]{1}", Singleton<UserModel>.Instance.SocietyName, _memberInfo.officeString);

            // A member with any VIP level gets the VIP2 badge, and a member at level 0 gets the
            // plain VIP badge.
            if (_memberInfo.viplv > 0)
            {
                VIPGO.transform.Find("VIP").gameObject.SetActive(false);
                VIPGO.transform.Find("VIP2").gameObject.SetActive(true);
            }
            else
            {
                VIPGO.transform.Find("VIP").gameObject.SetActive(true);
                VIPGO.transform.Find("VIP2").gameObject.SetActive(false);
            }
            // The level digit is a child object whose name is the VIP level itself, such as
            // "Num/3" for level 3. That child is switched on.
            VIPGO.transform.Find("Num/" + _memberInfo.viplv).gameObject.SetActive(true);

            // The leader's row gets the leader icon and never a kick button. Other rows get the
            // kick button only when the viewer is the leader. Neither branch turns the objects
            // off, so they otherwise keep their prefab state.
            if (_memberInfo.uid == _leaderId)
            {
                LeaderIconGO.gameObject.SetActive(true);
            }
            else if (_leaderId == int.Parse(Singleton<UserModel>.Instance.Uid))
            {
                Btn_Kick.gameObject.SetActive(true);
                Btn_Kick.onClick.RemoveAllListeners();
                Btn_Kick.onClick.AddListener(() =>
                {
                    // Kicking takes two steps. The button opens a confirmation that names the
                    // member, and only confirming calls KickTeam with the member's uid.
                    DialogSystem.Instance.ShowAffirmDialog(
                        Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyManor", "kickTips", _memberInfo.name), 
                        Singleton<LanguageSystem>.Instance.getText("dialog", "tip title"), 
                        () =>
                        {
                            Singleton<SocietyManorModel>.Instance.KickTeam(_memberInfo.uid);
                        }, null, false);
                });
            }
        }
    }
}

/*
 * Draws one slot of an abattoir team: a filled member card, or invite buttons when the slot is
 * empty. Init stores the member data and the team leader's id, then picks the branch. The leader
 * id decides who may act: the invite buttons are live, and the kick button is wired, only when the
 * viewing player is the leader. Clicks hand off to the shared AbattoirModel singleton for society
 * or friend calls and for kicking. Awake swaps the button label images for localized sprites.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

using UnityEngine;
using UnityEngine.UI;


namespace Galletor.Hunter.View.Adventure
{
    public class AbattoirMemberView : MonoBehaviour
    {
        public GameObject HasMemberGO;
        public GameObject AddMemberGO;

        public GameObject VIPGO;
        public Text LevelText;
        public Text NameText;
        public Text RankText;
        public Text ScoreText;
        public ImgStrView BattleISV;
        public GameObject LeaderIconGO;
        public Button Btn_Kick;

        public Button Btn_InviteFriend;
        public Button Btn_InviteSociety;

        /// <summary>
        /// Null marks an empty slot. The kick lambda reads this field at click time, so a later
        /// Init changes which member a wired kick button removes.
        /// </summary>
        private AbattoirMemberVO _memberInfo;
        /// <summary>
        /// Compared with the user's Uid as a string in SetEmptyBtns and as a parsed number in
        /// SetMemberInfo.
        /// </summary>
        private long _leaderId;

        private void Awake()
        {
            Transform trans = transform;
            string imgPath = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_gonghuihaozhao");
            trans.Find("AddMember/Btn_InviteSociety/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(imgPath);
            imgPath = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_yaoqinghaoyou");
            trans.Find("AddMember/Btn_InviteFriend/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(imgPath);
            imgPath = ResourceManager.GetPath(false, true, "CombatUI/tichu");
            trans.Find("HasMember/KickBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(imgPath);
        }

        public void Init(AbattoirMemberVO info, long id)
        {
            _memberInfo = info;
            _leaderId = id;
            if (info == null)
            {
                HasMemberGO.gameObject.SetActive(false);
                AddMemberGO.gameObject.SetActive(true);
                SetEmptyBtns();
            }
            else
            {
                HasMemberGO.gameObject.SetActive(true);
                AddMemberGO.gameObject.SetActive(false);
                SetMemberInfo();
            }
        }

        private void SetEmptyBtns()
        {
            // Repeats the toggles Init already made, so the method also works when called on its
            // own.
            HasMemberGO.gameObject.SetActive(false);
            AddMemberGO.gameObject.SetActive(true);
            // The user counts as leader when their Uid string equals the leader id written in
            // decimal, for example Uid "1024" against leader id 1024.
            if (Singleton<UserModel>.Instance.Uid == _leaderId.ToString())
            {
                Btn_InviteSociety.interactable = true;
                // Clearing the material removes any grey material left by an earlier non-leader
                // pass and restores normal colour.
                Btn_InviteSociety.GetComponent<Image>().material = null;
                Btn_InviteSociety.transform.Find("Image").GetComponent<Image>().material = null;
                // Listeners are cleared before adding, so repeated Init calls leave a single
                // handler on each button.
                Btn_InviteSociety.onClick.RemoveAllListeners();
                Btn_InviteSociety.onClick.AddListener(() =>
                {
                    // The society invite passes 0 and the friend invite passes 1.
                    Singleton<AbattoirModel>.Instance.SocietyTeamCall(0);
                });

                Btn_InviteFriend.interactable = true;
                Btn_InviteFriend.GetComponent<Image>().material = null;
                Btn_InviteFriend.transform.Find("Image").GetComponent<Image>().material = null;
                Btn_InviteFriend.onClick.RemoveAllListeners();
                Btn_InviteFriend.onClick.AddListener(() =>
                {
                    Singleton<AbattoirModel>.Instance.SocietyTeamCall(1);
                });
            }
            else
            {
                Btn_InviteSociety.interactable = false;
                // The same grey material goes on each button and its label image, and interactable
                // set to false blocks clicks. Existing listeners are left attached.
                Material mat = Resources.Load<Material>("Materials/Grey Material");
                Btn_InviteSociety.GetComponent<Image>().material = mat;
                Btn_InviteSociety.transform.Find("Image").GetComponent<Image>().material = mat;

                Btn_InviteFriend.interactable = false;
                Btn_InviteFriend.GetComponent<Image>().material = mat;
                Btn_InviteFriend.transform.Find("Image").GetComponent<Image>().material = mat;
            }
        }

        public void SetMemberInfo()
        {
            // Level and rank text come from literal format strings rather than the language table.
            LevelText.text = string.Format("{0}级", _memberInfo.lv);
            NameText.text = _memberInfo.name;
            RankText.text = string.Format("第{0}名", _memberInfo.rank);
            ScoreText.text = _memberInfo.score.ToString();
            BattleISV.SetValue(_memberInfo.fightVal, false);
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
            // Activates the child under Num named after the VIP level, for example Num/3 for level
            // 3.
            VIPGO.transform.Find("Num/" + _memberInfo.viplv).gameObject.SetActive(true);

            // The leader's own card shows the leader icon and never gets a kick button. Other
            // cards get one only when the viewer is the leader.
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
                    Singleton<AbattoirModel>.Instance.KickTeam(_memberInfo.uid);
                });
            }
        }
    }
}

/*
 * Drives a three-panel scene copy screen: the list of copies, the open teams for one copy, and the
 * members of the team the player is in. Each panel is rebuilt from scratch and then made the only
 * active child by ShowChild. Click handlers call SenceCopyModel requests, and their callbacks
 * render the next panel through ShowSences, ShowTeams, ShowMembers or SetData. _curSid carries the
 * selected copy between these steps and is read by create, quit, fight and battle end.
 * MemberChanged is subscribed only while the view is enabled, so member updates refresh the screen
 * only when it can be seen.
 */
using UnityEngine;
using System;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Model.Task;
using Galletor.Hunter.Controller.CombatUI;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
	/// <summary>
	/// 场景副本 View
	/// </summary>
	public class SenceCopyView : MonoBehaviour
	{
		/// <summary>
		/// Panels are switched by index: ShowSences shows 0 (copy list), ShowTeams shows 1 (team
		/// list) and ShowMembers shows 2 (member list).
		/// </summary>
		public GameObject[] ContentChildren;
        /// <summary>
        /// Static, so every instance of the view shares the one model singleton, fetched once.
        /// </summary>
        static readonly SenceCopyModel _model = Singleton<SenceCopyModel>.Instance;
        /// <summary>
        /// 0 means no copy is selected, and OnCreateTeamClick and OnBattleEnd do nothing in that
        /// state; set by a copy click and by ShowMembers.
        /// </summary>
        private int _curSid = 0;

        public Transform TF_List;
        //横扫按钮
        public UnityEngine.UI.Button Btn_MopUp;
        //副本页面横扫扣除钻石数量
        private int mopUpDiamond = 0;

        //创建队伍
        public Transform TF_TeamList;
        public UnityEngine.UI.Text Txt_TeamTitle;
        public UnityEngine.UI.Button Btn_CreateTeam;
        //队伍成员
        public Transform Tf_MemberList;
        public UnityEngine.UI.Text Txt_MemberTitle;
        public UnityEngine.UI.Button Btn_Invite;
        public UnityEngine.UI.Button Btn_Fight;
        //退出按钮
        public UnityEngine.UI.Button Btn_Quit;
		

        /// <summary>
        /// Replaces each button's label image with a sprite whose path comes from
        /// ResourceManager.GetPath; if a Find path no longer matches the prefab, Find returns null
        /// and the GetComponent call throws.
        /// </summary>
        void Awake()
        {
            Transform transform = base.transform;
            //Team
            var sprite_path = ResourceManager.GetPath(false, true, "Adventure/zi-chuangjianduiwu");
            transform.Find("Content/Team/Btn_CreateTeam/Text").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(sprite_path);
            //Member
            sprite_path = ResourceManager.GetPath(false, true, "Adventure/SenceCopy/zi-zhaohuanduiyou");
            transform.Find("Content/Member/Btn_Invite/Text").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(sprite_path);

            sprite_path = ResourceManager.GetPath(false, true, "Adventure/SenceCopy/zi-kaishitiaozhan");
            transform.Find("Content/Member/Btn_Fight/Text").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(sprite_path);
            //横扫按钮图片
            sprite_path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-yijiansaodang");
            transform.Find("Content/Sence/Btn_MopUp/Text").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(sprite_path);
            //退出
            sprite_path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-tuichuduiwu");
            transform.Find("Content/Member/Btn_Quit/Text").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(sprite_path);
        }

        public void Start()
		{
            // Listeners are added once here; calling Start again would add duplicates.
            Btn_CreateTeam.onClick.AddListener(this.OnCreateTeamClick);
            Btn_Fight.onClick.AddListener(this.OnFightClick);
            Btn_Invite.onClick.AddListener(this.OnInviteClick);
            Btn_Quit.onClick.AddListener(this.OnQuitClick);
            Btn_MopUp.onClick.AddListener(SenceMopUp);
        }


        /// <summary>
        /// A sid of 0 means the player has no team, so the copy list is shown; any other sid means
        /// they are in a team for that copy, so its members are shown.
        /// </summary>
        public void SetData(SenceCopyVO senceVO)
        {
            if (senceVO.sid == 0)
            {
                ShowSences(senceVO.list);
            }
            else
            {
                ShowMembers(senceVO.sid, senceVO.memberList);
            }

            //副本页面横扫扣除钻石数量
            mopUpDiamond = senceVO.mopupDiamond;

            // Registers OnBattleEnd with the model on every SetData call, including refreshes
            // after mop-up, team creation and member changes.
            _model.SetCallback(OnBattleEnd);
        }

        /// <summary>
        /// An index outside the array hides every panel.
        /// </summary>
        void ShowChild(int index)
        {
            for (int i = 0; i < ContentChildren.Length; i++)
            {
                ContentChildren[i].SetActive(i == index);
            }
        }

        #region 场景副本列表
        /// <summary>
        /// Only copies whose limit_level is at most the player's level get a ButtonExt; for
        /// example, with limit_level 30 and player level 25 the item is shown but cannot be
        /// clicked.
        /// </summary>
        public void ShowSences(SenceCopyItemVO[] senceVOs)
        {
            DisplayUtils.DestoryAllChildren(TF_List);

            foreach (var senceItemVO in senceVOs)
            {
                GameObject item = DisplayUtils.CreateUiToParent("GUI/Adventure/SenceCopy/SenceItem", TF_List);
                SenceCopyItem scItem = item.GetComponent<SenceCopyItem>();
                scItem.SetData(senceItemVO);

                if (senceItemVO.Config.limit_level <= Singleton<UserModel>.Instance.Level)
                {
                    ButtonExt btnExt = item.gameObject.AddComponent<ButtonExt>();
                    btnExt.onClickExt += OnSenceItemClick;
                }
            }
            ShowChild(0);
        }

        /// <summary>
        /// A LastTime below 1 (no attempts left) shows a notice and stops. Otherwise the copy id is
        /// stored before the team request, because ShowTeams uses it to build its title.
        /// </summary>
        public void OnSenceItemClick(GameObject go)
        {
            SenceCopyItem scItem = go.GetComponent<SenceCopyItem>();
            if (scItem.LastTime < 1)
            {
                string str = Singleton<LanguageSystem>.Instance.getText("SenceCopyView", "cs");
                DialogSystem.Instance.ShowConfirmDialog(str);
                return;
            }
            _curSid = scItem.Sid;
            _model.RequestTeamList(_curSid, ShowTeams);
        }

        /// <summary>
        /// 场景副本页面横扫
        /// </summary>
        private void SenceMopUp()
        {
            // Asks for confirmation with the diamond cost. After a successful sweep it requests
            // the main data again, and SetData redraws the whole screen.
            string str = Singleton<LanguageSystem>.Instance.getReplaceTxt("Adventure", "SenceCopyMopUp", mopUpDiamond);
            DialogSystem.Instance.ShowAffirmDialog(str, Singleton<LanguageSystem>.Instance.getText("EndlessView", "sweep"), delegate ()
            {
                _model.SenceMopUp(delegate() {
                    Singleton<SenceCopyModel>.Instance.RequestMain(SetData);
                });
            }, null, false);
        }
        #endregion 场景副本列表

        #region 队伍列表
        /// <summary>
        /// Every team item is clickable. The title reads the copy's name through _curSid, so that
        /// id must be set before this runs.
        /// </summary>
        public void ShowTeams(SenceCopyTeamVO[] sctvs)
        {
            DisplayUtils.DestoryAllChildren(TF_TeamList);
            foreach (var vo in sctvs)
            {
                GameObject teamItem = DisplayUtils.CreateUiToParent("GUI/Adventure/SenceCopy/SenceCopyTeamItem", TF_TeamList);
                var item = teamItem.GetComponent<SenceCopyTeamItem>();
                item.SetData(vo);

                ButtonExt btnExt = teamItem.gameObject.AddComponent<ButtonExt>();
                btnExt.onClickExt += OnSenceTeamItemClick;
            }
            Txt_TeamTitle.text = string.Format(Singleton<LanguageSystem>.Instance.getText("SenceCopyView", "dw"), Singleton<StaticHttpData>.Instance.GetSenceCopy(_curSid).name);
            ShowChild(1);
        }

        /// <summary>
        /// Items without a team VO are ignored. A locked team asks for a password and joins only
        /// after input; an open team joins with an empty password.
        /// </summary>
        void OnSenceTeamItemClick(GameObject go)
        {
            SenceCopyTeamItem item = go.GetComponent<SenceCopyTeamItem>();
            SenceCopyTeamVO scv = item.SenceCopyTeamVO;
            if (scv == null)
                return;

            if (scv.isLock)
            {
                DialogSystem.Instance.ShowInputDialog(Singleton<LanguageSystem>.Instance.getText("SenceCopyView", "qsrswmm"), Singleton<LanguageSystem>.Instance.getText("SenceCopyView", "zdmm"), inputType.password, (pswd) => { JoinTeam(scv.teamId, pswd); });
            }
            else
            {
                JoinTeam(scv.teamId, string.Empty);
            }
        }

        void JoinTeam(long teamId, string pswd)
        {
            // On success the fight queue is set from the copy's monster_id before the members are
            // shown, so a later fight uses this copy's monsters.
            _model.RequestJoinTeam(teamId, pswd, (scv) =>
            {
                //设置战斗队列
                SenceCopyConfig scConfig = StaticHttpData.Instance.GetSenceCopy(_curSid);
                _model.SetFightQueue(scConfig.monster_id);
                ShowMembers(_curSid, scv);
            });
        }
        #endregion 队伍列表

        #region 队伍
        private void OnCreateTeamClick()
        {
            // Creating a team needs a selected copy.
            if (_curSid == 0)
                return;

            SenceCopyTeamCreateDialog dlg = SenceCopyTeamCreateDialog.Create(_curSid);
            dlg.Btn_Create.onClick.AddListener(delegate ()
            {
                string powerStr = dlg.Input_Power.text.Trim();
                // An empty power field gives rate 0; int.Parse throws FormatException on text that
                // is not an integer.
                int rate = string.IsNullOrEmpty(powerStr) ? 0 : int.Parse(powerStr);
                string pswd = dlg.Input_Pswd.text.Trim();
                if (string.IsNullOrEmpty(pswd))
                    pswd = string.Empty;
                // The response goes to SetData; its sid is nonzero for a created team, so the
                // member panel is shown.
                Singleton<SenceCopyModel>.Instance.RequestCreateTeam(_curSid, rate, pswd, (scv) =>
                {
                    dlg.close();
                    SetData(scv);
                });
            });
            DialogSystem.Instance.Show(dlg);
        }

        public void ShowMembers(int sid, SenceMemberVO[] vos)
        {
            // Updates the selected copy so that quit, fight and the battle-end dialog use the copy
            // this team belongs to.
            _curSid = sid;
            Txt_MemberTitle.text = string.Format(Singleton<LanguageSystem>.Instance.getText("SenceCopyView", "dw"), Singleton<StaticHttpData>.Instance.GetSenceCopy(_curSid).name);
            DisplayUtils.DestoryAllChildren(Tf_MemberList);
            foreach (var v in vos)
            {
                GameObject item = DisplayUtils.CreateUiToParent("GUI/Adventure/SenceCopy/SenceCopyMemberItem", Tf_MemberList);
                SenceCopyMemberItem scmItem = item.GetComponent<SenceCopyMemberItem>();
                scmItem.SetData(v);
            }
            ShowChild(2);
        }

        private void OnQuitClick()
        {
            // After leaving, the team list for the same copy is shown again.
            _model.RequestQuitTeam(_curSid, ShowTeams);
        }

        void OnInviteClick()
        {
            // The top message appears only in the model's success callback.
            _model.RequestInvite(() => { Singleton<TopMsgController>.Instance.showMsg(Singleton<LanguageSystem>.Instance.getText("SenceCopyView", "yqyfs")); });
        }

        void OnFightClick()
        {
            // Nothing is sent while CombatUIController reports that special combat is not
            // available.
            if (!CombatUIController.Instance.CanCombatSpecial)
                return;

            // The fight request is sent before the config lookup, so a missing config leaves the
            // request sent but the queue not set.
            _model.RequestFight();
            //设置战斗队列
            SenceCopyConfig scConfig = StaticHttpData.Instance.GetSenceCopy(_curSid);
            if (scConfig == null)
                return;

            _model.SetFightQueue(scConfig.monster_id);
        }

        /// <summary>
        /// isFull is not used; the screen is reloaded through RequestMain only while this object is
        /// active in the hierarchy.
        /// </summary>
        void OnMemberChange(bool isFull)
        {
            if (this.gameObject.activeInHierarchy)
            {
                Singleton<SenceCopyModel>.Instance.RequestMain(SetData);
            }
        }
        #endregion 队伍

        /// <summary>
        /// Shows the result dialog with the copy's name, experience and gold. It is skipped when no
        /// copy is selected or its config is missing.
        /// </summary>
        void OnBattleEnd()
        {
            if (_curSid == 0)
                return;

            SenceCopyConfig scConfig = StaticHttpData.Instance.GetSenceCopy(_curSid);
            if (scConfig == null)
                return;
            DialogSystem.Instance.ShowSenceCopyEndDlg(scConfig.name, scConfig.rew_exp, scConfig.rew_gold);
        }

        protected void OnEnable()
        {
            // Paired with OnDisable so the handler is attached only while the view is enabled.
            _model.MemberChanged += OnMemberChange;
        }

        protected void OnDisable()
        {
            _model.MemberChanged -= OnMemberChange;
        }
    }
}

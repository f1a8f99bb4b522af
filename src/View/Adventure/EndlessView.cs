/*
 * Runs the endless-tower panel: it shows the current floor with the portraits of nearby floors,
 * and it lets the player fight, sweep or reset while keeping the fight button and reward text in
 * step with server replies. SetData stores an EndlessVO and redraws the panel. Fight, sweep and
 * reset each go through an EndlessModel request whose callback calls SetData again with the
 * model's refreshed VO. A negative currFloor marks the tower as cleared and switches to a separate
 * cleared layout. The running exp and gold totals are rebuilt by FirstGetEndlessInfo, grown on
 * each win by PassCurFloor, and pushed to the combat info panel by SetEndlessInfo.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using Galletor.Hunter.Controller;
using Galletor.Hunter.Controller.Combat;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.GMS;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Timer;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.Activity;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.ConstVariable;
using Galletor.Hunter.Model.GMS;
using Galletor.Hunter.Model.GuildWorship;
using Galletor.Hunter.Model.Model;
using Galletor.Hunter.Model.TreasureHunt;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using System.Collections;
using System.Collections.Generic;

namespace Galletor.Hunter.View.Adventure
{
	public class EndlessView : MonoBehaviour
	{
		public Text Txt_Title;
		public Text Txt_Info;
		public Image[] Img_Monsters;
		public ImgStrView ISV_Commend;
		public Text Txt_Bottom;
		public Button Btn_Reset;
		public Button Btn_Fight;
		public Button Btn_MobUp;
        public Image CurFloorClearImg;

		/// <summary>
		/// The last VO given to SetData, where null hides the panel; most methods below read its
		/// currFloor directly, so SetData must have run with a non-null VO before them.
		/// </summary>
		EndlessVO _endlessVO;
		/// <summary>
		/// Running reward totals for floors already passed, summed from config rather than taken
		/// from the server.
		/// </summary>
		int _totalExp;
		int _totalGold;
        /// <summary>
        /// Parents of Img_Monsters, toggled so that a slot with no floor config is hidden; slots
        /// 0-1 sit before the current floor, slot 2 is the current floor and slots 3-4 come after
        /// it.
        /// </summary>
        GameObject[] _goMonsters = new GameObject[5];

		/// <summary>
		/// Shared model whose continueEndlessFight flag is the auto-continue state read by
		/// fighting, sweeping and the button-state logic.
		/// </summary>
		static readonly EndlessModel _model = Singleton<EndlessModel>.Instance;
		
		void Awake()
		{
			var trans = transform;
			var path = ResourceManager.GetPath(false, true, "Adventure/zi-kaishitiaozhan");
			trans.Find("Content/Btn_Fight/start").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
			path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-yijiansaodang");
			trans.Find("Content/Btn_MopUp/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
			path = ResourceManager.GetPath(false, true, "Adventure/Endless/zi-tianzhanzhong");
			trans.Find("Content/Btn_Fight/underway").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
			path = ResourceManager.GetPath(false, true, "Adventure/Endless/zi-jixutiaozhan");
			trans.Find("Content/Btn_Fight/continue").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
			path = ResourceManager.GetPath(false, true, "Adventure/Endless/zi-chongzhiguanqia");
			trans.Find("Content/Btn_Reset/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            // Assumes Img_Monsters has at least five entries.
            for (int i = 0; i < 5; i++)
            {
                _goMonsters[i] = Img_Monsters[i].transform.parent.gameObject;
            }
			// The flag is set before the dialog appears, so a chain of wins keeps fighting until a
			// loss clears it; the info panel refreshes at once, but the fight itself only starts
			// from the dialog's callback.
			Btn_Fight.onClick.AddListener(() =>
			{
				_model.continueEndlessFight = true;
				DialogSystem.Instance.CombatJumpDialog(LanguageSystem.Instance.getText("EndlessView", "endless"), () =>
				{
					EndlessFight();
				});
				SetEndlessInfo();
			});
			Btn_Reset.onClick.AddListener(EndlessReset);
			Btn_MobUp.onClick.AddListener(MopUpBtn);
			trans.Find("Content/Recommend/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "battlenum limit");
		}
		
		public void SetData(EndlessVO endlessVO)
		{
			_endlessVO = endlessVO;
			UpdateView();
		}

		void UpdateView()
		{
			if (_endlessVO == null) {
				gameObject.SetActive(false);
				return;
			}
			gameObject.SetActive(true);
            // Hidden by default; only SetClearView turns it back on.
            CurFloorClearImg.gameObject.SetActive(false);
			int curFloor = _endlessVO.currFloor;
			// A negative floor means every floor is cleared.
			if (curFloor < 0) {
				SetClearView();
				return;
			}
			EndlessConfig config = _endlessVO.Config;
			// The VIP level's allowance of sweeps, shown in the bottom text alongside the number
			// already used.
			int quickNum = StaticHttpData.Instance.GetVipByVipLevel(UserModel.Instance.Viplv).unlimited_quick_num;
			Txt_Title.text = LanguageSystem.Instance.getReplaceTxt("EndlessView", "num", curFloor);
			Txt_Info.text = LanguageSystem.Instance.getText("EndlessView", "Txt_Info");// 挑战上限可以领取:;
			// 3 - remainNum is passed as a counter, e.g. a remainNum of 1 gives 2.
			Txt_Bottom.text = LanguageSystem.Instance.getReplaceTxt("EndlessView", "Txt_Bottom", config.exp, 3 - _endlessVO.remainNum, _endlessVO.userd_unlimited_quick_num, quickNum);
			ISV_Commend.SetValue(config.power.ToString(), ImgStrView.PivotType.Left);
            //怪物头像显示
            for (int i = 0; i < 2; i++)
            {
                // Slots 0 and 1 take floors curFloor-2 and curFloor-1, e.g. floor 5 gives floors 3
                // and 4; on floor 1 they ask for floors -1 and 0, and a slot is hidden whenever
                // GetEndless returns null.
                EndlessConfig mainConfig = StaticHttpData.Instance.GetEndless(curFloor - (2 - i));
                if (mainConfig == null)
                {
                    _goMonsters[i].SetActive(false);
                    continue;
                }
                _goMonsters[i].SetActive(true);
                Img_Monsters[i].sprite = Resources.Load<Sprite>("icon/head/74X74/" + mainConfig.NpcVO.icon);
            }
            _goMonsters[2].SetActive(true);
            Img_Monsters[2].sprite = Resources.Load<Sprite>("icon/head/126X126/" + config.NpcVO.icon);
            for (int i = 0; i < 2; i++)
            {
                // Slot 3 takes curFloor itself and slot 4 takes curFloor+1, so floor 5 gives
                // floors 5 and 6, both tinted grey.
                EndlessConfig mainConfig = StaticHttpData.Instance.GetEndless(curFloor + i);
                if (mainConfig == null)
                {
                    _goMonsters[i + 3].SetActive(false);
                    continue;
                }
                _goMonsters[i + 3].SetActive(true);
                Img_Monsters[i + 3].sprite = Resources.Load<Sprite>("icon/head/74X74/" + mainConfig.NpcVO.icon);
                Img_Monsters[i + 3].color = Color.grey;
            }
		}

		/// <summary>
		/// 通关后所展示的界面
		/// </summary>
        void SetClearView()
        {
            // The list's last entry is used as the final floor, and its Count is used as that
            // floor's number, matching PassedFloorConfig.
            List<EndlessConfig> allList = StaticHttpData.Instance.GetAllEndlessList();
            EndlessConfig config = allList[allList.Count - 1];
			Txt_Title.text = LanguageSystem.Instance.getReplaceTxt("EndlessView", "num", allList.Count);
			Txt_Info.text = LanguageSystem.Instance.getText("EndlessView", "Txt_Info");// 挑战上限可以领取:;
			Txt_Bottom.text = LanguageSystem.Instance.getText("EndlessView", "ended"); //通关后，界面位置显示已通关;
			ISV_Commend.SetValue(config.power.ToString(), ImgStrView.PivotType.Left);
            for (int i = 0; i < 2; i++)
            {
                // With 30 floors, slots 0 and 1 show floors 28 and 29, slot 2 shows floor 30 and
                // slots 3-4 are hidden.
                EndlessConfig mainConfig = StaticHttpData.Instance.GetEndless(allList.Count - (2 - i));
                if (mainConfig == null)
                {
                    _goMonsters[i].SetActive(false);
                    continue;
                }
                _goMonsters[i].SetActive(true);
                Img_Monsters[i].sprite = Resources.Load<Sprite>("icon/head/74X74/" + mainConfig.NpcVO.icon);
            }
            for (int i = 0; i < 2; i++)
            {
                _goMonsters[i + 3].SetActive(false);
            }
            _goMonsters[2].SetActive(true);
            Img_Monsters[2].sprite = Resources.Load<Sprite>("icon/head/126X126/" + config.NpcVO.icon);
            CurFloorClearImg.gameObject.SetActive(true);
            // Every child image of the fight button gets the grey material and the button is
            // disabled; SetEndlessFightBtnImg keeps it disabled while currFloor stays negative.
            for (int i = 0; i < Btn_Fight.transform.childCount; i++)
            {
                Btn_Fight.transform.GetChild(i).GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            Btn_Fight.interactable = false;
        }

		void EndlessFight(bool ishide = false)
		{
			// If special combat isn't allowed, the method returns without touching the button.
			if (!CombatUIController.Instance.CanCombatSpecial)
			{
				return;
			}
			// The button is switched to "underway" and disabled before the request, so it can't
			// start a second fight while one is running.
			Btn_Fight.transform.Find("start").gameObject.SetActive(false);
			Btn_Fight.transform.Find("continue").gameObject.SetActive(false);
			Btn_Fight.transform.Find("underway").gameObject.SetActive(true);
            Btn_Fight.interactable = false;
            Btn_Fight.transform.Find("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");

            // Floor config captured before the fight; after the refresh its id is compared with
            // the new CurConfig, and it also feeds the loss dialog.
            var ec = _model.CurConfig;
            _model.RequestFight( efv =>
             {
                // GiveEndlessData plays out the server result, with ishide forwarded, and then
                // runs the callback below.
                M6Main.Instance.StartCoroutine( CombatUIController.Instance.GiveEndlessData( efv, () =>
                   {
                       bool show = CombatUIController.Instance.IsShowingCombat;
                       // On a win, RequestMain refreshes the model, SetData redraws and
                       // PassCurFloor adds the floor's rewards; the next fight (with ishide true)
                       // chains only if the current config id rose past the fought floor and the
                       // auto flag is still on.
                       if ( efv.win == 1 )
                       {
                           _model.RequestMain( () =>
                                {
                                    SetData(EndlessModel.Instance._endlessVO);
                                    PassCurFloor();
                                    if ( ec.id < _model.CurConfig.id && EndlessModel.Instance.continueEndlessFight )
                                    {
                                        EndlessFight( true );
                                    } else
                                    {
                                        SetEndlessFightBtnImg();
                                        CombatUIController.Instance.ContinueNormalCombat();
                                    }
                                }, true );
                       } else if ( show )
                       {
                           SetEndlessFightBtnImg();
                           EndlessModel.Instance.continueEndlessFight = false;
                           DialogSystem.Instance.Show(TowerLosDialog.Create(ec));
                       }
                   }, ishide ));				
			} );
		}

		void EndlessReset()
		{
			// With no remaining count left, the reset needs the player to confirm the diamond
			// cost; otherwise it goes ahead at once.
			if (_model._endlessVO.remainNum <= 0) {
				DialogSystem.Instance.ShowAffirmDialog(
					LanguageSystem.Instance.getReplaceTxt("EndlessView", "reset_confirm", _model._endlessVO.resetDiamond),
					LanguageSystem.Instance.getText("EndlessView", "reset"),
					EndlessResetExcute);
			} else {
				EndlessResetExcute();
			}
		}

		void MopUpBtn()
		{
			int quickNum = StaticHttpData.Instance.GetVipByVipLevel(UserModel.Instance.Viplv).unlimited_quick_num;
			// Sweeping is refused during auto-fighting; it runs directly while used sweeps are
			// below the VIP allowance, and asks for confirmation beyond that.
			if (_model.continueEndlessFight) {
				DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("EndlessView", "can_not_sweep"));
			} else if (_endlessVO.userd_unlimited_quick_num < quickNum) {
				MopUpExcute();
			} else {
				DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getText("EndlessView", "sweep_confirm"), LanguageSystem.Instance.getText("EndlessView", "sweep"), MopUpExcute);
			}
		}

		void MopUpExcute()
		{
			// The win dialog is built after the refresh, so PassedFloorConfig reads the updated
			// currFloor.
			_model.GetMopUp(() => {
				_model.RequestMain( () => {
					SetData(EndlessModel.Instance._endlessVO);
                    DialogSystem.Instance.Show(TowerWinDialog.Create(PassedFloorConfig()));
				},true);
			});
		}

		void EndlessResetExcute()
		{
			// ShowResetSuccess already calls FirstGetEndlessInfo against the old VO; the second
			// call after SetData rebuilds the totals from the reset floor.
			_model.RequestReset(() => {
				ShowResetSuccess();
				SetData(_model._endlessVO);
				FirstGetEndlessInfo();
			});
		}

		public void ShowResetSuccess()
		{
			var prefab = Resources.Load<GameObject>("GUI/Adventure/EndlessResetSuccesView");
			GameObject go = GameObject.Instantiate(prefab);
			DisplayUtils.SetParentTo(go.transform, transform);
			// Runs on M6Main; the null check covers the popup being destroyed within the two
			// seconds.
			M6Main.Instance.StartCoroutine(DelayRemove(go.transform));
            FirstGetEndlessInfo();
		}

		IEnumerator DelayRemove(Transform tran)
		{
			yield return new WaitForSeconds(2f);
			if (tran == null) {
				yield break;
			}
			GameObject.Destroy(tran.gameObject);
		}
        #region 玩家通过关卡获得的奖励经验与金币
        /// <summary>
        /// 第一次打开界面时获取玩家已经获得的经验与金币
        /// </summary>
        public void FirstGetEndlessInfo()
        {
            _totalExp = 0;
            _totalGold = 0;
            // Sums floors currFloor-1 down to 1, e.g. floor 4 adds floors 3, 2 and 1; a floor of 1
            // or below, including a negative one, leaves both totals at zero.
            for (int i = _endlessVO.currFloor - 1; i > 0; i--)
            {
                EndlessConfig config = StaticHttpData.Instance.GetEndless(i);
                _totalExp += config.exp;
                _totalGold += config.gold;
            }
            SetEndlessFightBtnImg();
        }
        private void SetEndlessFightBtnImg()
        {
            print("按钮状态变化问题" + _model.continueEndlessFight);
            // The checks run in order of priority: a fight in progress, then the cleared tower,
            // then floor 1 ("start"), then any later floor ("continue").
            if (_model.continueEndlessFight)
            {
                Btn_Fight.transform.Find("start").gameObject.SetActive(false);
                Btn_Fight.transform.Find("continue").gameObject.SetActive(false);
                Btn_Fight.transform.Find("underway").gameObject.SetActive(true);
                Btn_Fight.interactable = false;
                Btn_Fight.transform.Find("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                return;
            }
            if (_endlessVO.currFloor < 0) //通关后
            {
                Btn_Fight.transform.Find("start").gameObject.SetActive(true);
                Btn_Fight.transform.Find("continue").gameObject.SetActive(false);
                Btn_Fight.transform.Find("underway").gameObject.SetActive(false);
                Btn_Fight.interactable = false;
                Btn_Fight.transform.Find("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                return;
            }
            if (_endlessVO.currFloor == 1)
            {
                Btn_Fight.transform.Find("start").gameObject.SetActive(true);
                Btn_Fight.transform.Find("continue").gameObject.SetActive(false);
                Btn_Fight.transform.Find("underway").gameObject.SetActive(false);
                Btn_Fight.interactable = true;
                // A null material puts back the default rendering after an earlier grey state.
                Btn_Fight.transform.Find("Image").GetComponent<Image>().material = null;
            }
            else
            {
                Btn_Fight.transform.Find("start").gameObject.SetActive(false);
                Btn_Fight.transform.Find("continue").gameObject.SetActive(true);
                Btn_Fight.transform.Find("underway").gameObject.SetActive(false);
                Btn_Fight.interactable = true;
                Btn_Fight.transform.Find("Image").GetComponent<Image>().material = null;
            }
        }
        /// <summary>
        /// 通关当前已经打过的关卡
        /// </summary>
        private void PassCurFloor()
        {
            // Rewards of the floor just passed are added even when the tower is now cleared, but
            // in that case the info panel isn't redrawn.
            EndlessConfig config = PassedFloorConfig();
            _totalExp += config.exp;
            _totalGold += config.gold;
            if (_endlessVO.currFloor < 0)
            {
                return;
            }
            SetEndlessInfo();
        }
        /// <summary>
        /// 刚通过的一层；已通关时为最后一层
        /// </summary>
        private EndlessConfig PassedFloorConfig()
        {
            // On floor 6 this returns floor 5; once cleared, it returns the last floor, numbered
            // by the list's Count.
            return StaticHttpData.Instance.GetEndless(_endlessVO.currFloor < 0 ? StaticHttpData.Instance.GetAllEndlessList().Count : _endlessVO.currFloor - 1);
        }
        /// <summary>
        /// 设定关卡显示信息
        /// </summary>
        private void SetEndlessInfo()
        {
            // Looks up config by currFloor, so it needs a non-negative floor; PassCurFloor guards
            // that before calling.
            EndlessConfig config = StaticHttpData.Instance.GetEndless(_endlessVO.currFloor);
            string tempStr = LanguageSystem.Instance.getReplaceTxt("EndlessView", "endlessText", config.exp, config.gold, _totalExp, _totalGold);
            string colorStr;
            // Recommended power is shown in red when the player's power falls below it, and in
            // green otherwise.
            if (UserModel.Instance.MilitaryPower < config.power)
            {
                colorStr = "#E41401";
            }
            else
            {
                colorStr = "#57F10B";
            }
            tempStr += LanguageSystem.Instance.getReplaceTxt("EndlessView", "recommend_power", colorStr, config.power);
            tempStr += LanguageSystem.Instance.getReplaceTxt("EndlessView", "cur_power", UserModel.Instance.MilitaryPower);
            CombatUIController.Instance.SetInfoPanel(LanguageSystem.Instance.getText("EndlessView", "reward"), tempStr);
        }
        #endregion
    }
}

/*
 * Keeps a stack of modal dialog views under one UI layer so that only the top one is visible at a
 * time. Each public Show method creates a view with MonoView.Create, fills it with its arguments
 * and hands it to Show. Some methods do this before display and some after. Show hides the dialog
 * on screen, pushes it onto _dialogs and adds the new view. showDialog then pops the last entry,
 * parents it under the layer found in Awake and displays it. Close removes a dialog and, if it was
 * the visible one, brings back the one beneath it; Clear disposes of every dialog one per frame
 * and then unloads unused assets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.View.CombatUI;
using Galletor.Hunter.View.Mail;
using DG.Tweening;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.HUD;
using UnityEngine.UI;
using Galletor.Framework.Log;
using Galletor.Hunter.View.Adventure;
using Galletor.Hunter.Controller.WeaponList;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.View.Props;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.View.Shop;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.View.Adventure.BossListDlg;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.LvUpView;
using Galletor.Hunter.View.Forge;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Model.Mail;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.View.Society;
using Galletor.Hunter.Combat.Role;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Controller.Equipment;
using UnityEngine.Networking;
using Galletor.Hunter.View.Martial;
using Galletor.Hunter.Controller.Props;
using Galletor.Kernel;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.View.Dialog.TitleDlg;
using Galletor.Hunter.Combat.Type;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.VO.User;

namespace Galletor.Hunter.Framework.Dialog
{
	/// <summary>
	/// Reached through the Instance property rather than by direct reference; the attribute's
	/// Hierarchy value is passed to the SingletonMono machinery that supplies that instance.
	/// </summary>
	[SingletonMono (Hierarchy = "Framework")]
	class DialogSystem : MonoBehaviour
	{
		/// <summary>
		/// Parent transform that every displayed dialog is moved under; it is set in Awake and must
		/// exist before the first showDialog call.
		/// </summary>
		Transform _dialogLayer;
		/// <summary>
		/// Dialog currently on screen, or null between a Close and the next pop. It is normally not
		/// held in _dialogs at the same time.
		/// </summary>
		DialogBase _curDialog;
		/// <summary>
		/// Used as a stack of dialogs waiting behind the current one: the last element is the next
		/// to be shown. For example, showing A then B leaves [A] here with B current; closing B
		/// pops A and shows it again.
		/// </summary>
		readonly List<DialogBase> _dialogs = new List<DialogBase> ();

		public void ShowConfirmDialog (string content, System.Action okFunc = null, System.Action cancelFunc = null)
		{
			var request = MonoView.Create<ConfirmDialog> ();
			request.View.init (content, okFunc, cancelFunc);

			Show (request.View);
		}

		/// <summary>
		/// The content is the only argument used here. A call with exactly two arguments binds to
		/// the two-parameter overload further down, because C# prefers a candidate that needs no
		/// omitted optional parameters; both build the same view.
		/// </summary>
		public void ShowNoDiamondDialog (string content, System.Action okFunc = null, System.Action cancelFunc = null)
		{
			var request = MonoView.Create<NoDiamongDialog> ();
			request.View.init (content);
			Show (request.View);
		}

		//开局动画
		public void ShowOpeningDialog (System.Action callback)
		{
			var request = MonoView.Create<OpeningDialog> ();
			request.View.Init (callback);
			Show (request.View);
		}

		public void ShowPackageDialog (string content, string num, System.Action okFunc = null, System.Action cancelFunc = null)
		{
			var request = MonoView.Create<PackageDialog> ();
			request.View.init (content, num, okFunc, cancelFunc);

			Show (request.View);
		}

		/// <summary>
		/// The view is shown first, and the action button is configured afterwards only when both a
		/// real button kind and a click handler are given. With the default NullBtn, or a null
		/// onClick, the tips view has no extra button.
		/// </summary>
		public void ShowItemTipsDialog (PackageInfoVO ItemInfo, System.Action<GameObject> onClick = null, PropsController.PropsButton button = PropsController.PropsButton.NullBtn, bool[] BtnCanUse = null, int extraNum = 0, string iconAdd = null, bool IsSALE = true)
		{
			var request = MonoView.Create<PropsView> ();
			request.View.Init (ItemInfo);
			Show (request.View);
			if (button != PropsController.PropsButton.NullBtn && onClick != null) {
				request.View.SetButton (onClick, button, BtnCanUse, extraNum, iconAdd, IsSALE);
			}
		}

		/// <summary>
		/// Performs the same steps as ShowAllWeaponList: it builds a WeaponListView through
		/// InitAllWeaponList with the user and callback.
		/// </summary>
		public void GodHeadShowAllWeaponList (AttrUserInfoVO User, System.Action<EquipmentPart, PackageInfoVO> Callback)
		{
			var request = MonoView.Create<WeaponListView> ();
			request.View.InitAllWeaponList (User, Callback);
			Show (request.View);
		}

		public void ShowAllWeaponList (AttrUserInfoVO User, System.Action<EquipmentPart, PackageInfoVO> Callback)
		{
			var request = MonoView.Create<WeaponListView> ();
			request.View.InitAllWeaponList (User, Callback);
			Show (request.View);
		}

		/// <summary>
		/// Writes each package entry to the Unity log before building the list. The loop reads
		/// List.Length, so a null array throws before any view is created.
		/// </summary>
		public void ShowAttrWeaponList (PackageInfoVO[] List, System.Action<PackageInfoVO> Callback)
		{
			for (int i = 0; i < List.Length; i++) {
				Debug.Log ("包内物品列表：" + List [i]);
			}
			var request = MonoView.Create<WeaponListView> ();
			request.View.InitWeaponList (List, Callback);
			Show (request.View);
		}

		public void ShowAttrHasWeaponList (PackageInfoVO[] List, PackageInfoVO equip, System.Action<PackageInfoVO> Callback)
		{
			var request = MonoView.Create<WeaponListView> ();
			request.View.InitHasWeaponList (List, equip, Callback);
			Show (request.View);
		}

		public void ShowBagWeaponList (List<PackageInfoVO> ChooseInfo, System.Action<PackageInfoVO> Callback)
		{
			var request = MonoView.Create<WeaponListView> ();
			request.View.InitEquipInBagList (ChooseInfo, Callback);
			Show (request.View);
		}

		public void ShowAffirmDialog (string content, string topName, System.Action okFunc = null, System.Action cancelFunc = null, bool CancelToUse = false)
		{
			var request = MonoView.Create<AffirmDialog> ();
			request.View.init (content, topName, okFunc, cancelFunc, CancelToUse);

			Show (request.View);
		}

		/// <summary>
		/// isPackageItem chooses how the award data is read: false routes it through Init, true
		/// through InitGetItem. Both receive the same texts, callback and double flag.
		/// </summary>
		public void ShowGetItemDialog (JsonData award, string Toptext, string HitText, System.Action callback = null, bool isPackageItem = false, bool IsDouble = false)
		{
			var request = MonoView.Create<GetItemDialog> ();
			if (!isPackageItem) {
				request.View.Init (award, Toptext, HitText, callback, IsDouble);
			} else {
				request.View.InitGetItem (award, Toptext, HitText, callback, IsDouble);
			}
			Show (request.View);
		}

		public void ShowVipGetItemDialog (JsonData award, string Toptext, string HitText)
		{
			var request = MonoView.Create<GetItemDialog> ();
			request.View.InitVipSceneItem (award, Toptext, HitText);
			Show (request.View);
		}

		/// <summary>
		/// This overload opens a GetShopItemDialog for a fixed count. The four-parameter overload
		/// with a ShopType opens a ShopBuyItemDlg instead.
		/// </summary>
		public void ShowShopBuyItemDialog (ShopItemVo item, int count)
		{
			var request = MonoView.Create<GetShopItemDialog> ();
			request.View.Init (item, count);
			Show (request.View);
		}

		public void ShowLoginAddDialog (LoginAwardVO info, System.Action callback = null)
		{
			var request = MonoView.Create<LoginAddDialog> ();
			request.View.Init (info, callback);
			Show (request.View);
		}

		public void ShowInputDialog (string content, string TopName, int limit, System.Action<string> okFunc = null, System.Action cancelFunc = null)
		{
			var request = MonoView.Create<InputDialog> ();
			request.View.init (content, TopName, limit, okFunc, cancelFunc);

			Show (request.View);
		}

		public void ShowSocietyApplyList (UserVO[] list, bool isApplyOpen, System.Action recruit, System.Action<long, string> agree, System.Action<long> reject)
		{
			var request = MonoView.Create<SocietyDialog> ();
			request.View.Init (list, isApplyOpen, recruit, agree, reject);
			Show (request.View);
		}

		public void ShowSocietyMemberBtnList (Vector3 pos, bool[] canUse, System.Action<MemberBtnListDialog.ButtonName> CallBack, bool[] showBtns = null)
		{
			var request = MonoView.Create<MemberBtnListDialog> ();
			request.View.Init (pos, canUse, CallBack, showBtns);
			Show (request.View);
		}

		//新冒险列表
		public void ShowBossList ()
		{
			var request = MonoView.Create<BossListDialog> ();
			request.View.Init ();
			Show (request.View);
		}

		public void ShowTeamList (JsonData Json, string ExpInfo)
		{
			var request = MonoView.Create<FormTeamDialog> ();
			request.View.Init (Json, ExpInfo);
			Show (request.View);
		}

		public void ShowLVUpDilog (int level, UnlockSystemVO func, System.Action callback)
		{
			var request = MonoView.Create<LvUpDialog> ();
			request.View.Init (level, func, callback);
			Show (request.View);
		}

		public void ShowLVSkillDilog (int level, SkillVO func, System.Action callback)
		{
			var request = MonoView.Create<LvUpDialog> ();
			request.View.InitSkill (level, func, callback);
			Show (request.View);
		}

		public void ShowOffLineFight ()
		{
			var request = MonoView.Create<offLineFightDialog> ();
			request.View.Init ();
			Show (request.View);
		}

		public void ShowTipsDialog (string text, int width = 300, System.Action isOver = null)
		{
			var request = MonoView.Create<TipsDialog> ();
			request.View.Init (text, width, isOver);
			Show (request.View);
		}

		/// <summary>
		/// 获得加成Dialog
		/// </summary>
		public void ShowStartTipsDialog (Dictionary<string, int> list, int width)
		{
			var request = MonoView.Create<StartTipsDialog> ();
			request.View.Init (list, width);
			Show (request.View);
		}

		/// <summary>
		/// 显示人物加成详情
		/// </summary>
		public void ShowAttrAdditionDialog (int type, int lv1, int lv2, int lv3, int lv4, int lv5, int lv6, int lv7, int lv8, int lv9, int lv10)
		{
			var request = MonoView.Create<AttriAdditionDialog> ();
			request.View.Init (type, lv1, lv2, lv3, lv4, lv5, lv6, lv7, lv8, lv9, lv10);
			Show (request.View);
		}

		/// <summary>
		/// VIP详情Dialog
		/// </summary>
		public void ShowVipDialog ()
		{
			var request = MonoView.Create<VipDialogView> ();
			request.View.Init ();
			Show (request.View);
		}

		/// <summary>
		/// 属性购买
		/// </summary>
		public void ShowAttrBuyItemDialog (int ItemId, int defaultValue, System.Action callback = null)
		{
			var request = MonoView.Create<AttrBuyItemView> ();
			request.View.Init (ItemId, defaultValue, callback);
			Show (request.View);
		}

		/// <summary>
		/// Same method name as the two-parameter version, but it builds a different view,
		/// ShopBuyItemDlg, and passes the shop type, a default value and an optional callback.
		/// </summary>
		public void ShowShopBuyItemDialog (ShopController.ShopType type, ShopItemVo Item, int defaultValue, System.Action callback = null)
		{
			var request = MonoView.Create<ShopBuyItemDlg> ();
			request.View.Init (type, Item, defaultValue, callback);
			Show (request.View);
		}

		public void ShowNoDiamondDialog (string content, System.Action okFunc)
		{
			var request = MonoView.Create<NoDiamongDialog> ();
			request.View.init (content);
			Show (request.View);
		}

		//主角神体详情
		public void ShowCombatExpDialog ()
		{
			var request = MonoView.Create<CombatExpDialog> ();
			request.View.Init ();
			Show (request.View);
		}

		public void ShowMailDetailDialog (MailVo mail)
		{
			var request = MonoView.Create<MailDetailDialog> ();
			request.View.Init (mail);
			Show (request.View);
		}

		/// <summary>
		/// ShowItem runs only after Show, so it acts on a view that has already been parented under
		/// the dialog layer and shown.
		/// </summary>
		public void ShowChestAward (PackageInfoVO[] changeVo)
		{
			var request = MonoView.Create<TreasureAwardDialog> ();
			request.View.Init (changeVo);
			Show (request.View);
			request.View.ShowItem ();
		}

		public void ShowLogScrollDialog (string content, string topname, System.Action callback = null)
		{
			var request = MonoView.Create<LogScrollDialog> ();
			request.View.Init (content, topname, callback);
			Show (request.View);
		}

		public void ShowGemListDialog (ItemVO current, bool hasSkillGem, System.Action<PackageInfoVO> callback, bool Compose)
		{
			var request = MonoView.Create<GemListView> ();
			request.View.Init (current, hasSkillGem, callback, Compose);
			Show (request.View);
		}

		public void SocietyLvUpDialog (SocietyVO info)
		{
			var request = MonoView.Create<SocietyLvUpDlg> ();
			request.View.Init (info);
			Show (request.View);
		}

		public void ShowSocietyListDlg ()
		{
			var request = MonoView.Create<SocietyListDlg> ();
			request.View.Init ();
			Show (request.View);
		}

		public void ShowSocietyOffice (string name, string before, string after, System.Action callback)
		{
			var request = MonoView.Create<SocietyOfficeDialog> ();
			request.View.SetSocietyOfficeDlg (name, before, after,  callback);
			Show (request.View);
		}

		public void ShowSocietySignDlg(System.Action callback)
		{
			var request = MonoView.Create<SignDialog>();
			request.View.Init(callback);
			Show(request.View);
		}

		public void ShowAbattoirInviteDlg(int teamId, string content)
		{
			var request = MonoView.Create<AbattoirInviteDialog>();
			request.View.Init(teamId, content);
			Show(request.View);
		}

		public void ShowAbattoirMatchDlg (AbattoirMatchDialog.MathDlgType type = AbattoirMatchDialog.MathDlgType.Abattoir)
		{
			var request = MonoView.Create<AbattoirMatchDialog>();
            request.View.Init(type);
            Show(request.View);
		}

        /// <summary>
        /// Every open dialog is queued for disposal first. Because Clear empties _dialogs before
        /// this view is created, the failure dialog is not in the disposal snapshot and stays as
        /// the only dialog.
        /// </summary>
        public void ShowBattleFailDialog()
        {
            Clear();
            var request = MonoView.Create<BattleFailDialog>();
            request.View.Init();
            Show(request.View);
        }

		public void ShowAbattoirBattleDlg (UnitInfo[] info, AbattoirMatchDialog.MathDlgType type, System.Action callback)
		{
			var request = MonoView.Create<AbattoirBattleDlg>();
            request.View.Init(info, type, callback);
            Show(request.View);
		}

        public void ShowAbattoirEndDlg(bool isWin, int rank, int rankChange, int point, int pointChange, System.Action callback)
        {
            var request = MonoView.Create<AbattoirEndDialog>();
            request.View.Init(isWin, rank, rankChange, point, pointChange, callback);
            Show(request.View);
        }

        public void ShowSenceCopyEndDlg(string mapName, int exp, int gold)
        {
            var request = MonoView.Create<SenceCopyEndDlg> ();
            request.View.Init(mapName, exp, gold);
            Show(request.View);
        }

        public void ShowAbattoirRankDlg(AbattoirMemberVO info)
        {
            var request = MonoView.Create<AbattoirRankDlg>();
            request.View.Init(info);
            Show(request.View);
        }

        public void ShowSettingDialog()
        {
            var request = MonoView.Create<GameSettingDialog>();
            request.View.Init();
            Show(request.View);
        }

        /// <summary>
        /// From here on, several methods call Show before Init. The view is therefore already under
        /// the dialog layer and its own Show has run by the time Init fills it.
        /// </summary>
        public void ShowNoticeDialog()
        {
            var request = MonoView.Create<NoticeViewDialog> ();
            Show(request.View);
			request.View.Init ();
        }

        public void ShowTitleDialog(System.Action<int> callback)
        {
            var request = MonoView.Create<TitleDialogView> ();
            Show(request.View);
            request.View.Init(callback);
        }

        public void ShowGodSacrificeDialog(int sacriId, int exp, System.Action<GodSacrificeVO, int> callback)
        {
            var request = MonoView.Create<GodSacrificeDialog>();
            Show(request.View);
            request.View.Init(sacriId, exp, callback);
        }

        public void ShowArtifactAdvanceDialog(int id)
        {
            var request = MonoView.Create<ArtifactAdvanceDialog>();
            Show(request.View);
            request.View.Init(id);
        }

        public void QuickGiftDialog(System.Action callBack = null)
        {
            var request = MonoView.Create<GiftInfoDialog>();
            Show(request.View);
            request.View.Init(callBack);
        }

        public void CombatJumpDialog(string name ,System.Action callback)
        {
            var request = MonoView.Create<CombatJumpDialog>();
            Show(request.View);
            request.View.Init(name ,callback);
        }

        public void ShowVIPLvUpdialog(int lv)
        {
            var request = MonoView.Create<VIPLvUpdialog>();
            Show(request.View);
            request.View.Init(lv);
        }

        public void ShowFirstRechargeDialog()
        {
            var request = MonoView.Create<RechargeDialog>();
            Show(request.View);
            request.View.Init();
        }

		public void ShowMainTaskDialog(int id,int num,int status)
		{
			var request = MonoView.Create<MainTask>();
			Show(request.View);
			request.View.Init(id,num,status);
		}


		public void ShowSpecialDialog()
		{
			var request = MonoView.Create<SpecialDialog>();
			Show(request.View);
			request.View.Init();
		}

		public void ShowGetTitleDialog(int[] id)
		{
			var request = MonoView.Create<GetTitleDialog>();
			Show(request.View);
			request.View.Init(id);
		}

        public void ShowBuyMonthCardDialog(System.Action callback)
        {
            var request = MonoView.Create<MonthCardDialog> ();
            Show(request.View);
			request.View.Init(callback);
        }

		public void ShowRedBagDialog()
		{
			var request = MonoView.Create<Galletor.Hunter.View.Activity.RedPackctDialog>();
			Show(request.View);
			request.View.Init(false);
		}

		public void ShowRankActiviDlg()
		{
			var request = MonoView.Create<RankActiveDialog>();
			Show(request.View);
			request.View.Init();
		}

		/// <summary>
		///Vip掉落
		/// </summary>
		/// <param name="item">掉落物品列表，逗号分隔</param>
		public void ShowVipDropDlg(string item)
		{
		    var request = MonoView.Create<VipDropDlg>();
            Show(request.View);
            request.View.Init(item);
		}

		/// <summary>
		/// Reuses the VipDropDlg view but fills it from scene-copy config data through
		/// InitSceneCopy instead of an item string.
		/// </summary>
		public void ShowSceneCopyDlg(SenceCopyConfig data)
		{
			var request = MonoView.Create<VipDropDlg>();
			Show(request.View);
			request.View.InitSceneCopy(data);
		}
		public void ShowSearchFriendDialog(System.Action callback)
		{
			var request = MonoView.Create<SearchUserDlg>();
			Show(request.View);
			request.View.Init(callback);
		}

		public void ShowManorDetailDlg(JsonData manorInfo, SocietyManorVO societyManorInfo, List<JsonData> list) {
			var request = MonoView.Create<ManorDetailDialog> ();
			Show(request.View);
			request.View.Init(manorInfo, societyManorInfo, list);
		}

        public void ShowManorScoreDetail(int sid, int sociatyId, string SocietyName, int maxteam)
        {
            var request = MonoView.Create<ManorScoreDlg>();
            Show(request.View);
            request.View.Init(sid, sociatyId, SocietyName, maxteam);
        }
        #region 公共部分
        public void ShowQuickFightDlg(System.Action callback = null)
        {
            var request = MonoView.Create<QuickFightDlg>();
            Show(request.View);
            request.View.Init(callback);
        }
        /// <summary>
        /// Passing true includes buttons on inactive children, so buttons hidden when the dialog
        /// opens still get the click sound. The listener is added on each call and is never removed
        /// here.
        /// </summary>
        void PlaySFX(GameObject View)
		{
			var buttons = View.GetComponentsInChildren<Button>(true);
			for (int i = 0; i < buttons.Length; i++) {
				buttons [i].onClick.AddListener (
					delegate {
						AudioManager.Instance.PlayClick();
					}
				);
			}
		}

		/// <summary>
		/// If another dialog is on screen, it is hidden and pushed back onto the stack so that a
		/// later Close can restore it. Passing the dialog that is already current skips this step.
		/// </summary>
		public void Show (DialogBase obj)
		{
			if (_curDialog != null&&_curDialog != obj) {
				_curDialog.Hide ();
				_dialogs.Add (_curDialog);
				_curDialog = null;
			}

			PlaySFX(obj.gameObject);
			// The new view goes on top of the stack, so the next step pops exactly this view in
			// the normal case.
			_dialogs.Add (obj);
			showDialog ();
		}

		/// <summary>
		/// Decides which dialog becomes visible and prepares its transform. It is called from Show
		/// and from Close.
		/// </summary>
		void showDialog ()
		{
			DialogBase dialog = null;
			// _curDialog is still set here only when Show was given the dialog that is already
			// current. If that dialog is inactive in the hierarchy, it is re-shown in place;
			// otherwise the top of the stack is taken.
			if (_curDialog && !_curDialog.gameObject.activeInHierarchy) {
				dialog = _curDialog;
			} else if (_dialogs.Count > 0) {
				// Pops the last entry. List.Remove deletes the first matching element, which is
				// this one unless the same dialog was pushed more than once.
				dialog = _dialogs [_dialogs.Count - 1];
				_dialogs.Remove (dialog);
			}

			if (dialog != null) {
				_curDialog = dialog;
				// SetParent keeps the world position by default, which is why the local position
				// is reset to zero a few lines below.
				_curDialog.transform.SetParent (_dialogLayer);
				// A zero sizeDelta makes a RectTransform with stretched anchors exactly match its
				// parent, so the dialog fills the layer.
				if (_curDialog.transform is RectTransform) {
					(_curDialog.transform as RectTransform).sizeDelta = Vector2.zero;
				}
				_curDialog.transform.localPosition = Vector3.zero;
                // Unity's Instantiate appends "(Clone)" to copies. Stripping it turns a name such
                // as "Tips(Clone)" into "Tips"; a name without the suffix is left unchanged.
                if (_curDialog.name.EndsWith("(Clone)", StringComparison.Ordinal))
                    _curDialog.name = _curDialog.name.Substring(0, _curDialog.name.Length - "(Clone)".Length);
				dialog.Show ();
			}
		}

		/// <summary>
		/// Tweens on the dialog are killed first, so no running animation keeps acting on it after
		/// it leaves the stack.
		/// </summary>
		public void Close (DialogBase obj)
		{
			obj.DOKill ();
			// Closing the visible dialog clears _curDialog before showDialog runs, so the dialog
			// beneath it is popped and shown again. With an empty stack nothing is shown.
			if (obj == _curDialog) {
				_dialogs.Remove (obj);
				_curDialog = null;
				showDialog ();
			} else if (_dialogs.Contains (obj)) {
				_dialogs.Remove (obj);
			} else {
				MLogger.LogWarning ("关闭不存在的窗口" + obj);
			}
		}

		/// <summary>
		/// The current dialog is pushed onto the stack so that it is disposed along with the rest.
		/// The stack is copied and emptied right away, so the system is empty as soon as this
		/// returns, while disposal happens over the following frames.
		/// </summary>
		public void Clear ()
		{
			if (_curDialog != null) {
				_dialogs.Add (_curDialog);
				_curDialog = null;
			}
			var all = _dialogs.ToArray ();
			_dialogs.Clear ();
			// The coroutine is owned by M6Main.Instance, so it runs as long as that object stays
			// active, independent of this component.
			M6Main.Instance.StartCoroutine (clear (all));
		}

		/// <summary>
		/// Disposes one dialog per frame by yielding after each Dispose. For three dialogs,
		/// disposal takes three frames; one more frame then passes before unused assets are
		/// unloaded.
		/// </summary>
		IEnumerator clear (DialogBase[] dialogs)
		{

			for(int i=0;i<dialogs.Length;i++){
			dialogs [i].Dispose ();
				yield return null;
			}
			yield return null;
			Resources.UnloadUnusedAssets ();
		}

		/// <summary>
		/// Exposes the live stack of waiting dialogs, not a copy, so enumerating it while Show or
		/// Close runs would see it change.
		/// </summary>
		public IEnumerable<DialogBase> Dialogs {
			get {
				return _dialogs;
			}
		}

		public DialogBase CurDialog {
			get {
				return _curDialog;
			}
		}

		/// <summary>
		/// FindWithTag returns null when no object carries the tag, and reading transform on it
		/// then throws. A layer with that tag must therefore exist when this component wakes.
		/// </summary>
		protected void Awake ()
		{
			_dialogLayer = GameObject.FindWithTag (LayerTagNames.DialogLayer).transform;
		}

		/// <summary>
		/// Every access goes through SingletonMono.GetInstance, which supplies the one DialogSystem
		/// used by all callers.
		/// </summary>
		public static DialogSystem Instance {
			get {
				return SingletonMono.GetInstance<DialogSystem> ();
			}
		}
		#endregion
	}
}

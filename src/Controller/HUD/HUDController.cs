/*
 * Runs the main HUD screen through one shared controller instance and keeps its state in the
 * fields below. OnBind wires the view's buttons to handlers that open other controllers' screens
 * or dialogs, and SetHudState shows or hides whole HUD sections from flag values. ShowLvUpEffect
 * uses the levels before and after a level-up to build a queue of newly unlocked systems, which
 * ShowLvDialog shows one dialog at a time. AddNotice, ShowNotice and closeNotice share noticeList
 * and showNoticeTimes to run a scrolling notice ticker driven by tween callbacks. showGiftIcon,
 * set from the quickGift HTTP reply, and FirstGiftStatue decide whether the welfare and
 * first-recharge icons are shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Index;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.HUD;
using DG.Tweening;

namespace Galletor.Hunter.Controller.HUD
{
    /// <summary>
    /// 主界面控制器
    /// </summary>
    public class HUDController : MonoViewController<HUDView>
    {
        /// <summary>
        /// Shared instance, created once when the type is initialised and returned by Instance;
        /// every handler below reads and writes the fields of this one object.
        /// </summary>
        private static readonly HUDController mInstance = new HUDController();

        public static HUDController Instance { get { return mInstance; } }

        /// <summary>
        /// Pending notice texts. Index 0 is the one on screen; AddNotice starts the ticker only
        /// when the list goes from empty to one entry, and later entries wait for the running
        /// chain.
        /// </summary>
        List<string> noticeList = new List<string>();

        /// <summary>
        /// Counts finished scrolls since the last closeNotice. Once it exceeds 5, ShowNotice drops
        /// the head entry and stops, so a lone notice scrolls six times (counts 0 to 5) before it
        /// is removed.
        /// </summary>
        int showNoticeTimes = 0;

        //点击全民福利按钮的引导 显示与否
        public bool showGiftIcon = false;

        /// <summary>
        /// Only the value 1 hides the first-recharge button in CheckToFirstRechargeBtn; any other
        /// value, including the default 0, shows it.
        /// </summary>
        public int FirstGiftStatue = 0;
        //是否在红包时间段内
        public bool isRedBagTime = false;
        //红包button是否自动弹出过
        public bool hasRedBagDlgShow = false;

        /// <summary>
        /// Each section is active only when its bit is set in state. Example: state =
        /// TopBtns|Bottom with topsstate None leaves the player bar hidden and the bottom shown,
        /// and the top bar is switched off again below. To show top buttons, a caller must pass
        /// both the TopBtns bit and a topsstate.
        /// </summary>
        public void SetHudState(HUDViewState state, HUDViewTopsButtonState topsstate = HUDViewTopsButtonState.None)
        {
            View.GO_TopBtns.SetActive((state & HUDViewState.TopBtns) != 0);
            View.GO_PlayerBar.SetActive((state & HUDViewState.PlayerBar) != 0);
            View.GO_Bottom.SetActive((state & HUDViewState.Bottom) != 0);

            if ((state & HUDViewState.TopBtns) != 0)
            {
                // With TopBtns requested but no button flags, the whole top bar is hidden instead
                // of showing an empty grid.
                if (topsstate == HUDViewTopsButtonState.None)
                {
                    View.GO_TopBtns.SetActive(false);
                }
                else
                {
                    SetHudTopsButtonState(topsstate);
                }
            }
        }

        /// <summary>
        /// Each child of TopGrid is found by a fixed path and is active only when its flag bit is
        /// set. Transform.Find returns null for a missing path, so renaming a child in the prefab
        /// makes .gameObject throw here.
        /// </summary>
        public void SetHudTopsButtonState(HUDViewTopsButtonState state)
        {
            View.CachedTransform.Find("HUDTopBtns/TopGrid/backBtn").gameObject.SetActive((state & HUDViewTopsButtonState.Back) != 0);
            View.CachedTransform.Find("HUDTopBtns/TopGrid/TaskBtn").gameObject.SetActive((state & HUDViewTopsButtonState.Renwu) != 0);
            View.CachedTransform.Find("HUDTopBtns/TopGrid/RechargeBtn").gameObject.SetActive((state & HUDViewTopsButtonState.CongZhi) != 0);
            View.CachedTransform.Find("HUDTopBtns/TopGrid/FuBenBtn").gameObject.SetActive((state & HUDViewTopsButtonState.Fuben) != 0);
            View.CachedTransform.Find("HUDTopBtns/TopGrid/FactionBtn").gameObject.SetActive((state & HUDViewTopsButtonState.Gonghui) != 0);
            View.CachedTransform.Find("HUDTopBtns/TopGrid/AdventureBtn").gameObject.SetActive((state & HUDViewTopsButtonState.Huanjin) != 0);
            View.CachedTransform.Find("HUDTopBtns/TopGrid/ActivityBtn").gameObject.SetActive((state & HUDViewTopsButtonState.HuoDong) != 0);
            View.CachedTransform.Find("HUDTopBtns/TopGrid/ShopBtn").gameObject.SetActive((state & HUDViewTopsButtonState.ShangCheng) != 0);
            View.CachedTransform.Find("HUDTopBtns/TopGrid/FriendsBtn").gameObject.SetActive((state & HUDViewTopsButtonState.SheJiao) != 0);
        }

        #region 按钮回调

        private void OnIndexBtn()
        {
            IndexController.Instance.Show();
        }

        private void OnAttributBtn()
        {
            AttributeController.Instance.ShowAttrView();
        }

        private void OnMartialBtn()
        {
            MartialController.Instance.Show();
        }

        private void OnPackageBtn()
        {
            // The package screen is not opened at once; it is handed to M6Main's DelayExecute with
            // 0.4f.
            M6Main.Instance.DelayExecute(0.4f, () =>
            {
                Package.PackageController.Instance.Show();
            });
        }

        private void OnCombatBtn()
        {
            // Looks up the quest for the combat UI's current task id. Quest types 23 and 4 first
            // clear the newbie pointer and then place it on the MainTask object; the combat screen
            // is opened in every case.
            QuestVO questVO = StaticHttpData.Instance.GetQuest(CombatUI.CombatUIController.Instance.taskid);
            if (questVO.type == 23 || questVO.type == 4)
            {
                NewHand.NewHandsController.Instance.DestoryPoint();
                NewHand.NewHandsController.Instance.SetPointByGO(CombatUI.CombatUIController.Instance.View.MainTask.transform.gameObject, true,
                                                  CombatUI.CombatUIController.Instance.View.MainTask.transform);
            }
            // ShowCombat is a coroutine, so it is started through M6Main.Instance.StartCoroutine.
            M6Main.Instance.StartCoroutine(CombatUI.CombatUIController.Instance.ShowCombat(null));
        }

        private void OnFriendsBtn()
        {
            Social.SocialController.Instance.Init(Social.SocialController.SocialType.Friend, Model.VO.Common.WorshipType.lv);
        }

        private void OnLeaderboardBtn()
        {
        }

        private void OnGodheadBtn()
        {
            AttributeController.Instance.ShowGodHeadView();
        }

        private void OnShopBtn()
        {
            Shop.ShopController.Instance.InitShop(Controller.Shop.ShopController.ShopType.Shop, Controller.Shop.ShopController.SubNormalShopType.Normal);
        }

        private void OnActivityBtn()
        {
            Activity.ActivityController.Instance.Show();
        }

        private void OnSocietyBtn()
        {
            Society.SocietyController.Instance.Init();
            // While the society guide flag is set, every click posts updateGuide with type
            // sociaty_guide. The highlight image is hidden and the flag is cleared only in the
            // reply callback, so clicks before the reply send the request again.
            if (Society.SocietyController.Instance.sociaty_guide)
            {
                WWWForm wf = new WWWForm();
                wf.AddField("type", "sociaty_guide");
                HTTP.JsonAct("?act=User.updateGuide", wf, (ret) =>
                {
                    View.Btn_Society.GetComponent<HUDclick>().HideAlfaImage();
                    Society.SocietyController.Instance.sociaty_guide = false;
                }, true);
            }
        }

        private void OnAdventureBtn()
        {
            // minLv is the lowest unlock level among the six adventure modules. Example: Tower 20,
            // Questions 15 and the rest higher gives 15, so a level 14 player gets the notice and
            // a level 15 player gets the screen.
            int minLv = Math.Min(Math.Min(Math.Min(Math.Min(Math.Min(
                StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Tower).unlock_lv,
                StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Questions).unlock_lv),
                StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Endless).unlock_lv),
                StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldBoss).unlock_lv),
                StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.SenceCopy).unlock_lv),
                StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Abattoir).unlock_lv);

            if (UserModel.Instance.Level < minLv)
            {
                // The localized text for key hjgnkq is formatted with minLv as its {0} argument.
                DialogSystem.Instance.ShowConfirmDialog(String.Format(LanguageSystem.Instance.getText("HUDController", "hjgnkq"), minLv));
            }
            else
            {
                // The screen always opens on the Questions module, whichever module set minLv. The
                // guide flag is then handled the same way as in OnSocietyBtn, using the
                // huanjing_guide type.
                Adventure.AdventureController.Instance.Show(ModuleEnum.Questions);
                if (Adventure.AdventureController.Instance.huanjing_guide)
                {
                    WWWForm wf = new WWWForm();
                    wf.AddField("type", "huanjing_guide");
                    HTTP.JsonAct("?act=User.updateGuide", wf, (ret) =>
                    {
                        View.Btn_Adventure.GetComponent<HUDclick>().HideAlfaImage();
                        Adventure.AdventureController.Instance.huanjing_guide = false;
                    }, true);
                }
            }
        }

        private void OnTaskBtn()
        {
            Galletor.Hunter.View.Task.TaskController.Instance.Show();
        }

        private void OnRechargeBtn()
        {
            Recharge.RechargeController.Instance.Init();            
        }

        private void OnHeadBtn()
        {
            DialogSystem.Instance.ShowVipDialog();
        }

        private void OnRedBagButton()
        {
            DialogSystem.Instance.ShowRedBagDialog();
        }
        #endregion

        public override void Show()
        {
            base.Show();

            // The HUD layer is found by tag and the view is moved under it, so an object with that
            // tag must already exist in the scene.
            GameObject hudLayer = GameObject.FindWithTag(LayerTagNames.HUDLayer);
            DisplayUtils.SetParentTo(View.CachedTransform, hudLayer.transform);

            (View.CachedTransform as RectTransform).sizeDelta = new UnityEngine.Vector2(0, 0);

            // A zero sizeDelta makes the rect exactly the size of its anchor area within the HUD
            // layer. The top bar starts hidden until SetHudState turns it on.
            View.GO_TopBtns.SetActive(false);


        }


        protected override HUDView CreateView()
        {
            var request = HUDView.Create<HUDView>();

            // The view object is named after the HUD layer tag string, and the back-reference lets
            // the view reach this controller.
            request.View.name = LayerTagNames.HUDLayer;
            request.View.Controller = this;

            return request.View;
        }

        protected override void OnBind(HUDView view)
        {
            base.OnBind(view);
            // UnityEvent.AddListener adds to any existing listeners, so binding the same view
            // twice would make each click run its handler twice.
            view.Btn_Friends.onClick.AddListener(OnFriendsBtn);
            view.Btn_Society.onClick.AddListener(OnSocietyBtn);
            view.Btn_Activity.onClick.AddListener(OnActivityBtn);
            view.Btn_Adventure.onClick.AddListener(OnAdventureBtn);
			// The Fuben button reuses the adventure screen but opens it on the Tower module, with
			// no level check and no guide handling.
			view.Btn_Fuben.onClick.AddListener(()=>{ Adventure.AdventureController.Instance.Show(ModuleEnum.Tower); });
            view.Btn_Recharge.onClick.AddListener(OnRechargeBtn);
            view.Btn_Recharge2.onClick.AddListener(OnRechargeBtn);

            view.BuyGoldBtn.onClick.AddListener(() =>
            {
                Shop.ShopController.Instance.InitShop(Controller.Shop.ShopController.ShopType.Shop, Controller.Shop.ShopController.SubNormalShopType.BuyGold);
            });

            view.Btn_Task.onClick.AddListener(OnTaskBtn);
            view.SpecialBtn.onClick.AddListener(DialogSystem.Instance.ShowSpecialDialog);

            // The back button in the top grid and Btn_Index both lead to OnIndexBtn; Btn_Recharge
            // and Btn_Recharge2 likewise share OnRechargeBtn.
            view.CachedTransform.Find("HUDTopBtns/TopGrid/backBtn").GetComponent<Button>().onClick.AddListener(OnIndexBtn);
            view.Btn_Index.onClick.AddListener(OnIndexBtn);
            view.Btn_Attribut.onClick.AddListener(OnAttributBtn);
            view.Btn_Martial.onClick.AddListener(OnMartialBtn);
            view.Btn_Package.onClick.AddListener(OnPackageBtn);
            view.Btn_GodHead.onClick.AddListener(OnGodheadBtn);
            view.Btn_Combat.onClick.AddListener(OnCombatBtn);
            view.Btn_Head.onClick.AddListener(OnHeadBtn);
            // The first-recharge and special buttons call DialogSystem methods directly, with no
            // handler in this class.
            view.FirstRechargeBtn.onClick.AddListener(DialogSystem.Instance.ShowFirstRechargeDialog);
            view.RedBagButton.onClick.AddListener(OnRedBagButton);
                      
            
        }

        /// <summary>
        /// 显示升级特效
        /// </summary>
        public void ShowLvUpEffect(int lvBefore, int level)
        {
            // The sound and the button refresh happen at once; everything else waits for the
            // view's level-up effect to call back.
            AudioManager.Instance.PlayLevelUp();
            View.SetHudBtn();

            View.ShowLevelUpEffect(() =>
            {
                //解锁的系统的入口
                Queue<UnlockSystemVO> queue = new Queue<UnlockSystemVO>();

                // startLv is the first multiple of 5 strictly above lvBefore. Example: lvBefore 12
                // gives 12 + (5 - 2) = 15; lvBefore 15 gives 20, so a level that was already a
                // multiple of 5 is not counted again.
                int startLv = lvBefore + (5 - lvBefore % 5);

                //升级补偿武学道具
                PackageInfoVO item = null;
                // Checks item ids 100 to 105 in order and keeps the first one held in the package
                // whose level requirement is at most the new level. An item that is held but above
                // that level is cleared, so item ends null when no id qualifies.
                for (int itemId = 100; itemId < 106; itemId++)
                {
                    item = PackageModel.Instance.GetItemByItemId(itemId);
                    if (item != null)
                    {
                        if (item.ItemVO.level <= level)
                            break;
                        item = null;
                    }
                }

                // No multiple of 5 was crossed, so only the compensation item dialog (if any) is
                // shown. Example: lvBefore 16 and level 19 give startLv 20, which is above 19.
                if (startLv > level)
                {
                    if (item != null)
                    {
                        UseItemDialog(item);
                    }
                    return;
                }

                // Turns the player's skill ids into static skill data, dropping ids that have no
                // entry.
                var skills = UserModel.Instance.Skills
                    .Select((skillId) => StaticHttpData.Instance.GetSkill(skillId))
                    .Where((skill) => skill != null)
                    .ToArray();

                foreach (var skill in skills)
                {
                    UnityEngine.Debug.Log("战力是多少啊" + skill.fight_score);
                }

                //解锁的技能
                var unlockSkill = skills.FirstOrDefault((skill) =>
                {
                    // Takes only the first skill whose unlock level lies in (lvBefore, level]; if
                    // several unlock in one jump, only one is announced.
                    return skill.unlock <= level && skill.unlock > lvBefore;
                });

                // i steps through the multiples of 5 from startLv up to level, so only unlock
                // levels that are multiples of 5 can match. The queue is ordered by level first
                // and then by the fixed module order of the checks. Example: lvBefore 12 and level
                // 23 test 15 and 20.
                for (int i = startLv; i <= level; i += 5)
                {
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Streng).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Streng));
                    }
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mount).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mount));
                    }
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Likewise).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Likewise));
                    }
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Faction).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Faction));
                    }
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldBoss).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldBoss));
                    }
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Understand).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Understand));
                    }
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Leaderboard).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Leaderboard));
                    }
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Meridian).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Meridian));
                    }
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Tower).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Tower));
                    }
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Endless).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Endless));
                    }
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.SenceCopy).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.SenceCopy));
                    }
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mosaic).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mosaic));
                    }
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Reforge).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Reforge));
                    }
                }

                // The dialogs are given level rounded down to a multiple of 5 (23 gives 20). The
                // skill dialog runs from the chain's final callback, so it appears after the last
                // unlock dialog.
                ShowLvDialog(queue, level - (level % 5), () =>
                {
                    if (unlockSkill != null)
                    {
                        DialogSystem.Instance.ShowLVSkillDilog(level - (level % 5), unlockSkill, null);
                    }
                });

                // This runs as soon as ShowLvDialog returns, not from its callback, so the item
                // dialog can open while the unlock dialogs are still pending. With an empty queue,
                // the skill dialog has already been requested by this point.
                if (item != null)
                {
                    UseItemDialog(item);
                }
            });
        }

        /// <summary>
        /// 弹出打开道具对话 升级补偿武学
        /// </summary>
        private void UseItemDialog(PackageInfoVO item)
        {
            // Passes PropsButton.useItem as the button setup. Only a click on an object named
            // use_btn uses one of the item through the package controller.
            var useItem = PropsController.PropsButton.useItem;

            DialogSystem.Instance.ShowItemTipsDialog(item, (click) =>
            {
                if (click.name == "use_btn")
                {
                    Package.PackageController.Instance.useItem(item, 1);
                }

            }, useItem);
        }

        /// <summary>
        /// 显示连续升级弹出框
        /// </summary>
        /// <param name="queue">等级升级</param>
        /// <param name="level">等级</param>
        /// <param name="callback">回调</param>
        private void ShowLvDialog(Queue<UnlockSystemVO> queue, int level, Action callback)
        {
            // Shows the unlock dialogs one after another. Each dialog's close callback recurses on
            // the same queue, which is emptied as it goes. An empty queue runs callback straight
            // away.
            if (queue.Count == 0)
            {
                callback();
                return;
            }

            UnlockSystemVO vo = queue.Dequeue();

            DialogSystem.Instance.ShowLVUpDilog(level, vo, () =>
            {
                ShowLvDialog(queue, level, callback);
            });
        }

        /// <summary>
        /// 显示战斗中的惊喜
        /// </summary>
        /// <param name="text"></param>
        public void ShowCombatGetText(string text)
        {
            // Combat reward text is dropped, not queued, while the combat UI is showing.
            if (CombatUI.CombatUIController.Instance.IsShowingCombat)
                return;
            View.ShowBattleGet(text);
        }

        /// <summary>
        /// Builds a notice from JSON. UName is required, or nothing is added; SocietyName is
        /// optional; Content is read whenever UName exists. Example: UName "A", SocietyName "B",
        /// Content "hi" gives A&lt;color=#E30BFD&gt;【B】&lt;/color&gt;:hi.
        /// </summary>
        public void SetNotice(string jsonTest)
        {
            LitJson.JsonData JD = LitJson.JsonParse.decode(jsonTest);
            string noticeText = string.Empty;

            if (JD["UName"] != null)
                noticeText += JD["UName"].GetType<string>();
            else
                return;
            if (JD["SocietyName"] != null)
            {
                noticeText += string.Format("<color=#E30BFD>【{0}】</color>", JD["SocietyName"].GetType<string>());
            }
            noticeText += ":" + JD["Content"].GetType<string>();

            AddNotice(noticeText);
        }

        public void AddNotice(string noticeText)
        {
            // Always appends, but only starts the ticker when this is the sole entry; otherwise
            // the running ShowNotice chain reaches it after the current notice finishes.
            noticeList.Add(noticeText);
            if (noticeList.Count == 1)
            {
                ShowNotice(noticeText);
            }
        }

        private void ShowNotice(string noticeText)
        {
            // Past the repeat limit, the head entry is removed and the counter is reset, and the
            // chain stops here until AddNotice starts it again.
            if (showNoticeTimes > 5)
            {
                noticeList.RemoveAt(0);
                closeNotice();
                return;
            }

            View.NoticeText.text = noticeText;

            View.Txt_SocietyName.gameObject.SetActive(false);
            // The positions come from the text's preferred width w: start at w/2, move left 250 in
            // 0.5, then leave at -1.5w. Example: w 400 goes 200 to -50, then to -600.
            View.NoticeText.transform.localPosition = new Vector3(View.NoticeText.preferredWidth * 0.5f, 0);
            var midPos = new Vector3(View.NoticeText.preferredWidth * 0.5f - 250, 0);
            var endPos = new Vector3(-View.NoticeText.preferredWidth * 1.5f, 0);

            View.NoticeText.transform.DOLocalMove(midPos, 0.5f).OnComplete(() =>
            {
                // Text wider than 500 also scrolls through its hidden part over 2 units of time.
                // Example: w 800 goes from 150 to 250 - 400 = -150. The exit tween's 2 delay
                // covers this move.
                if (View.NoticeText.preferredWidth > 500)
                {
                    var twwen = new Vector3(250 - View.NoticeText.preferredWidth * 0.5f, 0);
                    View.NoticeText.transform.DOLocalMove(twwen, 2f);
                }
                View.NoticeText.transform.DOLocalMove(endPos, 0.5f).SetDelay(2f).OnComplete(() =>
                {
                    // After each pass the counter grows. If others are waiting, the finished head
                    // is removed and the counter reset, so each queued notice scrolls once. The
                    // last one keeps repeating at index 0 until the limit above removes it.
                    showNoticeTimes++;
                    if (noticeList.Count > 1)
                    {
                        noticeList.RemoveAt(0);
                        closeNotice();
                    }
                    ShowNotice(noticeList[0]);
                });
            });
        }

        private void closeNotice()
        {
            showNoticeTimes = 0;
            View.NoticeText.text = string.Empty;
            // The society name text, hidden while notices scroll, comes back only when no notice
            // is left.
            if (noticeList.Count < 1)
            {
                View.Txt_SocietyName.gameObject.SetActive(true);
            }
        }

        public void CheckToGift(bool show)
        {
            // The icon is shown only when show is true and showGiftIcon is also true; any other
            // case hides it.
            if (show)
            {
                if (showGiftIcon)
                    View.GO_Gift.gameObject.SetActive(true);
                else
                    View.GO_Gift.gameObject.SetActive(false);
            }
            else
                View.GO_Gift.gameObject.SetActive(false);
        }
        //是否显示全民福利图标
        public void CheckToShowGift()
        {
            // Asks the server for quick gifts and checks four reward lists in a fixed order:
            // seven-day login, 31-day login, artifact reward, then recharge. The first non-empty
            // one sets showGiftIcon and shows the icon. If none has entries, the flag is cleared
            // and the icon hidden.
            HTTP.JsonAct("?act=User.quickGift", null, (ret) =>
            {
                Int32[] seven_day = ret.data["LOGIN_GIFT_7"].GetType<Int32[]>();
                if (seven_day != null && seven_day.Length > 0)
                {
                    showGiftIcon = true;
                    CheckToGift(true);
                    UnityEngine.Debug.Log("CheckToShowGift 七日登陆");
                    return;
                }

                Int32[] thirty_day = ret.data["LOGIN_GIFT_31"].GetType<Int32[]>();
                if (thirty_day != null && thirty_day.Length > 0)
                {
                    showGiftIcon = true;
                    CheckToGift(true);
                    UnityEngine.Debug.Log("CheckToShowGift 每日登陆");
                    return;
                }

                Int32[] Artifact = ret.data["ArtifactReward"].GetType<Int32[]>();
                if (Artifact != null && Artifact.Length > 0)
                {
                    showGiftIcon = true;
                    CheckToGift(true);
                    UnityEngine.Debug.Log("CheckToShowGift 进阶日");
                    return;
                }

                LitJson.JsonData[] Recharge = ret.data["Recharge"].GetType<LitJson.JsonData[]>();
                if (Recharge != null && Recharge.Length > 0)
                {
                    showGiftIcon = true;
                    CheckToGift(true);
                    UnityEngine.Debug.Log("CheckToShowGift 消费充值");
                    return;
                }

                showGiftIcon = false;
                CheckToGift(false);
            }, true);
        }
        
        public void CheckToFirstRechargeBtn(bool show = true)
        {
            if (show)
            {
                // With show true, the button is hidden only when FirstGiftStatue is 1; show false
                // always hides it.
                if(FirstGiftStatue != 1)
                    View.FirstRechargeBtn.gameObject.SetActive(true);
                else
                    View.FirstRechargeBtn.gameObject.SetActive(false);
            }
            else
                View.FirstRechargeBtn.gameObject.SetActive(false);
        }
        public void ShowRedBagIcon(bool show)
        {
            View.RedBagButton.gameObject.SetActive(show);
        }
        public void Clear()
        {
            // Disposes the view only when it is alive, so calling Clear with no live view does
            // nothing.
            if (IsViewAlive)
                View.Dispose();
        }
    }
}

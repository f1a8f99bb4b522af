/*
 * Drives the activity screen: it picks which activity tab is highlighted, swaps the matching
 * prefab into the view's bottom panel, and decides which activity buttons are visible from static
 * config time windows and from Recharge.main responses. Show sets the HUD, selects a starting tab
 * depending on cd_key_module, then runs CheckAllActivityOpen, whose HTTP-based checks update the
 * view later in their callbacks. The tab handlers share the ChooseBtn field: each moves the
 * "Icon/Choose" marker to its own button, clears BottomPanel with RemoveAllChild and instantiates
 * a fresh prefab with CreateUi. Separately, Init registers red-dot validators with
 * ShowIconTipsController, and each bool property pushes notices to it whenever its value changes,
 * recomputing the HUD activity button's state too. One shared instance is exposed through
 * Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.UI;

namespace Galletor.Hunter.Controller.Activity
{
	using DG.Tweening;
	using Framework.GameTime;
	using LitJson;
	using Util;
	using View.Activity;
	using Framework;
	using Framework.Common;
	using Framework.Event;
	using Framework.Net;
	using Framework.Util;
	using Model.VO.Common;
	using Galletor.Hunter.Controller.Common;
	using Galletor.Hunter.Controller.HUD;

    /// <summary>
    /// 活动界面控制器
    /// </summary>
    public class ActivityController : BasicSceneController<ActivityView>
    {
        /// <summary>
        /// 当前选择按钮
        /// </summary>
        GameObject ChooseBtn;

        /// <summary>
        /// 月登录开启状态
        /// </summary>
        public int login_month_status = 0;
        /// <summary>
        /// 周登录开启状态
        /// </summary>
        public int login_week_status = 0;
        /// <summary>
        /// key激活开启状态
        /// </summary>
        public int cd_key_module = 0;

        /// <summary>
        /// 剩余领取数量
        /// </summary>
        public int leftResignNum = 0;
        /// <summary>
        /// 补偿钻石
        /// </summary>
        public int resignDiamond = 0;
        /// <summary>
        /// 补偿周数
        /// </summary>
        public int resignNum = 0;
        /// <summary>
        /// Backing fields for the day_recharge, recharge, Vip, day_consume and artifactReward
        /// properties; assign through the properties so the icon-tip notices are sent.
        /// </summary>
        private bool _day_recharge = false;
        bool _recharge = false;
        bool _Vip = false;
        bool _day_consume = false;
        bool _artifactReward = false;

        public ActivityController()
        {
        }

        /// <summary>
        /// Opens the screen and selects a starting tab. ChooseBtn is only seeded when null, so
        /// before the tab handler runs it may still hold the button selected last time; the handler
        /// then moves the marker from that button to its own.
        /// </summary>
        public override void Show()
        {
            View.Show();
            // Shows the player bar, top buttons and bottom bar, with only the CapacityBtn, GLBtn
            // and ShopBtn among the top buttons.
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom,
                HUDViewTopsButtonState.CapacityBtn | HUDViewTopsButtonState.GLBtn | HUDViewTopsButtonState.ShopBtn);
            // A cd_key_module of 1 opens on the key-exchange tab; any other value hides that tab's
            // button and opens on month login instead.
            if (cd_key_module == 1)
            {
                if (ChooseBtn == null)
                {
                    ChooseBtn = View.ExchangeGift.gameObject;
                }
                ExchangeGiftBtn();
            }
            else
            {
                View.ExchangeGift.gameObject.SetActive(false);
                if (ChooseBtn == null)
                {
                    ChooseBtn = View.MonthLogin.gameObject;
                }
                MonthLoginBtn();
            }
            // Runs after the tab is built; four of the checks finish asynchronously, so button
            // visibility can still change after Show returns.
            CheckAllActivityOpen();
        }

        /// <summary>
        /// Refreshes visibility of each time-limited activity button. Four of these calls each send
        /// their own Recharge.main request and read a different type entry from the same response
        /// shape.
        /// </summary>
        public void CheckAllActivityOpen()
        {
            CheckHdArtifactOpen();
            CheckSevenGiftOpen();
            CheckRebateOpen();
            CheckConsumRebateOpen();
            CheckAllServerRebateOpen();
            CheckRedBagOpen();
            CheckBigDiscountBtnOpen();
            CheckSingleRecharge();
        }
        /// <summary>
        /// Scans artifact level entries with indices 1 through GetHdArtifactLvCount inclusive and
        /// stops at the first whose start/end window contains the current server time.
        /// </summary>
        public void CheckHdArtifactOpen()
        {
            bool isShow = false;
            for (int i = 1; i <= Singleton<StaticHttpData>.Instance.GetHdArtifactLvCount(); i++)
            {
                HdArtifactLvVo lvVo = Singleton<StaticHttpData>.Instance.GetHdArtifactLvByType(i);
                // start_time and end_time go through DateTime.Parse, so their text must be in a
                // format the current culture accepts or a FormatException is thrown.
                DateTime startDate = DateTime.Parse(lvVo.start_time);
                DateTime endDate = DateTime.Parse(lvVo.end_time);
                // The same local-time epoch is subtracted from all three dates, so comparing the
                // resulting spans orders them exactly as the dates themselves; both bounds are
                // inclusive.
                DateTime unitarDate = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                DateTime serveDate = TimeUtil.TimestampDateTime(TimeManager.NowServer);
                var startDateTime = startDate.Subtract(unitarDate);
                var endDateTime = endDate.Subtract(unitarDate);
                var serveDateTime = serveDate.Subtract(unitarDate);
                if (serveDateTime.Ticks >= startDateTime.Ticks && serveDateTime.Ticks <= endDateTime.Ticks)
                {
                    isShow = true;
                    break;
                }
            }
            // Only the no-match case is sent to the view; when some window is open, the button
            // keeps whatever state the view already has.
            if (!isShow)
            {
                View.ShowArtifactReturnBtn(isShow);
            }
        }
        /// <summary>
        /// Shows the seven-day login button while the server time is at or before registration time
        /// plus 604800 seconds (7 × 24 × 3600, one week).
        /// </summary>
        public void CheckSevenGiftOpen()
        {
            //倒计时
            DateTime unitarDate = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            DateTime serveDate = TimeUtil.TimestampDateTime(TimeManager.NowServer);
            var dts = serveDate.Subtract(unitarDate);

            // Example: a regTime of 1000000 gives a cutoff of 1604800; a server time of 1604800
            // still shows the button, 1604801 hides it.
            DateTime regDate = TimeUtil.TimestampDateTime(TimeManager.regTime + 604800);
            var regdts = regDate.Subtract(unitarDate);
            View.ShowSevenLoginBtn(dts <= regdts);
        }

        /// <summary>
        /// Turns a decimal string of seconds since the local-time 1970 epoch into a DateTime.
        /// </summary>
        DateTime GetDateTime(string timeStamp)
        {

            DateTime times = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));


            // Appending seven zeros multiplies by 10^7, turning seconds into TimeSpan ticks of 100
            // ns each: "60" becomes 600000000 ticks, which is 60 seconds.
            long lTime = long.Parse(timeStamp + "0000000");


            TimeSpan toNow = new TimeSpan(lTime);
            DateTime dtResult = times.Add(toNow);
            return times.Add(toNow);
        }
        /// <summary>
        /// Inverse of GetDateTime: whole seconds from the local-time 1970 epoch to time, truncated
        /// by the int cast, so the result can be compared directly with TimeManager.NowServer.
        /// </summary>
        int DateTimeToStamp(System.DateTime time)
        {

            System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));

            return (int)(time - startTime).TotalSeconds;
        }
        /// <summary>
        /// Shows the big-discount button if any discount of type 2 has a window, inclusive at both
        /// ends, that contains the server time; the loop stops at the first such entry, and an
        /// empty list leaves the button hidden.
        /// </summary>
        public void CheckBigDiscountBtnOpen()
        {
            bool isOpen = false;
            List<DiscountsVO> diVo = Singleton<StaticHttpData>.Instance.GetAllDiscounts();
            foreach (DiscountsVO vo in diVo)
            {
                //常规充值返利
                if (vo.type == 2 && TimeManager.NowServer >= DateTimeToStamp(DateTime.Parse(vo.start_time)) && TimeManager.NowServer <= DateTimeToStamp(DateTime.Parse(vo.end_time)))
                {
                    isOpen = true;
                    break;
                }
            }

            View.ShowBigDiscountBtn(isOpen);
        }
        /// <summary>
        /// Blue-diamond rebate: shows its button when the rechargeType entry with type 1 reports a
        /// remainTime above zero. The view changes in the response callback, not before this method
        /// returns.
        /// </summary>
        public void CheckRebateOpen()
        {
            HTTP.JsonAct("?act=Recharge.main", null, delegate (GameResponse ret)
                {
                    //蓝钻返利
                    int remainTime = (int)ret.data["rechargeType"].asList().
                        Find(re =>
                    {
                        if ((int)re["type"] == 1)
                        {
                            return true;
                        }
                        return false;
                    })["remainTime"];

                    this.View.ShowSingleRebateBtn(remainTime > 0);
                }
                , true);
        }
        /// <summary>
        /// Single-recharge rebate, using the same request and pattern as CheckRebateOpen but
        /// reading the entry with type 4.
        /// </summary>
        public void CheckSingleRecharge()
        {
            HTTP.JsonAct("?act=Recharge.main", null, delegate (GameResponse ret)
            {
                //单笔充值返利
                int remainTime = (int)ret.data["rechargeType"].asList().
                    Find(re =>
                {
                    if ((int)re["type"] == 4)
                    {
                        return true;
                    }
                    return false;
                })["remainTime"];

                this.View.ShowSingleRechargeBtn(remainTime > 0);
            }
                , true);
        }
        /// <summary>
        /// Cumulative-consumption rebate, reading the rechargeType entry with type 3 and showing
        /// its button while remainTime is above zero.
        /// </summary>
        public void CheckConsumRebateOpen()
        {
            HTTP.JsonAct("?act=Recharge.main", null, delegate (GameResponse ret)
            {
                //累计消费返利
                int remainTime = (int)ret.data["rechargeType"].asList().
                    Find(re =>
                    {
                        if ((int)re["type"] == 3)
                        {
                            return true;
                        }
                        return false;
                    })["remainTime"];

                this.View.ShowConsumeRebateBtn(remainTime > 0);
            }
                , true);
        }
        /// <summary>
        /// All-server recharge rebate, reading the rechargeType entry with type 2.
        /// </summary>
        public void CheckAllServerRebateOpen()
        {
            HTTP.JsonAct("?act=Recharge.main", null, delegate (GameResponse ret)
                {
                    //全服充值返利
                    int remainTime = (int)ret.data["rechargeType"].asList().
                        Find(re =>
                    {
                        if ((int)re["type"] == 2)
                        {
                            return true;
                        }
                        return false;
                    })["remainTime"];

                    this.View.ShowAllServerRebateBtn(remainTime > 0);


                }
                , true);
        }

        /// <summary>
        /// Asks ArtifactReward.main for a top-level remainTime and shows or hides a button by
        /// whether that value is above zero.
        /// </summary>
        public void CheckAdvanceDayOpen()
        {
            HTTP.JsonAct("?act=ArtifactReward.main", null, delegate (GameResponse ret)
                {
                    int remainTime = (int)ret.data["remainTime"];
                    this.View.ShowAllServerRebateBtn(remainTime > 0);
                }
                , true);
        }

        /// <summary>
        /// The red-bag button stays visible while the server time is strictly before awardEndTime
        /// from the response; at equality it hides.
        /// </summary>
        public void CheckRedBagOpen()
        {
            HTTP.JsonAct("?act=User.showRedbagActivity", null, delegate (GameResponse ret)
            {
                int awardendtime = (int)ret.data["awardEndTime"];
                DateTime unitarDate = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                DateTime serveDate = TimeUtil.TimestampDateTime(TimeManager.NowServer);
                var serveDateTime = serveDate.Subtract(unitarDate);
                DateTime etDate = TimeUtil.TimestampDateTime(awardendtime);
                var etDateTime = etDate.Subtract(unitarDate);
                this.View.ShowRedBagBtn(TimeManager.NowServer < awardendtime);
            }
            , true);
        }

        /// <summary>
        /// 显示7日登录
        /// </summary>
        public void ShowSevenGift()
        {
            // Opens the screen directly on the seven-day login tab with no top HUD buttons. If
            // ChooseBtn was unset, it is seeded with the seven-day button itself, so SevenLoginBtn
            // sees no switch and skips its marker block.
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom,
                HUDViewTopsButtonState.None);
            if (ChooseBtn == null)
            {
                ChooseBtn = View.SevenLogin.gameObject;
            }
            SevenLoginBtn();
        }

        /// <summary>
        /// 激活码界面
        /// </summary>
        void ExchangeGiftBtn()
        {
            // Every tab handler follows this pattern and needs ChooseBtn already set, as Show and
            // ShowSevenGift do; with ChooseBtn null and a different target, reading its transform
            // throws.
            if (ChooseBtn != View.ExchangeGift.gameObject)
            {
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(false);
                ChooseBtn = View.ExchangeGift.gameObject;
            }
            // This handler and MonthLoginBtn turn the marker on even when the tab was already
            // selected; the other handlers only do so while switching.
            ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(true);
            // Old content is cleared before the new prefab is parented, so BottomPanel holds a
            // single module at a time.
            RemoveAllChild(View.BottomPanel);
            GameObject module = CreateUi("GUI/Activity/ExchangeGift", View.BottomPanel);
            // Init runs only after CreateUi has parented the module and reset its transform.
            module.GetComponent<ExchangeGiftView>().Init();
        }
        /// <summary>
        /// 月登录界面
        /// </summary>
        void MonthLoginBtn()
        {
            // Same switch as ExchangeGiftBtn, loading the DateLogin prefab for the month login
            // tab.
            if (ChooseBtn != View.MonthLogin.gameObject)
            {
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(false);
                ChooseBtn = View.MonthLogin.gameObject;
            }
            ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(true);
            RemoveAllChild(View.BottomPanel);
            GameObject module = CreateUi("GUI/Activity/DateLogin", View.BottomPanel);
            module.GetComponent<MonthDateLoginView>().Init();
        }
        /// <summary>
        /// 7日登录界面
        /// </summary>
        void SevenLoginBtn()
        {
            // Seven-day tab; here the marker is enabled only inside the switch block.
            if (ChooseBtn != View.SevenLogin.gameObject)
            {
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(false);
                ChooseBtn = View.SevenLogin.gameObject;
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(true);
            }
            RemoveAllChild(View.BottomPanel);
            GameObject module = CreateUi("GUI/Activity/SevenLoginAward", View.BottomPanel);
            module.GetComponent<SevenLoginView>().Init();
        }

        /// <summary>
        /// 命运宝箱界面
        /// </summary>
        void DestinyChestBtn()
        {
            // Destiny chest tab, bound to TreasureBtn in OnBind.
            if (ChooseBtn != View.TreasureBtn.gameObject)
            {
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(false);
                ChooseBtn = View.TreasureBtn.gameObject;
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(true);
            }
            RemoveAllChild(View.BottomPanel);
            GameObject module = (CreateUi("GUI/Activity/DestinyChestView", View.BottomPanel));
            module.GetComponent<DestinyChestView>().Init();
        }
        /// <summary>
        /// 累计属性达标
        /// </summary>      
        void AttriRewardBtn()
        {
            // Bound to AttriRewardBtn, but loads the AdvanceDayPanel prefab and initialises its
            // AdvanceDayView.
            if (ChooseBtn != View.AttriRewardBtn.gameObject)
            {
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(false);
                ChooseBtn = View.AttriRewardBtn.gameObject;
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(true);
            }
            RemoveAllChild(View.BottomPanel);
            GameObject module = (CreateUi("GUI/Activity/AdvanceDayPanel", View.BottomPanel));
            module.GetComponent<AdvanceDayView>().Init();
        }
        /// <summary>
        /// 全服充值返利
        /// </summary>
        void AllServerRebateBtn()
        {
            // All-server rebate tab, whose button CheckAllServerRebateOpen shows or hides.
            if (ChooseBtn != View.AllServerRebateBtn.gameObject)
            {
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(false);
                ChooseBtn = View.AllServerRebateBtn.gameObject;
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(true);
            }
            RemoveAllChild(View.BottomPanel);

            GameObject module = (CreateUi("GUI/Activity/RebateActivity/AllServerRebatePanel", View.BottomPanel));
            module.GetComponent<AllServerRebateView>().Init();
        }

        void SingleRebateBtn()
        {
            // Blue-diamond rebate tab, whose button CheckRebateOpen controls.
            if (ChooseBtn != View.SingleRebateBtn.gameObject)
            {
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(false);
                ChooseBtn = View.SingleRebateBtn.gameObject;
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(true);
            }
            RemoveAllChild(View.BottomPanel);

            GameObject module = (CreateUi("GUI/Activity/RebateActivity/SingleRebatePanel", View.BottomPanel));
            module.GetComponent<SingleRebateView>().Init();
        }

        void SingleRechargeBtn()
        {
            // Single-recharge tab, matched with CheckSingleRecharge.
            if (ChooseBtn != View.SingleRechargeBtn.gameObject)
            {
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(false);
                ChooseBtn = View.SingleRechargeBtn.gameObject;
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(true);
            }
            RemoveAllChild(View.BottomPanel);

            GameObject module = (CreateUi("GUI/Activity/RebateActivity/SingleRechargePanel", View.BottomPanel));
            module.GetComponent<SingleRechargeView>().Init();
        }

        void VipBtn()
        {
            // VIP tab; its panel is VipGiftBagPanel with VipRebateView, and none of the checks
            // here governs its button.
            if (ChooseBtn != View.VipBtn.gameObject)
            {
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(false);
                ChooseBtn = View.VipBtn.gameObject;
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(true);
            }
            RemoveAllChild(View.BottomPanel);

            GameObject module = (CreateUi("GUI/Activity/RebateActivity/VipGiftBagPanel", View.BottomPanel));
            module.GetComponent<VipRebateView>().Init();
        }
        void BigDiscountBtn()
        {
            // Regular recharge rebate tab, whose button CheckBigDiscountBtnOpen controls.
            if (ChooseBtn != View.BigDiscountBtn.gameObject)
            {
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(false);
                ChooseBtn = View.BigDiscountBtn.gameObject;
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(true);
            }
            RemoveAllChild(View.BottomPanel);

            GameObject module = (CreateUi("GUI/Activity/RebateActivity/BigDiscountPanel", View.BottomPanel));
            module.GetComponent<BigDiscountView>().Init();
        }
        void ConsumeRebateBtn()
        {
            // Cumulative consumption tab, matched with CheckConsumRebateOpen.
            if (ChooseBtn != View.ConsumeRebateBtn.gameObject)
            {
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(false);
                ChooseBtn = View.ConsumeRebateBtn.gameObject;
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(true);
            }
            RemoveAllChild(View.BottomPanel);
            GameObject module = (CreateUi("GUI/Activity/RebateActivity/ConsumeRebatePanel", View.BottomPanel));
            module.GetComponent<ConsumeRebateView>().Init();
        }
        void RedBagBtn()
        {
            // Red-bag tab; this prefab sits directly under GUI/Activity rather than in the
            // RebateActivity folder.
            if (ChooseBtn != View.RedBagBtn.gameObject)
            {
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(false);
                ChooseBtn = View.RedBagBtn.gameObject;
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(true);
            }
            RemoveAllChild(View.BottomPanel);
            GameObject module = CreateUi("GUI/Activity/RedBagPanel", View.BottomPanel);
            module.GetComponent<RedBagPanel>().Init();
        }
        void ArtifactReturnBtn()
        {
            // Artifact return tab, whose button CheckHdArtifactOpen can hide.
            if (ChooseBtn != View.ArtifactReturnBtn.gameObject)
            {
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(false);
                ChooseBtn = View.ArtifactReturnBtn.gameObject;
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(true);
            }
            RemoveAllChild(View.BottomPanel);
            GameObject module = CreateUi("GUI/Activity/ArtifactReturnPanel", View.BottomPanel);
            module.GetComponent<ArtifactReturnView>().Init();
        }
        protected override void OnBind(ActivityView view)
        {
            // Wires each tab button to its handler. AddListener appends, so binding the same view
            // a second time would make one click run its handler twice.
            base.OnBind(view);

            //7日登陆
            view.SevenLogin.onClick.AddListener(SevenLoginBtn);
            // 月登录按钮
            view.MonthLogin.onClick.AddListener(MonthLoginBtn);
            // 激活码按钮
            view.ExchangeGift.onClick.AddListener(ExchangeGiftBtn);
            // 累计属性达标按钮
            view.AttriRewardBtn.onClick.AddListener(AttriRewardBtn);
            // 全服充值反利
            view.AllServerRebateBtn.onClick.AddListener(AllServerRebateBtn);
            // 蓝钻反利
            view.SingleRebateBtn.onClick.AddListener(SingleRebateBtn);
            // 单笔充值反利
            view.SingleRechargeBtn.onClick.AddListener(SingleRechargeBtn);
            // vip专属
            view.VipBtn.onClick.AddListener(VipBtn);
            // 常规充值返利
            view.BigDiscountBtn.onClick.AddListener(BigDiscountBtn);
            // 累计消费返利
            view.ConsumeRebateBtn.onClick.AddListener(ConsumeRebateBtn);
            // 命运宝箱
            view.TreasureBtn.onClick.AddListener(DestinyChestBtn);
            // 红包雨
            view.RedBagBtn.onClick.AddListener(RedBagBtn);
            // 远古神器回馈
            view.ArtifactReturnBtn.onClick.AddListener(ArtifactReturnBtn);
        }

        /// <summary>
        /// jd is ignored; the parameter only matches the validator shape that RegisterValidate
        /// takes. Only a status of exactly 1 counts as on.
        /// </summary>
        public bool ValidateShowSevenLogin(JsonData jd)
        {
            if (login_week_status == 1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same rule as ValidateShowSevenLogin, applied to login_month_status.
        /// </summary>
        public bool ValidateShowMonthLogin(JsonData jd)
        {
            if (login_month_status == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The HUD activity button is flagged if either login is on or if any of day_recharge,
        /// day_consume, recharge or artifactReward is set; Vip is not part of this OR.
        /// </summary>
        public bool ValidateShowHudActivity(JsonData jd)
        {
            return ValidateShowMonthLogin(null) || ValidateShowSevenLogin(null) || day_recharge || day_consume || recharge || artifactReward;
        }

        /// <summary>
        /// Each flag setter returns early when the value is unchanged, so repeated assignments send
        /// no notices. On a change, it notifies its own button first and then recomputes the HUD
        /// button from all the flags.
        /// </summary>
        public bool day_recharge
        {
            get { return _day_recharge; }
            set
            {
                if (_day_recharge == value)
                    return;
                _day_recharge = value;
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Activity_DayRecharge.ToString(), _day_recharge);
                // Runs after the store, so the HUD recompute already reads the new value.
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_ActivityBtn.ToString(), this.ValidateShowHudActivity(null));
            }
        }

        /// <summary>
        /// Same change-only notice pattern, for the Activity_Recharge key.
        /// </summary>
        public bool recharge
        {
            get { return _recharge; }
            set
            {
                if (_recharge == value)
                    return;
                _recharge = value;
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Activity_Recharge.ToString(), _recharge);
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_ActivityBtn.ToString(), this.ValidateShowHudActivity(null));
            }
        }


        /// <summary>
        /// Notifies Activity_Vip and recomputes the HUD button, although the HUD result does not
        /// depend on Vip.
        /// </summary>
        public bool Vip
        {
            get { return _Vip; }
            set
            {
                if (_Vip == value)
                    return;
                _Vip = value;
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Activity_Vip.ToString(), _Vip);
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_ActivityBtn.ToString(), this.ValidateShowHudActivity(null));
            }
        }


        /// <summary>
        /// Change-only notices for the Activity_DayConsume key.
        /// </summary>
        public bool day_consume
        {
            get { return _day_consume; }
            set
            {
                if (_day_consume == value)
                    return;
                _day_consume = value;
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Activity_DayConsume.ToString(), _day_consume);
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_ActivityBtn.ToString(), this.ValidateShowHudActivity(null));
            }
        }
        /// <summary>
        /// Change-only notices for the Activity_ArtifactReward key.
        /// </summary>
        public bool artifactReward
        {
            get { return _artifactReward; }
            set
            {
                if (_artifactReward == value)
                    return;
                _artifactReward = value;
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Activity_ArtifactReward.ToString(), _artifactReward);
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_ActivityBtn.ToString(), this.ValidateShowHudActivity(null));
            }
        }


        /// <summary>
        /// Registers the validators that ShowIconTipsController can query: the HUD aggregate, the
        /// two login checks, and lambdas for four of the flags, with none registered for Vip. The
        /// lambdas read the properties when invoked, so they report current values rather than the
        /// values at registration.
        /// </summary>
        public void Init()
        {
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_ActivityBtn.ToString(), ValidateShowHudActivity);

            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Activity_Top_MonthLoginBtn.ToString(), ValidateShowMonthLogin);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Activity_Top_SevenLoginBtn.ToString(), ValidateShowSevenLogin);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Activity_ArtifactReward.ToString(), (date) =>
             {
                 return artifactReward;
             });
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Activity_DayConsume.ToString(), (date) =>
             {
                 return day_consume;
             });
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Activity_DayRecharge.ToString(), (date) =>
             {
                 return day_recharge;
             });
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Activity_Recharge.ToString(), (date) =>
             {
                 return recharge;
             });

        }

        /// <summary>
        /// login_month_status and login_week_status are plain fields that send no notice when
        /// assigned, so their icons update only through this call or through a flag setter's HUD
        /// recompute.
        /// </summary>
        public void Refreshicon()
        {
            UnityEngine.Debug.Log("更新ICON");
            ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_ActivityBtn.ToString(), this.ValidateShowHudActivity(null));
            ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Activity_Top_MonthLoginBtn.ToString(), this.ValidateShowMonthLogin(null));
            ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Activity_Top_SevenLoginBtn.ToString(), this.ValidateShowSevenLogin(null));
        }

        /// <summary>
        /// 创建UI
        /// </summary>
        /// <param name="prefabPath">预设体地址</param>
        /// <param name="parent">父物体</param>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            //加载预设
            UnityEngine.Object resPrefab = Resources.Load(prefabPath);
            //克隆预设
            GameObject myprefab = UnityEngine.Object.Instantiate(resPrefab) as GameObject;

            // Resources.Load takes a path relative to a Resources folder without extension. The
            // clone starts at the scene root, and SetParent keeps world position by default, which
            // is why local scale, position and rotation are reset afterwards.
            if (parent != null)
            {
                myprefab.transform.SetParent(parent.transform);
            }
            //设置缩放
            myprefab.transform.localScale = Vector3.one;
            //设置位置
            myprefab.transform.localPosition = Vector3.zero;
            //设置旋转
            myprefab.transform.localEulerAngles = Vector3.zero;

            // A zero sizeDelta makes the RectTransform exactly the size its anchors span, so a
            // stretch-anchored prefab fills the parent; the prefab needs a RectTransform, or
            // GetComponent returns null here.
            myprefab.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return myprefab;
        }

        /// <summary>
        /// 删除父元素下面所有子元素
        /// </summary>
        /// <param name="parentGameObject">父元素对象</param>
        public void RemoveAllChild(GameObject parentGameObject)
        {
            // Destroy only takes effect at the end of the frame, so a destroyed child would still
            // be counted; detaching it first lowers childCount at once and lets the loop finish.
            // An empty parent skips the loop.
            while (parentGameObject.transform.childCount > 0)
            {
                Transform item = parentGameObject.transform.GetChild(0);
                item.SetParent(null);
                UnityEngine.Object.Destroy(item.gameObject);
            }
        }

        /// <summary>
        /// Created once at type initialisation; every caller of Instance shares this object,
        /// including its ChooseBtn and flag state.
        /// </summary>
        private static readonly ActivityController mInstance = new ActivityController();

        public static ActivityController Instance
        {
            get
            {
                return mInstance;
            }
        }
    }
}

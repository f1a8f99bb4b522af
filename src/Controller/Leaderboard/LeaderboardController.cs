/*
 * Drives the arena screen, whose tab bar switches between the challenge, total ranking, exchange
 * and reward pages. Each tab change asks the shared leaderboard model for fresh data where needed
 * and then tells the view which page to show. Separately, it decides whether the HUD leaderboard
 * button shows a notice dot. Init subscribes to model changes and registers that check with
 * ShowIconTipsController. When only a cooldown blocks a challenge, an alarm is scheduled to run
 * the check again once the cooldown ends.
 */
using LitJson;
using UnityEngine;
using Galletor.Hunter.Controller.Battle;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Leaderboard;
using Galletor.Hunter.Model.MainLine;
using Galletor.Hunter.Model.Objects;
using Galletor.Hunter.Model.Role;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Leaderboard;

namespace Galletor.Hunter.Controller.Leaderboard
{
    /// <summary>
    /// 竞技场Controller 
    /// </summary>
	public class LeaderboardController: BasicSceneController<LeaderboardView>
	{

        #region constructor & variable & init

        /// <summary>
        /// Static and shared by every use in this controller, so cached challenge data and its
        /// dirty flag persist across Show calls.
        /// </summary>
        private static readonly LeaderboardModel _model = Singleton<LeaderboardModel>.Instance;

        /// <summary>
        /// Currently selected tab; it is cast to and from SBar.SelectedIndex, so the enum order
        /// must match the tab order.
        /// </summary>
        private LeaderboardType _type;

        /// <summary>
        /// 索引列表页数
        /// </summary>
        private int _totalListPage;

        /// <summary>
        /// 是否有竞技场引导
        /// </summary>
        public bool arena_guide;

        /// <summary>
        /// Created once when the class loads and returned by Instance.
        /// </summary>
        private static readonly LeaderboardController mInstance = new LeaderboardController();

        /// <summary>
        /// At most one notice alarm is kept; registerAlarm cancels this one before replacing it.
        /// </summary>
        private Alarm _lastAlarm;

        #endregion

        #region Show & Close
        /// <summary>
        /// Opens the screen on a given tab; _type must be set before Show because Show copies it
        /// into the tab bar.
        /// </summary>
        public void Show(LeaderboardType type)
        {
            _type = type;
            Show();
        }

        /// <summary>
        /// 显示竞技场
        /// </summary>
        public override void Show()
        {
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom, HUDViewTopsButtonState.Back);            
            View.SBar.Init();
            // Removing before adding keeps repeated Show calls from stacking handlers, which would
            // otherwise fire one request per stacked copy.
            View.SBar.SelectedChanged -= SBar_SelectedChanged;
            View.SBar.SelectedChanged += SBar_SelectedChanged;
            View.SBar.SelectedIndex = (int)_type;            
            // Called directly so the chosen tab loads its content on every Show, including when
            // the index did not change.
            SBar_SelectedChanged();

            if (arena_guide)
            {
                DialogSystem.Instance.ShowTipsDialog(Singleton<LanguageSystem>.Instance.getText("LeaderboardController", "pk"), 220, () =>
                {
                    WWWForm wf = new WWWForm();
                    wf.AddField("type", "arena_guide");
                    // arena_guide is cleared only inside the response callback, so if the request
                    // never answers, the tip appears again on the next Show.
                    HTTP.JsonAct("?act=User.updateGuide", wf, ret =>
                    {
                        arena_guide = false;
                    });
                });
            }
        }

        #endregion

        #region Selected

        private void SBar_SelectedChanged()
        {
            _type = (LeaderboardType)View.SBar.SelectedIndex;
            switch (_type)
            {
                case LeaderboardType.Challenge:
                    // Cached challenge data is reused unless it has never been fetched or the
                    // model marked it dirty; either way the view switches only after data is
                    // ready.
                    if (_model.ChallengeVO == null || _model.IsChallengeDirty)
                    {
                        _model.RequestChallengeList(ShowViewType);
                    }
                    else
                    {
                        ShowViewType();
                    }
                    break;
                case LeaderboardType.TotalList:
                    // The ranking is always refetched from page 0, and the page counter is reset
                    // inside the callback, so it matches the list actually shown.
                    _model.RequestTotalList(list =>
                    {
                        ShowViewType();
                        _totalListPage = 0;
                        View.UpdateTotalView(list, _totalListPage);
                    }, 0);
                    break;
                case LeaderboardType.Exchage:
                    // Only opens the arena shop; the leaderboard view is not switched to this tab
                    // here.
                    ShopController.Instance.InitShop(ShopController.ShopType.Arena, ShopController.SubNormalShopType.Normal);
                    break;
                case LeaderboardType.Reward:
                    ShowViewType();
                    View.UpdataRewardView();
                    break;
            }
        }

        private void ShowViewType()
        {
            View.Show(_type);
        }

        #endregion

        #region BIND
        protected override void OnBind(LeaderboardView view)
        {
            base.OnBind(view);

            view.Btn_Refresh.onClick.AddListener(() =>
            {
                _model.RequestChallengeList(ShowViewType);
            });

            view.Btn_Outbreak.onClick.AddListener(() =>
            {
                // Cost is outBreakCash plus 20 per outBreak, e.g. outBreakCash 10 and outBreak 2
                // give 10 + 40 = 50, and this amount is checked against diamonds.
                var freeTime = _model.ChallengeVO.outBreakCash;
                freeTime += _model.ChallengeVO.outBreak * 20;
                DialogSystem.Instance.ShowAffirmDialog(string.Format(Singleton<LanguageSystem>.Instance.getText("LeaderboardController","bfh"), freeTime.ToString()), Singleton<LanguageSystem>.Instance.getText("LeaderboardController", "qlbf"), () =>
                {
                    // With too few diamonds, a second dialog with no confirm action is shown and
                    // no request is made.
                    if (Singleton<UserModel>.Instance.Diamond < freeTime)
                        DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getText("LeaderboardController", "zsbz"),Singleton<LanguageSystem>.Instance.getText("LeaderboardController", "qrcz"), null);                    
                    else
                    {
                        Singleton<LeaderboardModel>.Instance.RequestOutbreak(flag =>
                            {
                                 View.UpdateOutbreak();
                                    // A flag of 0 shows the failure text; any other value shows
                                    // the success text. The view is refreshed in both cases.
                                    Singleton<TopMsgController>.Instance.showMsg(flag == 0 ? Singleton<LanguageSystem>.Instance.getText("LeaderboardController", "bfsb") : Singleton<LanguageSystem>.Instance.getText("LeaderboardController", "bfcg"));                                
                            });                        
                    }
                });
            });

            view.Btn_Next.onClick.AddListener(() =>
            {
                // The page counter advances only when the next page's data arrives, so counter and
                // displayed list stay in step.
                _model.RequestTotalList(list =>
                {
                    _totalListPage += 1;
                    View.UpdateTotalView(list, _totalListPage);
                }, _totalListPage + 1);
            });

            view.Btn_Prev.onClick.AddListener(() =>
            {
                // Mirrors Next: requests the page before the current one and decrements the
                // counter when it arrives.
                _model.RequestTotalList(list =>
                {
                    _totalListPage -= 1;
                    View.UpdateTotalView(list, _totalListPage);
                }, _totalListPage - 1);
            });   
            
            view.ExchangeBtn.onClick.AddListener(()=>
                {
                    ShopController.Instance.InitShop(ShopController.ShopType.Arena, ShopController.SubNormalShopType.Normal);
                });
            view.Btn_OutBreakImg.onClick.AddListener(view.ShowOutBreakTips);
        }

       
   

        #endregion

        #region TIP

	    public static LeaderboardController Instance
	    {
	        get { return mInstance; }
	    }

        /// <summary>
        /// Returns whether the leaderboard notice should show: the player must meet the module's
        /// unlock level, have battles left, and have no pending cooldown. With no cached challenge
        /// data it reads cdtime and remainBattleTimes from jd. A positive cdtime schedules a
        /// recheck in milliseconds, e.g. NowServer 1000 and cdtime 30 give 1030000.
        /// </summary>
        public bool ValidateShowTipNotic(JsonData jd)
        {
            if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(Galletor.Hunter.Config.ModuleEnum.Leaderboard).unlock_lv)
                return false;
            if (_model.ChallengeVO == null)
            {
                // Alarm and data-change callbacks pass null, so until challenge data is cached
                // those rechecks answer false.
                if (jd == null)
                    return false;
                var cdTime = (int)jd["cdtime"];
                var remainTime = (int)jd["remainBattleTimes"];
                if (remainTime <= 0)
                {
                    return false;
                }
                else
                {
                    if (cdTime <= 0)
                        return true;
                    else
                    {
                        registerAlarm((TimeManager.NowServer + cdTime) * 1000L);
                        return false;
                    }
                }
            }
            else
            {
                if (_model.ChallengeVO.remainBattleTimes <= 0)
                    return false;
                else if (_model.NeedClearCd)
                {
                    // One second past the cooldown end, in milliseconds, so the recheck runs after
                    // NeedClearCd is expected to have turned false.
                    var t = (_model.ChallengeVO.CdEndTime + 1) * 1000L;
                    registerAlarm(t);
                    return false;
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// Cancels any earlier alarm first, so only the latest cooldown triggers a recheck. The
        /// alarm reruns ValidateShowTipNotic, which may schedule the next alarm.
        /// </summary>
        private void registerAlarm(long time)
        { 
            if (_lastAlarm != null)
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            _lastAlarm = new Alarm(time, () =>
            {
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_LeaderBoardBtn.ToString(), ValidateShowTipNotic(null));
            });
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }

        public void Init()
        {
            // Each call adds another subscription; on every model change the challenge page is
            // redrawn and the notice recomputed.
            _model.ChallengeDataChanged += () =>
            {
                View.UpdateChallengeView(_model.ChallengeVO);
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_LeaderBoardBtn.ToString(), ValidateShowTipNotic(null));
            };
            // Lets ShowIconTipsController call ValidateShowTipNotic with its own JSON payload for
            // the HUD button.
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_LeaderBoardBtn.ToString(), ValidateShowTipNotic);
        }

        #endregion

    }
}

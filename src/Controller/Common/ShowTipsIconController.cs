/*
 * Fetches the game's initial state from the server and spreads it over many controllers and
 * models, and keeps a registry of red-dot tip icons tied to named validators. Init sends the
 * init-game request. Its callback stores the response data in InitData, writes fields, runs the
 * module Init calls and sets activity flags through SetActivityIcon. Each tip icon is bound to one
 * validator name. Registering a validator evaluates it and pushes the result through CallNotice to
 * every icon bound to that name, and registering an icon evaluates its validator at once if one
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.Mail;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Net.Proxy;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Adventure.Question;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Player;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Utility;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.MainInterface;
using Galletor.Hunter.View.Task;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Framework.Common.Guide;
using Galletor.Hunter.Model.Video;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Model.Mail;
using Galletor.Hunter.Model.Share;
using UnityConsoleLog;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Framework.GameSound;
using Galletor.Hunter.Framework.Utility;


namespace Galletor.Hunter.Controller.Common
{
    public class ShowIconTipsController
    {
        private static readonly ShowIconTipsController mInstance =  new ShowIconTipsController();

        public static ShowIconTipsController Instance
        {
            get
            {
                return mInstance;
            }
        }
        /// <summary>
        /// Data object of the last init-game response; it stays null until that response's callback
        /// runs, so validators evaluated earlier receive null.
        /// </summary>
        public JsonData InitData
        {
            get;
            private set;
        }
        /// <summary>
        /// Maps each tip icon to the one validator name it listens to; many icons may share the
        /// same name.
        /// </summary>
        private readonly Dictionary<ShowTipsIconItem, string> _tipIcons = new Dictionary<ShowTipsIconItem, string>();
        /// <summary>
        /// Holds one validator per name; registering a name again replaces the earlier delegate.
        /// </summary>
        private readonly Dictionary<string, Func<JsonData, bool>> _showValidates = new Dictionary<string, Func<JsonData, bool>>();
        public event Action<ButtonName[]> CanShowIcon;
        public event Action<ButtonName[]> CanHideIcon;
        public event Action HasNewIcon;

        /// <summary>
        /// Stores or replaces the validator, then evaluates it against InitData and notifies all
        /// icons bound to the name, so icons registered earlier update immediately. Before the init
        /// response arrives, the validator is called with null.
        /// </summary>
        public void RegisterValidate(string name, Func<JsonData, bool> validate)
        {
            if (_showValidates.ContainsKey(name))
                _showValidates[name] = validate;
            else
                _showValidates.Add(name, validate);
            CallNotice(name, validate(InitData));
        }

        /// <summary>
        /// Removes the entry only if it still holds this exact delegate, so a caller whose
        /// validator was already replaced under the same name cannot remove the newer one.
        /// </summary>
        public void UnRegisterValidate(string name, Func<JsonData, bool> validate)
        {
            Func<JsonData, bool> fn;
            if (_showValidates.TryGetValue(name, out fn) && fn == validate)
                _showValidates.Remove(name);
        }
        /// <summary>
        /// Binds or rebinds the icon to a name, and an icon keeps only its latest name. If a
        /// validator already exists, its result is shown at once, but the validator is called with
        /// null rather than InitData, so validators must accept a null argument. With no validator
        /// yet, the icon waits for RegisterValidate or CallNotice.
        /// </summary>
        public void RegisterNotice(ShowTipsIconItem tipIcon, string name)
        {
            if (_tipIcons.ContainsKey(tipIcon))
                _tipIcons[tipIcon] = name;
            else
                _tipIcons.Add(tipIcon, name);
            Func<JsonData, bool> fn = null;
            _showValidates.TryGetValue(name, out fn);
            if (fn != null)
                tipIcon.Notice(fn(null));
        }

        /// <summary>
        /// Unbinding is what stops later CallNotice results from reaching the icon.
        /// </summary>
        public void UnRegisterNotice(ShowTipsIconItem tipIcon)
        {
            if (_tipIcons.ContainsKey(tipIcon))
                _tipIcons.Remove(tipIcon);
        }

        /// <summary>
        /// Pushes the given state to every icon whose bound name equals name, and does nothing when
        /// no icon matches. It can also be called directly to force a state without any validator.
        /// </summary>
        public void CallNotice(string name, bool show)
        {
            var keys = _tipIcons.Where(item => item.Value == name);
            foreach (var item in keys)
            {
                item.Key.Notice(show);
            }
        }

        /// <summary>
        /// Each call sends a fresh request, and when it returns, all of the values below are
        /// applied again.
        /// </summary>
        public void Init()
        {
            initGame();
        }

        /// <summary>
        /// Raises HasNewIcon directly, so at least one handler must be subscribed, because invoking
        /// an event with no handlers throws a NullReferenceException.
        /// </summary>
        public void HasNewIconShow()
        {
            HasNewIcon();
        }
        private void initGame()
        {
            // All handling happens in the callback once the response arrives. Keys read without a
            // null check (login_month_status, login_week_status, remainQuickFightNum, questions,
            // first_recharge_gift) are required in the response. Every other key is optional and
            // leaves its target untouched when absent.
            HTTP.JsonAct(UrlConfig.USER_INITGAME, null, delegate (GameResponse ret)
            {
                // Stored first so that later code and validators can read the full response.
                InitData = ret.data;
                // login_week_status must be set before SetActivityIcon runs below, because that
                // method reads it to decide the gift icon.
                ActivityController.Instance.login_month_status = (int)ret.data["login_month_status"];
                ActivityController.Instance.login_week_status = (int)ret.data["login_week_status"];
                //剩余跳过战斗的数量
                CombatUIController.Instance.QuickFightNum = (int)ret.data["remainQuickFightNum"];
                //题目相关
                Singleton<QuestionsModel>.Instance.QuestionsVO = ret.data["questions"].GetType<QuestionsVO>();
                // Init runs after QuestionsVO is assigned, so it sees this response's questions.
                Singleton<QuestionsModel>.Instance.Init();
                Singleton<WorldBossModel>.Instance.RegionAlarm();
                //每日任务
                TaskController.Instance.Init();

                //初始化各个功能模块的界面数据，不需要再各自次级向后台请求
                AdventureController.Instance.Init();
                LeaderboardController.Instance.Init();//排行榜
                AttributeController.Instance.Init();
                PackageController.Instance.Init();
                CombatUIController.Instance.Init();
                MailController.Instance.Init();
                MartialController.Instance.Init();
                ActivityController.Instance.Init();
                SocietyController.Instance.InitSociety();
                
                if (ret.data["mainNotice"] != null)
                {
                    SetActivityIcon(ret.data["mainNotice"]);
                }
                // A positive NewHand value is passed to NewHandsController.Init after a 0.3 second
                // delay. Otherwise the offline fight dialog is shown, so the two never both start
                // here.
                if (Singleton<UserModel>.Instance.NewHand > 0)//新手引导
                {
                    M6Main.Instance.DelayExecute(0.3f, delegate
                    {
                        NewHandsController.Instance.Init(Singleton<UserModel>.Instance.NewHand);
                    });

                }
                else
                {
                    DialogSystem.Instance.ShowOffLineFight();//挂机
                }

                if (ret.data["guide"] != null)
                {
                    // A guide value of 0 in the response is stored as true and any other number as
                    // false. SetHudBtn runs only after all six flags are set.
                    PackageController.Instance.equip_levelup_guide = (int)ret.data["guide"]["equip_levelup"] == 0;
                    PackageController.Instance.inlay_guide = (int)ret.data["guide"]["inlay_guide"] == 0;
                    AttributeController.Instance.artifact_advance = (int)ret.data["guide"]["artifact_advance"] == 0;
                    LeaderboardController.Instance.arena_guide = (int)ret.data["guide"]["arena_guide"] == 0;
                    AdventureController.Instance.huanjing_guide = (int)ret.data["guide"]["huanjing_guide"] == 0;
                    SocietyController.Instance.sociaty_guide = (int)ret.data["guide"]["sociaty_guide"] == 0;
                    HUDController.Instance.View.SetHudBtn();
                }

                if (ret.data["abattoir"] != null)
                {
                    Singleton<AbattoirModel>.Instance.InitAbattoir((int)ret.data["abattoir"]["startTime"], (int)ret.data["abattoir"]["endTime"]);
                }

                if (ret.data["godHood"] != null)
                {
                    //神格信息
                    var model = new GodHeadVO();
                    // Only the god-hood info is taken from the response and equip is left null;
                    // its ini_id is also stored as fightGodHead.
                    model.godHood = ret.data["godHood"].GetType<GodHeadInfo>();
                    GodHeadController.Instance.fightGodHead = model.godHood.ini_id;
                    model.equip = null;
                    GodHeadController.Instance.GodHead = model;
                }
                
                // The league channel id is the user's society id as text, e.g. society 42 joins
                // channel "42".
                ChatManager.Instance.JoinLeagueChannel(Singleton<UserModel>.Instance.SocietyId.ToString());
                ChatManager.Instance.JoinWorldChannel();

                // Stored before CheckToFirstRechargeBtn, so the check sees this response's gift
                // status.
                HUDController.Instance.FirstGiftStatue = (int)ret.data["first_recharge_gift"];

                HUDController.Instance.CheckToFirstRechargeBtn(true);

                if (ret.data["openActivi"] != null)
                {
                    // A value of 1 shows the rank activity button and any other value hides it; a
                    // missing key leaves the button as it was.
                    if ((int)ret.data["openActivi"] == 1)
                        CombatUIController.Instance.ShowRankActiviBtn(true);
                    else
                        CombatUIController.Instance.ShowRankActiviBtn(false);
                }
                // A missing buyGoldNum counts as tier 0, and both claimed flags are always passed
                // as true here.
                int goldTier = ret.data["buyGoldNum"] != null ? ret.data["buyGoldNum"].GetType<int>() : 0;
                bool vitalityClaimed = true;
                bool soulStoneClaimed = true;
                ShopController.Instance.InitConfigData(goldTier, soulStoneClaimed, vitalityClaimed);

                if(ret.data["cd_key_module"] != null)
                {
                    ActivityController.Instance.cd_key_module = (int)ret.data["cd_key_module"];
                }

                // Guild fight start and end times go to the manor model.
                if (ret.data["gulidFight"] != null)
                {
                    Singleton<SocietyManorModel>.Instance.ManorStartTime = (int)ret.data["gulidFight"]["startTime"];
                    Singleton<SocietyManorModel>.Instance.ManorEndTime = (int)ret.data["gulidFight"]["endTime"];
                }

                // Runs after any mainNotice handling above has set showGiftIcon for this response.
                HUDController.Instance.CheckToShowGift();

                if (ret.data["setUp"] != null)
                {
                    // Each switch in setUp is on only for the value 1.
                    SystemSettingModel.Instance.autoSmeltSwitch = (int)ret.data["setUp"]["is_auto_smelting"] == 1;
                    if ((int)ret.data["setUp"]["is_auto_smelting"] == 1)
                    {
                        // smelting_quality is a '_'-separated list of quality codes 0 to 3, e.g.
                        // "0_2" turns on white and blue. Switches are only ever set to true here,
                        // so a code missing from the list leaves its switch unchanged.
                        var qualities = ret.data["setUp"]["smelting_quality"].GetType<string>();
                        string[] qualityArr = qualities.Split('_');
                        if (qualityArr.Contains("0"))
                            SystemSettingModel.Instance.autoSmeltWhiteSwith = true;
                        if (qualityArr.Contains("1"))
                            SystemSettingModel.Instance.autoSmeltGreenSwith = true;
                        if (qualityArr.Contains("2"))
                            SystemSettingModel.Instance.autoSmeltBlueSwith = true;
                        if (qualityArr.Contains("3"))
                            SystemSettingModel.Instance.autoSmeltPurpleSwith = true;
                    }

                    SystemSettingModel.Instance.musicSwitch = (int)ret.data["setUp"]["music"] == 1;
                    SystemSettingModel.Instance.effectImgSwitch = (int)ret.data["setUp"]["special_effect"] == 1;
                    SystemSettingModel.Instance.effectSwitch = (int)ret.data["setUp"]["sound_effect"] == 1;
                }
                //防刷屏频率
                if (ret.data["chatInterval"] != null)
                {
                    // The chat interval and the level and VIP chat limits are stored only when
                    // present.
                    MainInterfaceController.Instance.chatInterval = (int)ret.data["chatInterval"];
                }
                //玩家等级聊天限制
                if (ret.data["chatLimitLv"] != null)
                {
                    MainInterfaceController.Instance.chatLimitLv = (int)ret.data["chatLimitLv"];
                }
                //VIP等级聊天限制
                if (ret.data["chatLimitVIP"] != null)
                {
                    MainInterfaceController.Instance.chatLimitVIP = (int)ret.data["chatLimitVIP"];
                }

                //强化等级最高级限制
                if(ret.data["maxLev"] != null)
                {
                    ForgeController.Instance.nMaxLev = (int)ret.data["maxLev"];
                }

                if (ret.data["regct"] != null)
                {
                    // Registration and overdue times go to static fields of TimeManager, not to an
                    // instance.
                    TimeManager.regTime = (int)ret.data["regct"];
                }

                if (ret.data["overdue"] != null)
                {
                    TimeManager.overTime = (int)ret.data["overdue"];
                }
            }, true, false);
        }

        /// <summary>
        /// Copies each present flag to its controller, leaves absent ones at their earlier values,
        /// and then decides the gift icon.
        /// </summary>
        public void SetActivityIcon(JsonData mainNotice)
        {
            if (mainNotice["day_recharge"] != null)
            {
                ActivityController.Instance.day_recharge = (bool)mainNotice["day_recharge"];
            }
            if (mainNotice["recharge"] != null)
            {
                ActivityController.Instance.recharge = (bool)mainNotice["recharge"];
            }
            if (mainNotice["day_consume"] != null)
            {
                ActivityController.Instance.day_consume = (bool)mainNotice["day_consume"];
            }
            if (mainNotice["artifactReward"] != null)
            {
                ActivityController.Instance.artifactReward = (bool)mainNotice["artifactReward"];
            }
            //推图有奖
            if (mainNotice["tower"] != null)
            {
                AdventureController.Instance.tower = (bool)mainNotice["tower"];
            }
            //无限BOSS
            if (mainNotice["unlimitedBoss"] != null)
            {
                AdventureController.Instance.unlimitedBoss = (bool)mainNotice["unlimitedBoss"];
            }
            //倒计时副本
            if (mainNotice["senceCopy"] != null)
            {
                AdventureController.Instance.senceCopy = (bool)mainNotice["senceCopy"];
            }
            //VIP幻境
            if (mainNotice["vipScene"] != null)
            {
                AdventureController.Instance.vipScene = (bool)mainNotice["vipScene"];
            }
            // Task flags sit one level deeper under assignment, and daily and achievement are each
            // optional on their own.
            if (mainNotice["assignment"] != null)
            {
                if (mainNotice["assignment"]["daily"] != null)
                {
                    TaskController.Instance.Daily = (bool)mainNotice["assignment"]["daily"];
                }

                if (mainNotice["assignment"]["achievement"] != null)
                {
                    TaskController.Instance.Achievement = (bool)mainNotice["assignment"]["achievement"];
                }
            }

            // The gift icon hides only when no activity reward flag is set, the user cannot sign,
            // and login_week_status is not 1. For example, all flags false with week status 2
            // hides it, while week status 1 alone keeps it shown.
            if (!ActivityController.Instance.day_recharge &&
                !ActivityController.Instance.recharge &&
                !ActivityController.Instance.day_consume &&
                !ActivityController.Instance.artifactReward &&
                !Singleton<UserModel>.Instance.canSign &&
                ActivityController.Instance.login_week_status != 1)
            {
                HUDController.Instance.showGiftIcon = false;
            }
            else
            {
                HUDController.Instance.showGiftIcon = true;
            }

        }

        /// <summary>
        /// Names of buttons and red-dot markers; arrays of these are the payload of CanShowIcon and
        /// CanHideIcon.
        /// </summary>
        public enum ButtonName
        {
            ///<summary>
            ///战斗按钮(主界面)
            ///</summary>
            HUD_CombatBtn,
            ///<summary>
            ///公会按钮(主界面)
            ///</summary>
            HUD_FactionBtn,
            ///<summary>
            ///邮件按钮(主界面)
            ///</summary>
            HUD_EmailBtn,
            ///<summary>
            ///活动按钮(主界面)
            ///</summary>
            HUD_ActivityBtn,
            ///<summary>
            ///冒险按钮(主界面)
            ///</summary>
            HUD_AdventureBtn,
            ///<summary>
            ///副本按钮(主界面)
            ///</summary>
            HUD_Fuben,
            ///<summary>
            ///属性按钮(主界面)
            ///</summary>
            HUD_AttributeBtn,
            ///<summary>
            ///武学按钮(主界面)
            ///</summary>
            HUD_MartialBtn,
            ///<summary>
            ///武学界面内部武学按钮
            ///</summary>
            Martial_MartialBtn,
            ///<summary>
            ///武学界面内部武魂武灵按钮
            ///</summary>
            Martial_TotemBtn,
            ///<summary>
            ///武学界面内部调息按钮
            ///</summary>
            Martial_RegulatingBtn,
            ///<summary>
            ///背包按钮(主界面)
            ///</summary>
            HUD_PackageBtn,
            ///<summary>
            ///排行榜（竞技场）
            ///</summary>
            HUD_LeaderBoardBtn,
            ///<summary>
            ///任务按钮(主界面)
            ///</summary>
            HUD_TaskBtn,
            ///<summary>
            ///战斗界面内部最终boss入口
            ///</summary>
            ComBat_BossBtn,
            ///<summary>
            ///世界Boss按钮(冒险界面)
            ///</summary>
            Adventure_Top_WorldBossBtn,
            ///<summary>
            ///VIP场景按钮(冒险界面)
            ///</summary>
            Adventure_VipSence,
            ///<summary>
            ///世界BOSS红点提示(冒险界面的按钮上面)
            ///</summary>
            Adventure_WorldBossBtn,
            ///<summary>
            ///七日连登按钮(冒险界面)
            ///</summary>
            Activity_Top_SevenLoginBtn,
            ///<summary>
            ///月连登按钮(冒险界面)
            ///</summary>
            Activity_Top_MonthLoginBtn,
            ///<summary>
            ///日常任务红点提示(任务界面按钮上)
            ///</summary>
            Task_Daily,
            ///<summary>
            ///成就任务红点提示(任务界面按钮上)
            ///</summary>
            Task_Achievement,
            ///<summary>
            ///Vip按钮(活动界面按钮上)
            ///</summary>
            Activity_Vip,
            ///<summary>
            ///坐骑红点提示
            ///</summary>
            Attri_Mount,
            ///<summary>
            ///神装红点提示
            ///</summary>
            Attri_Likewise,
            ///<summary>
            ///永恒界面红点提示
            ///</summary>
            Attri_Eternal,
            ///<summary>
            ///永恒界面内进化按钮红点提示
            ///</summary>
            Attri_Advance,
            ///<summary>
            ///神格界面红点提示
            ///</summary>
            Attri_GodHead,
            ///<summary>
            ///背包界面内熔炼按钮红点提示
            ///</summary>
            Pack_Smelt,
            ///<summary>
            ///背包界面内宝石按钮红点提示
            ///</summary>
            Pack_String,
            ///<summary>
            ///背包界面内宝石界面内镶嵌按钮红点提示
            ///</summary>
            Pack_String_String,
            ///<summary>
            ///背包界面内宝石界面进阶按钮红点提示
            ///</summary>
            Pack_String_Advence,
            /// <summary>
            /// 公会签到红点提示（公会界面子按钮上）
            /// </summary>
            Society_Sign,
            /// <summary>
            /// 七天登录签到红点提示（活动界面子按钮上）
            /// </summary>
            Activity_DayRecharge,
            /// <summary>
            /// 节日签到红点提示（活动界面子按钮上）
            /// </summary>
            Activity_Recharge,
            /// <summary>
            /// 三天循环签到红点提示（活动界面子按钮上）
            /// </summary>
            Activity_DayConsume,
            /// <summary>
            /// 图鉴奖励红点提示（活动界面子按钮上）
            /// </summary>
            Activity_ArtifactReward,
            /// <summary>
            /// 推图有奖红点提示（冒险按钮上）
            /// </summary>
            Adventure_Tower,
            /// <summary>
            /// 无限BOSS红点提示（冒险按钮上）
            /// </summary>
            Adventure_UnlimitedBoss,
            /// <summary>
            /// 倒计时副本红点提示（冒险按钮上）
            /// </summary>
            Adventure_SenceCopy,
            /// <summary>
            /// 战斗界面的聊天红点提示信息
            /// </summary>
            CombatUI_Chat,
        }

    }
}

/*
 * Shows the single rebate activity (recharge type 1): it loads the type 1 configs, requests
 * Recharge.main from the server, and builds one SingleRebateDetail row per config that the server
 * also lists. A chain of alarms keeps a countdown of the remaining activity time in RuleText, with
 * each alarm firing RefreshTime, which registers the next. Init is handed to every row as its
 * refresh callback, so a claim reloads the whole view.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

// ReSharper disable once CheckNamespace
namespace Galletor.Hunter.View.Activity
{
    public class SingleRebateView : MonoBehaviour
    {
        public Text TitleText;

        public Text RuleText;

        public GameObject Grid;

        private List<RechargeActivityVO> _singleServerRecharge;

        private int _remainTime;

        private List<JsonData> _rechargeList;

        private Alarm _lastAlarm;

        public void Init()
        {
            _singleServerRecharge = StaticHttpData.Instance.GetRechargeByType(1);
            TitleText.text = LanguageSystem.Instance.getText("activity", "single rebate title");

            HTTP.JsonAct("?act=Recharge.main", null, ret =>
            {
                // Takes remainTime, in seconds, from the rechargeType entry whose type is 1.
                _remainTime = (int)ret.data["rechargeType"].asList().Find(re =>
                {
                    if ((int)re["type"] == 1) return true;
                    return false;
                })["remainTime"];

                 _rechargeList = ret.data["rechargeList"].asList();

                //活动时间
                RefreshTime();

                //充值列表
                CreateRecharge();

            }, true, false);
        }

        /// <summary>
        /// The first call aligns to a whole minute: with _remainTime 3725 the span is 1h 2m 5s, so
        /// it shows 0 days 1 hour 2 minutes, drops to 3720 and fires again in 5 s; when the seconds
        /// part is zero it waits 60. Later calls subtract 60 first, then show. At 0 or below it
        /// shows zeros and schedules nothing, which ends the chain.
        /// </summary>
        void RefreshTime()
        {
            TimeSpan timeSpan = new TimeSpan(0);
            if (_remainTime > 0)
            {
                if (_lastAlarm == null)
                {

                    timeSpan  = new TimeSpan(0, 0, _remainTime);
                    var dt = (timeSpan.Seconds == 0) ? 60 : timeSpan.Seconds;
                    _remainTime -= dt;

                    registerAlarm(TimeManager.NowServerMs + dt * 1000);
                }
                else
                {
                    _remainTime -= 60;
                    timeSpan = new TimeSpan(0, 0, _remainTime);
                    registerAlarm(TimeManager.NowServerMs + 60000);
                }
            }

            RuleText.text =
                LanguageSystem.Instance.getReplaceTxt("activity", "activity time", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
            RuleText.text += "\n" + LanguageSystem.Instance.getText("activity", "rebate rule");
        }

        void CreateRecharge()
        {
            // Clears old rows so a reload from a row's callback does not stack duplicates.
            DisplayUtils.DestoryAllChildren(Grid.transform);
            for (int i = 0; i < _singleServerRecharge.Count; i++)
            {
                var instance = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/SingleRebateDetail", Grid.transform);
                var recharge = _rechargeList.Find((item) =>
                {
                    if ((int)item["sid"] == _singleServerRecharge[i].sid) return true;
                    return false;
                });

                // Configs with no matching sid in the server list get no row.
                if (recharge != null)
                {
                    instance.GetComponent<SingleRebateDetail>().Init(_singleServerRecharge[i].sid, (int)recharge["status"], (int)recharge["receive_num"], Init);
                }
                else
                {
                    //出错，则删除面板
                    Destroy(instance);
                }
            }
        }

        /// <summary>
        /// Keeps at most one alarm pending by unregistering the previous one first.
        /// </summary>
        void registerAlarm(long time)
        {
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }

            _lastAlarm = new Alarm(time, RefreshTime);
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }

        /// <summary>
        /// Stops the countdown while the view is hidden.
        /// </summary>
        protected void OnDisable()
        {
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
        }
    }
}

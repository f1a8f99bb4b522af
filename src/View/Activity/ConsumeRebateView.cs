/*
 * Shows the consume-rebate activity panel. Init reads the type-3 recharge entries from static
 * data, then asks the server for each activity's remaining time and the player's per-entry state.
 * The type-3 remaining time drives a minute-by-minute countdown in RuleText through TimeManager
 * alarms. CreateRecharge builds one RebateDetail row for each entry the server also lists. Each
 * row's callback reruns Init, and disabling the view unregisters the pending alarm.
 */
using Logic;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;

using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Activity
{
    public class ConsumeRebateView : MonoBehaviour
    {
        public Text TitleText;
        public Text RuleText;
        public GameObject Grid;

        List<RechargeActivityVO> _comsumeServerRecharge;
        int _remainTime=0;
        List<JsonData> _rechargeList;
        Alarm _lastAlarm = null;

        public void Init()
        {
            _comsumeServerRecharge = StaticHttpData.Instance.GetRechargeByType(3);
            TitleText.text = LanguageSystem.Instance.getText("activity", "consume rebate title");
            HTTP.JsonAct("?act=Recharge.main", null, (ret) =>
            {
                // Takes the first rechargeType entry whose type is 3 and uses its remainTime, in
                // seconds, as the countdown start.
                _remainTime = (int)ret.data["rechargeType"].asList().Find((re) =>
                {
                    if ((int)re["type"] == 3)
                    {
                        return true;
                    }
                    return false;
                })["remainTime"];
                _rechargeList = ret.data["rechargeList"].asList();
                // RefreshTime runs before the rows are built and, while time remains, arms the
                // first alarm.
                RefreshTime();
                CreateRecharge();
            }, true);
        }


        private void RefreshTime()
        {
            TimeSpan ts = new TimeSpan(0);
            if (_remainTime > 0)
            {
                if (_lastAlarm == null)
                {
                    ts = new TimeSpan(0, 0, _remainTime);
                    // The first tick lands on a minute boundary: 3605 s shows 1 hour 0 minutes,
                    // subtracts 5 and fires again in 5 s. Later ticks subtract 60 per minute. Once
                    // _remainTime reaches 0, ts stays zero and no further alarm is armed.
                    int adjTime = ts.Seconds == 0 ? 60 : ts.Seconds ;
                    _remainTime -= adjTime;
                    registerAlarm(TimeManager.NowServerMs + adjTime * 1000);
                }
                else
                {
                    _remainTime -= 60;
                    ts = new TimeSpan(0, 0, _remainTime);
                    registerAlarm(TimeManager.NowServerMs + 1000*60);
                }
                
            }
            RuleText.text = LanguageSystem.Instance.getReplaceTxt("activity", "activity time", ts.Days , ts.Hours, ts.Minutes);
            RuleText.text += "\n" + LanguageSystem.Instance.getText("activity", "consume rule");
        }

        void CreateRecharge()
        {
            DisplayUtils.DestoryAllChildren(Grid.transform);
            {
                for (int i = 0; i < _comsumeServerRecharge.Count; i++)
                {
                    GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/RebateDetail", Grid.transform);
                    // Matches the static entry to a server row by sid. An entry with no server row
                    // has its freshly created object destroyed, so only entries the server reports
                    // are shown.
                    JsonData json=_rechargeList.Find((item) => {
                        if ((int)item["sid"] == _comsumeServerRecharge[i].sid)
                        {
                            return true;
                        }
                        return false;
                    });
                    
                    if (json != null)
                    {
                        // status and receive_num come from the server row; the callback reruns
                        // Init to reload the whole panel after the row changes.
                        go.GetComponent<RebateDetailView>().Init(_comsumeServerRecharge[i].sid, (int)json["status"], (int)json["receive_num"], () => { Init(); });
                    }
                    else
                    {
                        Destroy(go);
                    }


                }
            }
        }


        private void registerAlarm(long time)
        {
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, RefreshTime);
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }

        protected void OnDisable()
        {
            // Keeps the alarm from firing RefreshTime while the panel is hidden.
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
        }
    }
}

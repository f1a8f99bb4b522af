/*
 * Shows the server-wide rebate activity, which is recharge type 2. It combines the static recharge
 * configuration for that type with the server's per-item status and remaining time. It builds one
 * RebateDetailView row for each configured item the server also reports and keeps the time text
 * current. RefreshTime and registerAlarm form a self-rescheduling alarm chain: it first trims the
 * remaining seconds to whole minutes, then ticks every 60 s, with _lastAlarm as the one pending
 * alarm that OnDisable unregisters. Rows and time appear only after the server answers the request
 * made in Init.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Activity
{
    public class AllServerRebateView : MonoBehaviour
    {
        public Text TitleText;
        public Text RuleText;

        //the parent object of the reward items ,contain rewards information     
        public GameObject Grid;

        /// <summary>
        /// Static configuration rows for type 2, loaded before the request so CreateRecharge can
        /// walk them once the response arrives.
        /// </summary>
        List<RechargeActivityVO> _allServerRecharge;
        private int _remainTime; //the leftover time of this activity   
        /// <summary>
        /// Server-side entries keyed by "sid", each carrying the "status" handed to its row.
        /// </summary>
        private List<JsonData> _rechargeList;
        Alarm _lastAlarm;
        //初始化列表窗口
        public void Init()
        {
            _allServerRecharge = Singleton<StaticHttpData>.Instance.GetRechargeByType(2);
            TitleText.text = LanguageSystem.Instance.getText("activity", "all rebate title");
            HTTP.JsonAct("?act=Recharge.main", null, (ret) =>
            {
                // Picks the entry of "rechargeType" whose "type" is 2 and reads its "remainTime"
                // in seconds.
                _remainTime = (int)ret.data["rechargeType"].asList().Find((re) => { if ((int)re["type"] == 2) return true; return false; })["remainTime"];
                _rechargeList = ret.data["rechargeList"].asList();
                RefreshTime();
                CreateRecharge();
            });
        }
        /// <summary>
        /// 刷新活动时间
        /// </summary>
        private void RefreshTime()
        {
            TimeSpan time = new TimeSpan(0);
            if (_remainTime > 0)
            {
                //first refresh
                if (_lastAlarm == null)
                {
                    // The first pass shows the full time and waits only the leftover seconds. For
                    // example, 200 s shows 0 d 0 h 3 m, waits 20 s and keeps 180, so later alarms
                    // fall on minute boundaries; a remainder of 0 seconds waits a full 60 instead.
                    time = new TimeSpan(0, 0, _remainTime);
                    //the lastAlarm
                    int lastAlarm = time.Seconds == 0 ? 60 : time.Seconds;
                    _remainTime -= lastAlarm;
                    registerAlarm(TimeManager.NowServerMs + lastAlarm * 1000);
                }
                else
                {
                    // Later passes subtract first, so the text shows the minutes that hold for the
                    // coming minute: 180 becomes 120 and shows 2 m.
                    _remainTime -= 60;
                    time = new TimeSpan(0, 0, _remainTime);
                    registerAlarm(TimeManager.NowServerMs + 60 * 1000);
                }

            }
            RuleText.text = LanguageSystem.Instance.getReplaceTxt("activity", "activity time", new object[] { time.Days, time.Hours, time.Minutes });
            RuleText.text += "\n" + LanguageSystem.Instance.getText("activity", "rebate rule");
        }
        //创建列表
        private void CreateRecharge()
        {
            DisplayUtils.DestoryAllChildren(Grid.transform);
            // Rows follow configuration order. A configured sid missing from the server list gets
            // its row created and then destroyed, so only items known to both sides stay visible.
            for (int i = 0; i < _allServerRecharge.Count; i++)
            {

                GameObject items = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/RebateDetail", Grid.transform);
                var obj = _rechargeList.Find((item) => {if ((int) item["sid"] == _allServerRecharge[i].sid)
                    return true;
                    return false; });
                if (obj != null)
                {
                    items.GetComponent<RebateDetailView>().Init(_allServerRecharge[i].sid, (int)obj["status"], 0, null);
                }
                else
                {
                    // Unity removes the object at the end of the frame, not immediately, so the
                    // loop keeps running over the remaining items.
                    UnityEngine.Object.Destroy(items);
                }
            }
        }



        /// <summary>
        /// 注册闹铃
        /// </summary>
        /// <param name="time"></param>
        private void registerAlarm(long time)
        {
            // Replacing rather than adding keeps one pending alarm, so each RefreshTime schedules
            // exactly the next tick.
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, RefreshTime);
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }


        protected void OnDisable()
        {
            if (_lastAlarm != null)
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
        }
    }
}

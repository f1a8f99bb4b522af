/*
 * Shows an artifact-reward activity panel. Init requests the activity data from the server, fills
 * the title, starts a countdown in RuleText and rebuilds the reward rows under Grid. The countdown
 * runs on a chain of TimeManager alarms: each alarm calls RefreshTime, which registers the next
 * one. _lastAlarm holds the single pending alarm so it can be replaced or dropped in OnDisable.
 * Each reward row is an AdvanceDayDetail that receives Init as its callback, so invoking it
 * reloads the whole panel.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Activity
{
    public class AdvanceDayView : MonoBehaviour
    {
        public Text TitleText;
        public Text RuleText;

        //the parent object of the reward items ,contain rewards information     
        public GameObject Grid;

        /// <summary>
        /// Seconds of the activity left, counted down by RefreshTime; once the first refresh has
        /// run it stays a multiple of 60.
        /// </summary>
        private int _remainTime; //the leftover time of this activity   
        Alarm _lastAlarm;

        public AdvanceDayView()
        {

        }

        public void Init()
        {
            HTTP.JsonAct("?act=ArtifactReward.main", null, (ret) =>
            {
                // The title key is built by appending the server's type, e.g. type 3 looks up
                // "artifact name3", followed by the localized reward name.
                string txt = LanguageSystem.Instance.getText("artifact", "artifact name" + ret.data["type"]) + LanguageSystem.Instance.getText("activity", "artifact reward name");
                TitleText.text = txt;
                _remainTime = (int)ret.data["remainTime"];
                RefreshTime();

                CreateList(ret.data["list"].asList());

            });
        }


        /// <summary>
        /// 创建活商信息
        /// </summary>
        /// <param name="rewardList"></param>
        private void CreateList(List<LitJson.JsonData> rewardList)
        {
            DisplayUtils.DestoryAllChildren(Grid.transform);

            for (int i = 0; i < rewardList.Count; i++)
            {
                var advanInfo= DisplayUtils.CreateUiToParent("GUI/Activity/AdvanDayDetail", Grid.transform);
                // Passing this view's Init hands the row a way to re-request the data and rebuild
                // the entire list.
                advanInfo.GetComponent<AdvanceDayDetail>().Init((int)rewardList[i]["sid"], (int)rewardList[i]["status"], Init);

            }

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
                    // Example: 3725 s is 1 h 2 m 5 s, shown as 0 d 1 h 2 m. It waits the 5
                    // leftover seconds and keeps 3720, so later alarms land on whole minutes; a
                    // value like 120 with 0 seconds waits a full 60.
                    time = new TimeSpan(0,0,_remainTime);
                    //the lastAlarm
                    int lastAlarm = time.Seconds == 0 ? 60 : time.Seconds;
                    _remainTime -= lastAlarm;
                    registerAlarm(TimeManager.NowServerMs + lastAlarm * 1000);
                }
                else
                {
                    // Subtracts before formatting: when this alarm fires 3720 s are left, but it
                    // shows 3660 (1 h 1 m), the floor that holds for the whole coming minute. The
                    // call that reaches 0 still schedules one more, which shows zero and stops.
                    _remainTime -= 60;
                    time = new TimeSpan(0, 0, _remainTime);
                    registerAlarm(TimeManager.NowServerMs + 60 * 1000);
                }

            }
            RuleText.text = LanguageSystem.Instance.getReplaceTxt("activity","activity time",new object[]{time.Days,time.Hours,time.Minutes });
            RuleText.text += "\n" + LanguageSystem.Instance.getText("activity", "artifact reward rule");
        }

        /// <summary>
        /// 注册闹铃
        /// </summary>
        /// <param name="time"></param>
        private void registerAlarm(long time)
        {
            // Unregistering the old alarm first keeps at most one pending alarm per view, so
            // refreshes never stack callbacks.
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, RefreshTime);
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }
        protected void OnDisable()
        {
            // Stops the countdown from firing while the panel is hidden.
            if (_lastAlarm != null)
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
        }


    }
}

/*
 * Shows the artifact return activity. Init fetches the per-artifact list, creates one
 * ArtifactReturnDetail row per entry, and shows the remaining time plus rules in RuleText. The
 * remaining time is the server's end time minus the current server time in seconds. A chain of
 * TimeManager alarms counts it down: each RefreshTime call schedules the next, and _lastAlarm
 * holds the one pending alarm. SetGrid runs before the first RefreshTime because it collects the
 * extra rule text that RefreshTime appends.
 */
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

namespace Galletor.Hunter.View.Activity
{
    public class ArtifactReturnView : MonoBehaviour
    {


        public Text TitleText;
        public Text RuleText;

        //the parent object of the reward items ,contain rewards information     
        public GameObject Grid;
        //图腾活动列表
        private List<JsonData> ArtifactList;
        private int _remainTime; //the leftover time of this activity   
        Alarm _lastAlarm;

        /// <summary>
        /// The last non-empty "desc" among the list entries; it stays null when none has one, and
        /// appending null to a string adds nothing.
        /// </summary>
        private string ruleTextString;

        public void Init()
        {
            TitleText.text = LanguageSystem.Instance.getText("activity", "artifact return title");
            HTTP.JsonAct("?act=User.showArtifactLv", null, (ret) =>
            {
                ArtifactList = ret.data["list"].asList();
                // endTime is an absolute server time in seconds, e.g. endTime 1000 with server
                // time 400 leaves 600 s, shown as 10 minutes.
                _remainTime = (int)ret.data["endTime"] - TimeManager.NowServer;
                SetGrid();
                RefreshTime();
                
            });
        }

        /// <summary>
        /// 设置rewardList的内容
        /// </summary>
        private void SetGrid()
        {
            foreach (var artifactItem in ArtifactList)
            {
                // Composite sid from type and level, e.g. type 2 and lv 5 give 2005; this is the
                // key ArtifactReturnDetail looks up.
                var artifactSid = (int)artifactItem["type"]*1000 + (int) artifactItem["lv"];
                // Entries with a missing or empty desc keep the previous value, so a later
                // non-empty desc replaces an earlier one.
                if (artifactItem["desc"] != null && !string.IsNullOrEmpty(artifactItem["desc"].GetType<string>()))
                {
                    ruleTextString = artifactItem["desc"].GetType<string>();
                }
                var go = DisplayUtils.CreateUiToParent("GUI/Activity/ArtifactReturnDetail", Grid.transform);
                go.GetComponent<ArtifactReturnDetail>().Init(artifactSid, (int) artifactItem["status"]);
                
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
                    // The first pass waits only the leftover seconds to align on minutes: 600 s
                    // has 0 seconds, so it waits a full 60 and keeps 540.
                    time = new TimeSpan(0, 0, _remainTime);
                    //the lastAlarm
                    int lastAlarm = time.Seconds == 0 ? 60 : time.Seconds;
                    _remainTime -= lastAlarm;
                    registerAlarm(TimeManager.NowServerMs + lastAlarm * 1000);
                }
                else
                {
                    // Later passes subtract 60 before formatting, so the shown minutes are those
                    // that hold for the coming minute.
                    _remainTime -= 60;
                    time = new TimeSpan(0, 0, _remainTime);
                    registerAlarm(TimeManager.NowServerMs + 60 * 1000);
                }

            }
            RuleText.text = LanguageSystem.Instance.getReplaceTxt("activity", "activity time", new object[] { time.Days, time.Hours, time.Minutes });
            RuleText.text += "\n" + LanguageSystem.Instance.getReplaceTxt("activity", "artifactReturnRule");
            // The collected desc is appended directly after the rule text, with no separator.
            RuleText.text += ruleTextString;
        }

        /// <summary>
        /// 注册闹铃
        /// </summary>
        /// <param name="time"></param>
        private void registerAlarm(long time)
        {
            // Unregistering first keeps only one alarm pending for this view.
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

/*
 * Shows the big-discount activity panel. Init keeps the type-2 discounts from static data and asks
 * the server for each one's server-wide and per-player purchase counts. It then builds one detail
 * row per discount under Grid and starts a once-per-second countdown in RuleText toward an end
 * time taken from those discounts. Each row gets a callback that reruns Init, which clears and
 * refills all three collections, so Awake must already have created them.
 */
using Logic;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Activity
{
    public class BigDiscountView : MonoBehaviour
    {
        public Text TitleText;
        public Text RuleText;
        public GameObject Grid;

        DateTime dtUnixStart;
        DateTime buytime;
        TimeSpan toNowTs;
        /// <summary>
        /// _gifts holds only type-2 discounts; the two dictionaries map each discount id to its
        /// server-wide and its personal purchase count.
        /// </summary>
        List<DiscountsVO> _gifts;
        Dictionary<int, int> _SeverTimes;
        Dictionary<int, int> _PersonalTimes;
        int _remainTime = 0;
        List<JsonData> _rechargeList;
        Alarm _lastAlarm = null;
        bool Islock;

        private void RefreshTime()
        {
            TimeSpan ts = new TimeSpan(0);
            if (_remainTime > 0)
            {
                if (_lastAlarm == null)
                {
                    ts = new TimeSpan(0, 0, _remainTime);
                    // The first tick aligns to a whole minute. With _remainTime 125, ts shows 2
                    // minutes and Seconds is 5, so 5 is subtracted to leave 120 and the next alarm
                    // fires in 5 s; an exact minute such as 120 waits a full 60. Later ticks
                    // subtract 60 and re-arm every minute.
                    int adjTime = ts.Seconds == 0 ? 60 : ts.Seconds;
                    _remainTime -= adjTime;
                    registerAlarm(TimeManager.NowServerMs + adjTime * 1000);
                }
                else
                {
                    _remainTime -= 60;
                    ts = new TimeSpan(0, 0, _remainTime);
                    registerAlarm(TimeManager.NowServerMs + 1000 * 60);
                }

            }
            RuleText.text = LanguageSystem.Instance.getReplaceTxt("activity", "activity time", ts.Days, ts.Hours, ts.Minutes);
            RuleText.text += "\n" + LanguageSystem.Instance.getText("activity", "rebate rule");
        }

        public void Awake()
        {
            Islock = false;
            _gifts = new List<DiscountsVO>();
            _SeverTimes = new Dictionary<int, int>();
            _PersonalTimes = new Dictionary<int, int>();
        }
        public void Init()
        {
            _gifts.Clear();
            _SeverTimes.Clear();
            _PersonalTimes.Clear();
            TitleText.text = LanguageSystem.Instance.getText("activity", "bigdiscount title");

            List<DiscountsVO> gift = StaticHttpData.Instance.GetAllDiscounts();
            foreach (DiscountsVO item in gift)
            {
                if (item.type == 2)
                {
                    _gifts.Add(item);
                    // This is overwritten for each match, so with several type-2 discounts the
                    // countdown targets the last one's end_time in list order.
                    dtUnixStart = DateTime.Parse(item.end_time);
                }
            }

            HTTP.JsonAct("?act=ServerPanicBuyCtrl.main", null, (ret) =>
            {
                for (int i = 0; i < _gifts.Count; i++)
                {

                    // Dictionary.Add throws on a repeated id, so gift ids must be unique. Init
                    // clears both maps first, so reruns are fine; each id is read as a string key
                    // from both serverBuy and personBuy.
                    _SeverTimes.Add(_gifts[i].id, (int)ret.data["serverBuy"][_gifts[i].id.ToString()]);
                    _PersonalTimes.Add(_gifts[i].id, (int)ret.data["personBuy"][_gifts[i].id.ToString()]);
                }
                CreateRecharge();
                SpecialCountDown();
            }, true);
        }

        //倒计时
        public void SpecialCountDown()
        {
            StartCoroutine(changeTime());
        }

        IEnumerator changeTime()
        {
            // playactiving is the seconds left until dtUnixStart by server time; 90061 s renders
            // as 1 day, 1 hour, 1 minute. It then counts down locally once per second, and the
            // loop stops once it drops below zero.
            int playactiving = DateTimeToStamp(dtUnixStart) - TimeManager.NowServer;
            int actyvityTime = DateTimeToStamp(buytime) - TimeManager.NowServer;
            int endTime = DateTimeToStamp(buytime);
            while (playactiving >= 0)
            {
                string dd = LanguageSystem.Instance.getReplaceTxt("activity", "activity time", playactiving / 60 / 60 / 24, playactiving / 60 / 60 % 24, playactiving / 60 % 60);
                RuleText.text = dd + "\n" + LanguageSystem.Instance.getReplaceTxt("activity", "bigdiscount  rule");
                yield return new WaitForSeconds(1f);
                playactiving--;
            }
        }

        int DateTimeToStamp(System.DateTime time)
        {
            // DateTime.Parse yields an unzoned end_time, so the epoch is moved into the local zone
            // before subtracting; end_time is thus read as local time.
            System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
            return (int)(time - startTime).TotalSeconds;
        }
        void CreateRecharge()
        {
            // Old rows are destroyed first so that a rerun of Init from a row callback doesn't
            // stack duplicates.
            DisplayUtils.DestoryAllChildren(Grid.transform);
            {
                for (int i = 0; i < _gifts.Count; i++)
                {
                    GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/BigDiscountDetail", Grid.transform);
                    // Runs only after the server counts arrive, since each row reads its id from
                    // both dictionaries.
                    go.GetComponent<BigDiscountDetail>().Init(_gifts[i], _SeverTimes[_gifts[i].id], _PersonalTimes[_gifts[i].id], () => { Init(); });
                }
            }
        }

        private void registerAlarm(long time)
        {
            // Unregistering the previous alarm keeps at most one RefreshTime callback pending.
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, RefreshTime);
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }
    }
}

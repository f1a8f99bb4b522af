/*
 * Shows the breakdown of the player's combat experience bonuses, with a live countdown for each
 * skill bonus. Init fetches the data once. SetText writes one line per bonus into NumText and the
 * matching remaining times into TimeText. Update adds the elapsed server time to _lastTime and
 * redraws.
 */
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.CombatUI;
using UnityEngine.UI;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.View.Setting;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using LitJson;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/CombatExpDialog")]
    public class CombatExpDialog : DialogBase
    {
        public Text TopNameText;
        public Text NumText;
        public Text TimeText;

        private JsonData _expData;
        /// <summary>
        /// Time elapsed since the data was fetched, subtracted from each "expire" value.
        /// </summary>
        private int _lastTime;
        private long Servertime;
        /// <summary>
        /// Set once any skill bonus still has time left. After that, Update keeps redrawing.
        /// </summary>
        private bool HasTime;

        #region init
        public void Init()
        {
            HTTP.JsonAct("?act=User.showExpAdd", null, (ret) =>
            {
                _expData = ret.data;
                _lastTime = 0;
                TopNameText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("dialog","combat exp top", ret.data["totalAddExp"]);
                SetText();
            }, true);
        }

        /// <summary>
        /// Four fixed lines come first: VIP, team, the month buff of type 0 and the month buff of
        /// type 2. Skill bonuses follow, sorted by ascending buffId.
        /// </summary>
        private void SetText()
        {
            Servertime = TimeManager.NowServer;
            NumText.text = _expData["vipAddExp"] + "\n";
            NumText.text += _expData["teamAddExp"] + "\n";
            var list = _expData["buffAddMonthList"].asList();
            var addbuff = list.Find((monthdata) =>
            {
                if ((int)monthdata["type"] == 0)
                {
                    return true;
                }
                return false;
            });
            NumText.text += addbuff["exp"] + "\n";
            addbuff = list.Find((monthdata) =>
            {
                if ((int)monthdata["type"] == 2)
                {
                    return true;
                }
                return false;
            });
            NumText.text += addbuff["exp"] + "\n";
            // Four blank lines, so the first timer lines up with the first skill bonus line.
            TimeText.text = "\n\n\n\n";
            var list2 = _expData["skillExpAddList"].asList();
            list2.Sort((buff1, buff2) =>
            {
                if ((int)buff1["buffId"] < (int)buff2["buffId"])
                {
                    return -1;
                }
                return 1;
            });
            for (int i = 0; i < list2.Count; i++)
            {
                NumText.text += list2[i]["exp"];
                // Uses expire - _lastTime when that is non-negative and the raw expire otherwise.
                // Example: expire 3700 with _lastTime 100 gives 3600, shown as 01:00:00.
                int time = list2[i]["expire"].GetType<int>() - _lastTime >= 0 ? list2[i]["expire"].GetType<int>() - _lastTime : list2[i]["expire"].GetType<int>();
                if (time > 0)
                {
                    HasTime = true;
                }
                System.TimeSpan tempTime = new System.TimeSpan(0, 0, time);
                // Days are folded into hours, so 90000 seconds shows as 25:00:00.
                TimeText.text += string.Format("{0}:{1}:{2}", (tempTime.Days * 24 + tempTime.Hours).ToString("D2"), tempTime.Minutes.ToString("D2"), tempTime.Seconds.ToString("D2"));
                if (i != list2.Count - 1)
                {
                    NumText.text += "\n";
                    TimeText.text += "\n";
                }
            }
        }

        private void Update()
        {
            if (HasTime)
            {
                // Once server time has advanced, the difference is added to _lastTime. SetText
                // then resets Servertime, so each interval is counted once.
                if (TimeManager.NowServer - Servertime > 0)
                {
                    _lastTime += (int)(TimeManager.NowServer - Servertime);
                    SetText();
                }
            }
        }

        #endregion

        protected override void Awake()
        {
            base.Awake();
            CachedTransform.Find("NameText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("dialog","combat exp name");
        }
    }
}

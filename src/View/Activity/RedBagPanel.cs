/*
 * Displays the red-bag activity: Init asks the server for per-day diamond amounts, the seconds
 * left and a claim status, then shows either the running layout with one row per day or the ended
 * layout with a claim button. The countdown text is driven by a chain of TimeManager alarms in
 * which each alarm calls RefreshTime, and RefreshTime registers the next alarm. _lastAlarm holds
 * the single pending alarm and is unregistered when the panel is disabled. The claim button is
 * enabled only when the server reports status 0 and the saved total is positive, and after a
 * successful claim it is greyed and loses its listener.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.View.Chat;
using System;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.TopMsg;

namespace Galletor.Hunter.View.Activity
{
    public class RedBagPanel : MonoBehaviour
    {
        public GameObject notEndGO;
        public GameObject EndGO;

        public GameObject TopGrid;
        public GameObject BottonGrid;

        public ImgStrView AllDiamondView;
        public Text TitleText;
        public Text RuleText;

        public ImgStrView AllDiamondView2;
        public Button GetDiamondBtn;

        /// <summary>
        /// The one pending alarm; while null, RefreshTime treats the call as the first tick and
        /// aligns to a minute boundary.
        /// </summary>
        Alarm _lastAlarm;
        /// <summary>
        /// Seconds left, counted down locally by RefreshTime instead of being fetched again.
        /// </summary>
        int _remainTime;

        void Awake()
        {
            TitleText.text = Singleton<LanguageSystem>.Instance.getText("activity", "red bag title");
            string path = ResourceManager.GetPath(false, true, "Activity/leijikeling");
            base.transform.Find("notEndGO/BottonAllGO/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

        }
        public void Init()
        {
            HTTP.JsonAct("?act=User.showRedbagActivity", null, (ret) =>
            {
                int[] diamonds = ret.data["diamonds"].GetType<int[]>();
                _remainTime = (int)ret.data["lastTime"];
                // Called before the branch so the rule text is filled in both layouts; with no
                // time left no alarm is registered.
                RefreshTime();

                if (_remainTime > 0)
                {
                    SetRedBagGO(diamonds);
                }
                else
                {
                    SetEndPanel(diamonds,(int)ret.data["status"]);
                }
            });
        }

        private void SetRedBagGO(int[] diamonds)
        {
            notEndGO.SetActive(true);
            EndGO.SetActive(false);
            int sum = 0;
            for (int i = 0; i < diamonds.Length; i++)
            {
                // Rows for days one to four go to the top grid and all later days to the bottom
                // grid.
                var go = DisplayUtils.CreateUiToParent("GUI/Activity/RedBagDetail", (i < 4) ? TopGrid.transform : BottonGrid.transform);
                go.transform.Find("Day").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "sevenData", (i + 1).ToString()) + Singleton<LanguageSystem>.Instance.getText("activity", "hasSave");
                go.transform.Find("DiamondNum").GetComponent<Text>().text = diamonds[i] + Singleton<LanguageSystem>.Instance.getText("common", "diamond");

                sum += diamonds[i];
            }
            AllDiamondView.SetValue(sum, false, ImgStrView.PivotType.Left);
        }

        private void RefreshTime()
        {
            // Stays zero when no time is left, so the text then shows zero days, hours and
            // minutes.
            TimeSpan ts = new TimeSpan(0);
            if (_remainTime > 0)
            {
                // The first tick waits for the leftover seconds so later ticks fall on whole
                // minutes: with 3725 s left the text shows 1 h 2 min, the alarm fires in 5 s, and
                // _remainTime becomes 3720. A remainder of 0 waits a full 60 s.
                if(_lastAlarm == null) {
                    ts = new TimeSpan(0, 0, _remainTime);
                    int remainSeconds = (ts.Seconds == 0) ? 60: ts.Seconds;

                    _remainTime -= remainSeconds;
                    registerAlarm(TimeManager.NowServerMs + remainSeconds * 1000L);
                   
                }
                else {
                    // Later ticks subtract a full minute each: 3720 becomes 3660, shown as 1 h 1
                    // min.
                    _remainTime -= 60;
                    ts = new TimeSpan(0, 0, _remainTime);

                    registerAlarm(TimeManager.NowServerMs + 60 * 1000);
                   
                }
           
                
            }
			// Only days, hours and minutes are substituted; seconds are never shown.
			RuleText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "activity time", ts.Days, ts.Hours, ts.Minutes);
            RuleText.text += "\n" + Singleton<LanguageSystem>.Instance.getText("activity", "redbag rule");
        }

        private void SetEndPanel(int[] diamonds, int state)
        {
            notEndGO.SetActive(false);
            EndGO.SetActive(true);
            int sum = 0;
            foreach (int item in diamonds)
            {
                sum += item;
            }
            AllDiamondView2.SetValue(sum, false, ImgStrView.PivotType.Left);
            // When enabled, the materials are cleared back to default rendering and the claim
            // listener is attached once after clearing; otherwise the grey material is applied and
            // no listener remains.
            if (state == 0 && sum > 0)
            {
				GetDiamondBtn.GetComponent<Image>().material = null;
				GetDiamondBtn.transform.Find("Image").GetComponent<Image>().material = null;
				GetDiamondBtn.onClick.RemoveAllListeners();
                GetDiamondBtn.onClick.AddListener(GetRedBagAward);
            }
            else
            {
				 Material mat = Resources.Load<Material>("Materials/Grey Material");
				GetDiamondBtn.GetComponent<Image>().material = mat;
				GetDiamondBtn.transform.Find("Image").GetComponent<Image>().material =mat ;
                GetDiamondBtn.onClick.RemoveAllListeners();
            }
        }

        /// <summary>
        /// The response body is not inspected; any reply opens the confirmation, whose callback
        /// greys the button so this panel cannot send the claim twice.
        /// </summary>
        private void GetRedBagAward()
        {
            HTTP.JsonAct("?act=User.getRedbagAward", null, (ret) =>
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("GiftItem", "received"), () =>
                {
					 Material mat = Resources.Load<Material>("Materials/Grey Material");
                    GetDiamondBtn.GetComponent<Image>().material = mat;
                    GetDiamondBtn.transform.Find("Image").GetComponent<Image>().material = mat;
                    GetDiamondBtn.onClick.RemoveAllListeners();
                }, null);
            });
        }

        /// <summary>
        /// Replaces any pending alarm so at most one alarm from this panel is registered.
        /// </summary>
        private void registerAlarm(long time)
        {
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, RefreshTime);
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }
        /// <summary>
        /// _lastAlarm is left set here, so after the panel is re-enabled, RefreshTime takes the
        /// 60-second branch rather than realigning.
        /// </summary>
        protected void OnDisable()
        {
            if(_lastAlarm != null) {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            
        }
    }
}

/*
 * Shows a monthly login calendar. Init fetches each day's claim status from the server, pairs it
 * with static reward data and lays out one icon per day in WeekIconGrid, padded so day 1 falls
 * under its weekday column. SetSingleIcon maps a day's status to the icon's look and click
 * handler. NormalIconClick claims DateNow and PastIconClick claims a past day using a resign; both
 * update LoginAward and refresh icons. Resign counts are kept here and copied into
 * ActivityController, and Init's reply must arrive before any click, since the handlers read
 * LoginAward and DateNow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Util;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.Common;
using LitJson;
using Galletor.Hunter.Model.Package;
using UnityEngine.EventSystems;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.Activity;

namespace Galletor.Hunter.View.Activity
{
    public class MonthDateLoginView : MonoBehaviour
    {

        public GameObject WeekIconGrid;

        /// <summary>
        /// Rewards keyed by day of month starting at 1; SetCalender needs an entry for every day of
        /// the current month.
        /// </summary>
        private Dictionary<int, LoginAwardVO> LoginAward;

        /// <summary>
        /// Latest day with a nonzero status; it is the day NormalIconClick claims.
        /// </summary>
        private int DateNow;

        private GameObject itemGo;
        private int leftResignNum = 0;
        private int ResigNum = 0;
        /// <summary>
        /// First reward of the last parsed item string, as id then count; each SetCalender and
        /// SetSingleIcon call overwrites it.
        /// </summary>
        private string[] itemnum;
        private ItemVO itemInfo;



        public void Init()
        {
            // Starts at 1, so it stays 1 if every returned status is 0.
            DateNow = 1;
            WWWForm data = new WWWForm();
            data.AddField("type", 2);
            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=User.showGift", data, (GameResponse ret) =>
            {
                // On an error code the message is only logged, and the calendar is not built.
                if (ret.code != 0)
                {
                    MLogger.Log(ret.msg);
                    return;
                }
                LoginAward = new Dictionary<int, LoginAwardVO>();
                List<JsonData> award = ret.data["list"].asList();
                foreach (JsonData item in award)
                {
                    // Static reward for the day, whose status field is then set to the server's
                    // value.
                    LoginAwardVO info = Singleton<StaticHttpData>.Instance.GetMonthLoginAward((int)item["date"]);

                    info.status = (int)item["status"];
                    // Example: statuses 2, 2, 3, 1 for days 1 to 4 make DateNow 4.
                    if (info.status != 0 && info.date > DateNow)
                    {
                        DateNow = info.date;
                    }
                    // A duplicate date in the reply throws on Add.
                    LoginAward.Add((int)item["date"], info);
                }
                leftResignNum = (int)ret.data["leftResignNum"];
                ActivityController.Instance.leftResignNum = leftResignNum;
                ActivityController.Instance.resignNum = (int)ret.data["resignNum"];//补签次数
                ResigNum = ActivityController.Instance.resignNum;
                ActivityController.Instance.resignDiamond = (int)ret.data["diamond"]; //补签消耗钻石

                Debug.Log("来说说你返回了次"+ret.data["resignNum"]);
                
                SetCalender();
                // Icons are refreshed for days 1 to Count, which assumes the reply's dates run
                // consecutively from 1.
                for (int i = 0; i < LoginAward.Count; i++)
                {
                    SetSingleIcon(i + 1);
                }
            }, true, false);
        }


        private void SetCalender()
        {
            DateTime curday = DateTime.Now;
            DateTime weekStart = new DateTime(curday.Year, curday.Month, 1);
            DisplayUtils.DestoryAllChildren(WeekIconGrid.transform);

            // DayOfWeek counts Sunday as 0, so a month starting on a Wednesday gets three empty
            // cells before day 1.
            for (int i = 0; i < (int)weekStart.DayOfWeek; i++)
            {
                GameObject tempObj = new GameObject().AddComponent<RectTransform>().gameObject;
                tempObj.transform.SetParent(WeekIconGrid.transform);
                tempObj.transform.localScale = Vector3.one;
            }

            for (int i = 0; i < DateTime.DaysInMonth(curday.Year, curday.Month); i++)
            {
                GameObject oIcon = DisplayUtils.CreateUiToParent("GUI/Activity/MonthLoginIcon", WeekIconGrid.transform);
                oIcon.transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "dataLast");
                // Naming each icon by its day number lets SetSingleIcon and PastIconClick find it
                // again.
                oIcon.name = (i + 1).ToString();
                LoginAwardVO info = LoginAward[i + 1];
                if (!string.IsNullOrEmpty(info.item))
                {
                    string[] strArra;
                    // Item strings list rewards separated by ';', each written as id_count, and
                    // only the first reward's icon is shown; for "1001_5;1002_1" this reads id
                    // 1001.
                    strArra = info.item.Split(';');
                    itemnum = strArra[0].Split('_');

                    itemInfo = Singleton<StaticHttpData>.Instance.GetItem(int.Parse(itemnum[0]));

                    oIcon.transform.Find("Icon").GetComponent<Image>().overrideSprite = (Resources.Load("icon/" + itemInfo.icon, typeof(Sprite)) as Sprite);
                }
                else
                {
                    // Days without an item get the generic gift icon.
                    oIcon.transform.Find("Icon").GetComponent<Image>().overrideSprite = (Resources.Load("icon/common/icon_gift_88x88", typeof(Sprite)) as Sprite);
                }

            }
        }


        private void SetSingleIcon(int Date)
        {
            // Requires SetCalender to have created the icon named after this day.
            GameObject oIcon = WeekIconGrid.transform.Find(Date.ToString()).gameObject;
            LoginAwardVO info = LoginAward[Date];

            string[] strArra;
            strArra = info.item.Split(';');
            itemnum = strArra[0].Split('_');

            // Black, Text and the listeners are reset first, so reapplying a state after a status
            // change leaves no stale overlay or stacked handler.
            oIcon.transform.Find("Black").gameObject.SetActive(false);
            oIcon.transform.Find("Text").gameObject.SetActive(false);
            oIcon.GetComponent<Button>().onClick.RemoveAllListeners();

            switch (info.status)
            {
                // Status 0: a click shows a tooltip for the first reward, or nothing happens if
                // the day has no item.
                case 0:
                    if (string.IsNullOrEmpty(info.item)) break;
                    PackageInfoVO Item = new PackageInfoVO();
                    Item.itemId = int.Parse(itemnum[0]);
                    Item.num = int.Parse(itemnum[1]);
                    oIcon.GetComponent<Button>().onClick.RemoveAllListeners();
                    oIcon.GetComponent<Button>().onClick.AddListener(() => { DialogSystem.Instance.ShowItemTipsDialog(Item); });
                    break;
                // Status 1: highlighted and claimable through NormalIconClick.
                case 1:
                    oIcon.GetComponent<Button>().interactable = true;
                    oIcon.GetComponent<Button>().onClick.AddListener(NormalIconClick);
                    oIcon.transform.Find("Choose").gameObject.SetActive(true);
                    break;
                // Status 2: already claimed, so the icon is dimmed, shows the HasGet mark and is
                // not clickable.
                case 2:
                    oIcon.GetComponent<Button>().interactable = false;
                    oIcon.transform.Find("Choose").gameObject.SetActive(false);
                    oIcon.transform.Find("Black").gameObject.SetActive(true);
                    oIcon.transform.Find("Text").gameObject.SetActive(false);
                    oIcon.transform.Find("HasGet").gameObject.SetActive(true);
                    break;
                // Status 3: dimmed. With resigns left it shows the resign label and a click opens
                // PastIconClick; otherwise a click only shows a message.
                case 3:
                    oIcon.GetComponent<Button>().interactable = true;
                    oIcon.transform.Find("Black").gameObject.SetActive(true);
                    if (leftResignNum > 0)
                    {
                        oIcon.transform.Find("Text").gameObject.SetActive(true);
                        oIcon.GetComponent<Button>().onClick.AddListener(PastIconClick);
                    }
                    else
                    {
                        oIcon.GetComponent<Button>().onClick.AddListener(() => {
                            DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("MonthDateLoginView", "yw"));
                        });
                    }

                    break;
            }


        }


        /// <summary>
        /// Claims the reward for DateNow, whichever icon was clicked.
        /// </summary>
        private void NormalIconClick()
        {
            // The full-bag check is skipped when the day has no item.
            if (LoginAward[DateNow].item!=string.Empty&&Singleton<PackageModel>.Instance.IsFull)
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("common", "bag full"));
                return;
            }

            WWWForm data = new WWWForm();
            data.AddField("type", 2);
            data.AddField("date", DateNow);
            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=User.getGiftAward", data, (GameResponse ret) =>
            {
                if (ret.code != 0)
                {
                    MLogger.Log(ret.msg);
                    return;
                }
                if (ret.data["award"] != null)
                {
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], Singleton<LanguageSystem>.Instance.getText("MonthDateLoginView", "lqcg"), Singleton<LanguageSystem>.Instance.getText("MonthDateLoginView", "hdl"), () =>
                    {
                        Singleton<TopMsgController>.Instance.ShowSlide(ret.data["award"]);
                    });
                }
                // Local state changes only after the server accepts the claim; ActivityController
                // then gets the claimed status and refreshes its own icon.
                LoginAward[DateNow].status = 2;
                SetSingleIcon(DateNow);
                ActivityController.Instance.login_month_status = 2;
                ActivityController.Instance.Refreshicon();
            }, true, false);
        }

        private void PastIconClick()
        {
            // The clicked day is read from the selected object's name, which SetCalender sets to
            // the day number.
            GameObject Go=EventSystem.current.currentSelectedGameObject;
            int ClickDate = int.Parse(Go.name);
            // The request is sent only after the player confirms in the resign dialog.
            DialogSystem.Instance.ShowLoginAddDialog(LoginAward[ClickDate], () => {


                if (LoginAward[ClickDate].item!=string.Empty&&Singleton<PackageModel>.Instance.IsFull)
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("common", "bag full"));
                    return;
                }



                WWWForm data = new WWWForm();
                data.AddField("type", 2);
                data.AddField("date", ClickDate);
                HTTP.json(Framework.Config.Config.HTTPROOT + "?act=User.getGiftAward", data, (GameResponse ret) =>
                {
                    if (ret.code != 0)
                    {
                        MLogger.Log(ret.msg);
                        return;
                    }
                    if (ret.data["award"] != null)
                    {
                        DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], Singleton<LanguageSystem>.Instance.getText("MonthDateLoginView", "lqcg"), Singleton<LanguageSystem>.Instance.getText("MonthDateLoginView", "hdl"));
                    }
                    LoginAward[ClickDate].status = 2;
                    // One resign is used: the remaining count drops, and the used count rises and
                    // is copied to ActivityController.
                    leftResignNum--;
                    ResigNum++;
                    ActivityController.Instance.resignNum = ResigNum;
                    // When the last resign is used, the grid is rebuilt and days 1 to DateNow are
                    // reapplied, so every remaining status-3 icon switches to the no-resign
                    // message. Otherwise only the clicked day is refreshed.
                    if (leftResignNum < 1)
                    {
                        SetCalender();   //刷新图标
                        for (int i = 0; i < DateNow; i++)
                        {
                            SetSingleIcon(i + 1); //重新领取一次奖励图标
                        }
                    }
                    else
                    {
                        SetSingleIcon(ClickDate);  //领取奖励刷新对应图标
                    }
                }, true, false);
            });

        }


        /// <summary>
        /// Fills the seven weekday headers: child 0 gets the activity text and children 1 to 6 get
        /// num1 to num6.
        /// </summary>
        void Awake()
        {
            transform.Find("TopWeekText").GetChild(0).GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "data1");
            for (int i = 1; i < 7; i++)
            {
                transform.Find("TopWeekText").GetChild(i).GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "num" + i);
            }
        }
    }
}

/*
 * Fetches the red bag state from the server, rebuilds one row per grabbable bag and one row per
 * log entry, then polls by calling Init again three time units later until the server clock
 * reaches endTime. HUDController.hasRedBagDlgShow is the shared open flag: Init sets it, CloseDlg
 * clears it, and a poll that fires after closing does nothing. A second alarm, created once per
 * dialog, hides the HUD red bag icon at endTime and stays registered when the dialog closes.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.View;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.View.Activity
{
    [RequirePrefab("GUI/Activity/RedPackct/RedPackctDlg")]
    public class RedPackctDialog : DialogBase
    {
        public GameObject PackctGrid;
        public GameObject PackctLogGrid;
        public Button CloseMask;
        //记录信息
        private List<JsonData> _logList;
        //可抢的红包列表
        private List<JsonData> _redBagList;

        /// <summary>
        /// The poll alarm; RegisterAlarm unregisters the previous one before making a new one, so
        /// at most one poll from this dialog is pending.
        /// </summary>
        private Alarm _alarm;
        private Alarm _endAlarm;
        /// <summary>
        /// Server end time in the same unit as TimeManager.NowServer; alarms take it multiplied by
        /// 1000.
        /// </summary>
        private int endTime;

        protected override void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Activity/chaojihongbao");
            CachedTransform.Find("backGround/Title/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void Init(bool isRefresh = false)
        {
            // Marks the dialog open; the poll callback in RegisterAlarm checks this flag before
            // refreshing.
            HUDController.Instance.hasRedBagDlgShow = true;
            // isRefresh is passed through to the request; polls call Init(true).
            HTTP.JsonAct("?act=User.showRedBag", null, ret =>
            {
                _logList = ret.data["logList"].asList();
                _redBagList = ret.data["redbagList"].asList();
                endTime = (int)ret.data["endTime"];
                SetRedBagList();
                SetLogList();
                RegisterAlarm();
                // Only the first response creates the end alarm, so refresh responses do not
                // register extra ones.
                if (_endAlarm == null)
                {
                    _endAlarm = new Alarm(endTime * 1000L, () =>
                    {
                        HUDController.Instance.ShowRedBagIcon(false);
                    });
                    TimeManager.Instance.RegisterAlarm(_endAlarm);
                }
            }, true, isRefresh);
            CloseMask.onClick.AddListener(CloseDlg);
        }

        private void CloseDlg()
        {
            if (_alarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_alarm);
            }
            HUDController.Instance.hasRedBagDlgShow = false;
            close();
        }

        private void SetRedBagList()
        {
            // Clearing first makes each refresh replace the rows instead of adding to them.
            DisplayUtils.DestoryAllChildren(PackctGrid.transform);
            for (int i = 0; i < _redBagList.Count; i++)
            {
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RedPackct/PacketDetail", PackctGrid.transform);
                go.GetComponent<RedPackctDetail>().Init(_redBagList[i]);
            }
        }

        private void SetLogList()
        {
            DisplayUtils.DestoryAllChildren(PackctLogGrid.transform);
            for (int i = 0; i < _logList.Count; i++)
            {
                CreateLogDetail(_logList[i]);
            }
        }

        private void CreateLogDetail(JsonData info)
        {
            GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RedPackct/PacketLogDetail", PackctLogGrid.transform);
            go.transform.Find("InfoText").GetComponent<Text>().text = string.Format(LanguageSystem.Instance.getText("RedPackctDialog", "qdhb"), info["name"], info["toName"]);
            go.transform.Find("DiamondText").GetComponent<Text>().text = info["diamond"].ToString();
        }

        private void RegisterAlarm() //登记下次定时器，时间3秒走一次（局部）。时间到了以后刷新红包弹框
        {
            if (_alarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_alarm);
            }
            // Once server time reaches endTime no new poll is scheduled, so refreshing stops.
            if (TimeManager.NowServer >= endTime)
            {
                return;
            }
            // Example: with NowServer at 100 the alarm is set for 103000, three units after now in
            // the alarm's thousandfold scale.
            _alarm = new Alarm((TimeManager.NowServer + 3) * 1000L, () =>
            {
                // If the dialog was closed after this alarm was scheduled, the callback skips the
                // refresh.
                if (HUDController.Instance.hasRedBagDlgShow == false)
                {
                    return;
                }
                Init(true);
            });
            TimeManager.Instance.RegisterAlarm(_alarm);
        }
    }
}

/*
 * Shows the destiny chest draw panel. Awake loads the button images through ResourceManager paths.
 * Init asks the server for the pool's sids, splits the looked-up entries into type-1 and other
 * entries, shows the player's DestinyChest item count, lays out the pool icons and wires the
 * buttons. A draw checks the item count locally, posts the draw, applies the returned package
 * change and shows the awards. The record button fetches the draw log and shows it in a scrolling
 * dialog.
 */
using Logic;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Activity
{
    public class DestinyChestView : MonoBehaviour
    {
        public Button UseOneBtn;
        public Button UseTenBtn;
        public Button RecordBtn;
        public GameObject Grid;
        public Text ItemNumText;
        List<DestinyChestVO> _chestList;
        List<DestinyChestVO> _chestListWeapon;

        void Awake()
        {
            var downloadurl = ResourceManager.GetPath(false, true, "Activity/zi-QuanFuZhongJiangJiLu");
            transform.Find("RecordBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(downloadurl);
            downloadurl = ResourceManager.GetPath(false, true, "Activity/zi-TuiYanJinBi1Ci");
            transform.Find("BottomBtn/UseOneBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(downloadurl);
            downloadurl = ResourceManager.GetPath(false, true, "Activity/zi-TuiYanJinBi10Ci");
            transform.Find("BottomBtn/UseTenBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(downloadurl);
        }
        public void Init()
        {
            HTTP.JsonAct("?act=DestinyChest.main", null, (ret) =>
            {
                // sids arrive as strings and are parsed to ints. Type-1 entries go to
                // _chestListWeapon and all others to _chestList, and each list keeps server order.
                string[] sids = ret.data["sids"].GetType<string[]>();
                _chestList = new List<DestinyChestVO>();
                _chestListWeapon = new List<DestinyChestVO>();
                for (int i = 0; i < sids.Length; i++)
                {
                    DestinyChestVO chestVO = StaticHttpData.Instance.GetChestBySid(int.Parse(sids[i]));
                    if (chestVO.type != 1)
                    {
                        _chestList.Add(chestVO);
                    }
                    else
                    {
                        _chestListWeapon.Add(chestVO);
                    }

                }
                // Reads the current count from the local package model, not from this response.
                ItemNumText.text = LanguageSystem.Instance.getReplaceTxt("DestinyChestView", "ItemNumText", PackageModel.Instance.GetItemNumById(ItemIdEnum.DestinyChest));
                InitView();
                SetButton();
            }, true);

        }

        void InitView()
        {
            
                // Icons are laid out as the first five non-type-1 entries, then the first two
                // type-1 entries, then the remaining non-type-1 entries. Type-1 entries past the
                // second are not shown. With fewer than five or two entries, the fixed loops index
                // past the list and throw.
                for (int i = 0; i < 5; i++)
                {
                    string itemString = _chestList[i].item;
                    GameObject chestView = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", Grid.transform);
                    chestView.GetComponent<ItemIconView>().Init(getItem(itemString),
                          (itemvo, extra) =>
                          {
                              // Tapping an icon opens the item tips dialog with no action button.
                              DialogSystem.Instance.ShowItemTipsDialog(itemvo, null, PropsController.PropsButton.NullBtn, null, 0, null);
                          });
                }
                for (int i = 0; i < 2; i++)
                {

                    string itemString2 = _chestListWeapon[i].item;
                    GameObject chestView2 = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", Grid.transform);
                    Debug.Log("itemString="+itemString2);
                    chestView2.GetComponent<ItemIconView>().Init(getItem(itemString2),
                           (itemvo, extra) =>
                           {
                               DialogSystem.Instance.ShowItemTipsDialog(itemvo, null, PropsController.PropsButton.NullBtn, null, 0, null);
                           });
                }
                for (int i = 5; i < _chestList.Count; i++)
                {
                    string itemString = _chestList[i].item;
                    GameObject chestView = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", Grid.transform);
                    chestView.GetComponent<ItemIconView>().Init(getItem(itemString),
                          (itemvo, extra) =>
                          {
                              DialogSystem.Instance.ShowItemTipsDialog(itemvo, null, PropsController.PropsButton.NullBtn, null, 0, null);
                          });
                }
            
        }

        /// <summary>
        /// Parses an itemId_num[_level] string. "1001_5_3" gives item 1001, count 5, level 3, and
        /// "1001_5" leaves level unset. Fewer than two parts returns null, and a non-numeric part
        /// makes int.Parse throw.
        /// </summary>
        PackageInfoVO getItem(string itemString)
        {
            string[] iteminfo = itemString.Split('_');
            if (iteminfo.Length < 2)
            {
                return null;
            }
            PackageInfoVO packageInfoVO = new PackageInfoVO();
            packageInfoVO.itemId = int.Parse(iteminfo[0]);
            packageInfoVO.num = int.Parse(iteminfo[1]);
            if (iteminfo.Length > 2)
            {
                packageInfoVO.level = int.Parse(iteminfo[2]);
            }
            return packageInfoVO;
        }
        void GetRecord()
        {
            HTTP.JsonAct("?act=DestinyChest.getLogList", null, (ret) =>
            {
                string recordStr = String.Empty;
                string[] qualityColor = {"#ffffff", "#57F10B", "#3F90FF", "#E30BFD", "#FF7800" };
                List<JsonData> logList = ret.data["logList"].asList();
                for (int i = 0; i < logList.Count; i++)
                {
                    // ct is Unix seconds. Appending seven zeros multiplies it by 10,000,000 to get
                    // 100 ns ticks: ct 60 becomes 600000000 ticks, one minute, which is added to
                    // the local-time epoch.
                    int ct = (int)logList[i]["ct"];
                    DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                    long lTime = long.Parse(ct + "0000000");
                    TimeSpan toNow = new TimeSpan(lTime);
                    DateTime localtime = dtStart.Add(toNow);

                    ItemVO itemvo = StaticHttpData.Instance.GetItem((int)logList[i]["itemId"]);
                    // The item's quality indexes qualityColor, so it must be 0 to 4. The chosen
                    // color is passed to the record text with the formatted time, player name and
                    // item name.
                    recordStr += LanguageSystem.Instance.getReplaceTxt("activity", "destiny chest record", localtime.ToString("yyyy/MM/dd HH:mm"), logList[i]["name"],qualityColor[itemvo.quality], itemvo.name);
                    // A newline goes only between entries, so the text has no trailing blank line.
                    if (i < logList.Count - 1)
                    {
                        recordStr += "\n";
                    }
                }

                 DialogSystem.Instance.ShowLogScrollDialog(recordStr,LanguageSystem.Instance.getText("activity", "destiny chest record topname"));
            }, true);
        }

        void SetButton()
        {
            // Clearing listeners first keeps repeated Init calls from stacking duplicate handlers.
            UseOneBtn.onClick.RemoveAllListeners();
            UseTenBtn.onClick.RemoveAllListeners();
            RecordBtn.onClick.RemoveAllListeners();
            UseOneBtn.onClick.AddListener(() =>
            {
                OpenChest(1);
            });
            UseTenBtn.onClick.AddListener(() =>
            {
                OpenChest(10);
            });
            RecordBtn.onClick.AddListener(GetRecord);
        }

        void OpenChest(int num)
        {
            // Each draw costs two DestinyChest items, so one draw needs 2 and ten draws need 20.
            // With fewer, a dialog is shown and no request is sent.
            if (PackageModel.Instance.GetItemNumById(ItemIdEnum.DestinyChest) < num*2)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("DestinyChestView", "not_enough_coin"));
                return;
            }
            WWWForm form = new WWWForm();
            form.AddField("count", num);
            HTTP.JsonAct("?act=DestinyChest.draw", form, (ret) =>
            {
                // The package change is applied before the count is re-read, so ItemNumText shows
                // the total after the draw.
                if (ret.data["packageChange"] != null)
                {
                    PackageChangeVO changevo = ret.data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(changevo);
                }
                PackageInfoVO[] items = ret.data["award"]["items"].GetType<PackageInfoVO[]>();
                DialogSystem.Instance.ShowChestAward(items);
                ItemNumText.text = LanguageSystem.Instance.getReplaceTxt("DestinyChestView", "current_coin", PackageModel.Instance.GetItemNumById(ItemIdEnum.DestinyChest));
            }, true);
        }

    }
}

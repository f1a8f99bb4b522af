/*
 * Shows a seven-day login reward panel. Init asks the server for each day's claim status, copies
 * each status onto the award record for that date, and selects the latest day whose status is
 * nonzero, falling back to day 1 when day 7 is selected with status 3. refreshButton enables the
 * buttons of days with a nonzero status and wires each listed day's button to SetDateGift, which
 * fills the large icon, description, reward slots and claim button for one day. DateNow is shared:
 * SetDateGift sets it, and GetItem claims that day and then marks it status 2.
 */
using System.Collections.Generic;
using Galletor.Framework.Log;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.Quest;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Controller.VIP;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Event.Events.Controller;
using Galletor.Hunter.Framework.Event.Events.View;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Music;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.View;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Common;
using Galletor.Hunter.Model.DataModel;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.CopyScene;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Activity
{
    public class SevenLoginView : MonoBehaviour
    {
        public static Color[] QualityColor = { Color.white, Color.green, Color.blue, Color.magenta, Color.Lerp(Color.red, Color.yellow, 0.5f), Color.red };
        public GameObject BtnList;
        public GameObject ScheduleList;
        public Text DateTitle;
        public GameObject ItemIcon;
        public Text ItemIntro;
        public GameObject GetItemList;
        public Button GetItemBtn;
        /// <summary>
        /// Award records keyed by day number, rebuilt on each successful Init; SetDateGift and
        /// GetItem look days up here.
        /// </summary>
        private Dictionary<int, LoginAwardVO> LoginAward;
        /// <summary>
        /// Currently shown day; GetItem sends it as the claimed date, so a claim always targets the
        /// last day displayed.
        /// </summary>
        private int DateNow;

        public void Init()
        {
            // Reset before the request so the latest-day search starts from day 1.
            DateNow = 1;
            //请求已经领取的数据
            WWWForm wenwenForm = new WWWForm();
            wenwenForm.AddField("type", 1);
            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=User.showGift", wenwenForm, ret =>
            {
                // A nonzero code only logs the message and leaves the panel as it was.
                if (ret.code != 0)
                {
                    MLogger.Log(ret.msg);
                    return;
                }
                LoginAward = new Dictionary<int, LoginAwardVO>();
                List<JsonData> reward = ret.data["list"].asList();
                foreach (JsonData j in reward)
                {
                    // The server status is written onto the record returned for this date before
                    // it is stored.
                    LoginAwardVO tmpvo = StaticHttpData.Instance.GetSevenLoginAward((int)j["date"]);
                    tmpvo.status = (int)j["status"];
                    // Keeps the highest date with a nonzero status; for example, statuses 2, 1, 0
                    // for dates 1 to 3 leave DateNow at 2.
                    if (tmpvo.status != 0 && tmpvo.date > DateNow) //显示最新的奖励
                    {
                        DateNow = tmpvo.date;
                    }
                    // Add throws if the server lists the same date twice.
                    LoginAward.Add((int)j["date"], tmpvo);
                }
                // When the selected day is 7 with status 3, the panel opens on day 1 instead.
                if (DateNow == 7 && LoginAward[DateNow].status == 3)
                {
                    DateNow = 1;
                }
                refreshButton();
                SetDateGift(DateNow);
            }, true);
        }

        /// <summary>
        /// Buttons and schedule markers are found by child index date minus 1, so day 1 maps to
        /// child 0; days with status 0 are left as they were but still get a click handler.
        /// </summary>
        private void refreshButton()
        {
            foreach (KeyValuePair<int, LoginAwardVO> item in LoginAward)
            {
                if (item.Value.status != 0)
                {
                    try
                    {
                         BtnList.transform.GetChild((item.Key - 1)).GetComponent<Button>().interactable = true;
                        // The marker is only shown when ScheduleList has a child for this date.
                        if(ScheduleList.transform.childCount >= item.Key)
                        ScheduleList.transform.GetChild((item.Key - 1)).Find("Image").gameObject.SetActive(true);
                    }
                    catch (System.Exception)
                    {
                        MLogger.LogWarning("TODO: SevenLoginView, refreshButton, 多次调用");
                    }                    
                }
                // This is outside the try, so a date without a matching child throws here.
                SetDateButton(BtnList.transform.GetChild((item.Key - 1)).gameObject);
            }
        }

        private void SetDateButton(GameObject Button)
        {
            // Assigning onClick replaces any earlier handler, so repeated refreshButton calls do
            // not stack clicks.
            EventTriggerListener.Get(Button).onClick = delegate (GameObject go)
            {
                // The day comes from the button's GameObject name, so each child must be named
                // with its day number, or int.Parse throws.
                int date = int.Parse(go.name);
                SetDateGift(date);
            };
        }

        /// <summary>
        /// Fills the panel for one day and makes it the current day; throws if date is not in
        /// LoginAward.
        /// </summary>
        private void SetDateGift(int date)
        {
            //设置list
            LoginAwardVO vo = LoginAward[date];
            DateNow = date;
            DateTitle.text = LanguageSystem.Instance.getReplaceTxt("activity", "sevenData", LanguageSystem.Instance.getText("common", "num" + date));
            //设置item
            string item = vo.item;
            // vo.item holds reward entries separated by semicolons, each id_count with an optional
            // third level field; for example, 101_1_5;202_3 gives id 101, count 1, level 5 and id
            // 202, count 3. Empty segments such as a trailing semicolon are dropped.
            string[] items = item.Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries); //获取item_1_level等对象
            // Only the first entry drives the large icon; items[0] throws when the string has no
            // entries.
            string[] again = items[0].Split('_');//获取item_1单独的设置
            ItemVO item1 = StaticHttpData.Instance.GetItem(int.Parse(again[0]));
            Image image = ItemIcon.transform.Find("Image").GetComponent<Image>();
            // An icon of "0" falls back to the item_1 sprite.
            if (item1.icon == "0")
            {
                image.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                image.overrideSprite = Resources.Load("icon/" + item1.icon, typeof(Sprite)) as Sprite;
            }
            PackageInfoVO packItem = new PackageInfoVO();
            packItem.itemId = int.Parse(again[0]);
            packItem.num = int.Parse(again[1]);
            // Listeners are cleared first so that switching days leaves one tips handler, bound to
            // this day's first entry.
            ItemIcon.GetComponent<Button>().onClick.RemoveAllListeners();
            ItemIcon.GetComponent<Button>().onClick.AddListener(() => { DialogSystem.Instance.ShowItemTipsDialog(packItem, null, PropsController.PropsButton.NullBtn); });    //设置showtips
            // A positive level below ForgeController.nMaxLev shows as +level, a level at or above
            // it shows the Diamond object instead, and a missing or zero level hides LevelText.
            if (again.Length > 2 && int.Parse(again[2]) > 0) //强化等级
            {
                if (int.Parse(again[2]) < ForgeController.Instance.nMaxLev) //强化等级
                {
                    ItemIcon.transform.Find("LevelText").gameObject.SetActive(true);
                    ItemIcon.transform.Find("LevelText").GetComponent<Text>().text = string.Format("+{0}", int.Parse(again[2]));

                }
                else
                {
                    ItemIcon.transform.Find("Diamond").gameObject.SetActive(true);
                }
            }
            else
            {
                ItemIcon.transform.Find("LevelText").gameObject.SetActive(false);
            }
            // A count above 1 shows as ×count, for example ×3; a count of 1 shows the item's level
            // with the 级 suffix.
            if (int.Parse(again[1]) > 1) //除装备外的数量
            {
                ItemIcon.transform.Find("NumText").gameObject.SetActive(true);
                ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", int.Parse(again[1]));
            }
            else
            {
                ItemIcon.transform.Find("NumText").gameObject.SetActive(true);
                ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("{0}级", item1.level);
            }
            UIUVEffectItem effect = ItemIcon.GetComponent<UIUVEffectItem>();
            // The frame is reset to icon/0 and any old effect is destroyed before the quality
            // switch, so the previous day's frame and effect do not carry over; qualities outside
            // 1 to 5 keep the icon/0 frame.
            ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (effect != null)
            {
                effect.DestoryEffect();
            }
            // Qualities 1 and 2 only change the frame; 3, 4 and 5 also configure the UV effect
            // with their own texture and settings.
            switch (item1.quality)
            {
                case 1:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 4:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 5:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1, 1, 1), 25, 14, true, false);
                    break;
            }

            //设置物品简介
            string discribe = vo.desc;
            // Turns each literal two-backslash-n sequence in the description into a line break.
            ItemIntro.text = discribe.Replace(@"\\n", "\n");

            //设置GetItemList显示
            SetGiftList(vo, items);
            //设置GetItemButton点击
            SetGetButton(vo);
        }

        /// <summary>
        /// Entry j of ItemList goes into child j of GetItemList, so the list needs at least as many
        /// children as entries; gold and diamond are written afterwards into the fixed slots 2 and
        /// 3.
        /// </summary>
        private void SetGiftList(LoginAwardVO info, string[] ItemList)
        {
            for (int j = 0; j < ItemList.Length; j++)
            {
                // Uses the same id_count_level layout as SetDateGift; level is only assigned when
                // a third field exists.
                string[] props = ItemList[j].Split(new string[] { "_" }, System.StringSplitOptions.RemoveEmptyEntries); //获取item_1单独的设置
                PackageInfoVO Item = new PackageInfoVO(); //初始化Item数据格式
                Item.itemId = int.Parse(props[0]);
                Item.num = int.Parse(props[1]);
                if (props.Length > 2)
                {
                    Item.level = int.Parse(props[2]);
                }
                // Slots that no entry reaches keep whatever they showed before.
                GameObject itemObj = GetItemList.transform.GetChild(j).gameObject;
                Image image = itemObj.transform.Find("Image").GetComponent<Image>();
                if (Item.ItemVO.icon == "0") //如果是未定义的道具图片，则显示问题物品
                {
                    image.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
                }
                else
                {
                    image.overrideSprite = Resources.Load("icon/" + Item.ItemVO.icon, typeof(Sprite)) as Sprite;
                }
                // Resizes the icon to its sprite's native size after the sprite changes.
                image.SetNativeSize();
                if (Item.level > 0) //强化等级
                {
                    if (Item.level < ForgeController.Instance.nMaxLev) //强化等级
                    {
                        itemObj.transform.Find("LevelText").gameObject.SetActive(true);
                        itemObj.transform.Find("LevelText").GetComponent<Text>().text = string.Format("+{0}", Item.level);

                    }
                    else
                    {
                        // At or above nMaxLev the level text is hidden and the Diamond object is
                        // shown.
                        itemObj.transform.Find("LevelText").gameObject.SetActive(false);
                        itemObj.transform.Find("Diamond").gameObject.SetActive(true);
                    }
                }
                else
                {
                    itemObj.transform.Find("LevelText").gameObject.SetActive(false);
                }
                if (Item.num > 1) 
                {
                    itemObj.transform.Find("NumText").gameObject.SetActive(true);
                    itemObj.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", Item.num);
                }
                else
                {
                    itemObj.transform.Find("NumText").gameObject.SetActive(true);
                    itemObj.transform.Find("NumText").GetComponent<Text>().text = string.Format("{0}级", Item.ItemVO.level);
                }

                UIUVEffectItem effect = itemObj.GetComponent<UIUVEffectItem>();
                itemObj.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                if (effect != null)
                {
                    effect.DestoryEffect();
                }
                // Same frame and effect rules as the large icon in SetDateGift.
                switch (Item.ItemVO.quality)
                {
                    case 1:
                        itemObj.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                        break;
                    case 2:
                        itemObj.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                        break;
                    case 3:
                        itemObj.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                        break;
                    case 4:
                        itemObj.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                        break;
                    case 5:
                        itemObj.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1, 1, 1), 25, 14, true, false);
                        break;
                }

                itemObj.GetComponent<Button>().onClick.RemoveAllListeners();
                // Item is declared inside the loop, so each slot's handler captures its own entry.
                itemObj.GetComponent<Button>().onClick.AddListener(() => //显示数据
                {
                    DialogSystem.Instance.ShowItemTipsDialog(Item, null, PropsController.PropsButton.NullBtn);               
                });
            }

            // Gold always goes into slot 2 after the item loop, so with three or more entries it
            // overwrites that slot's count and icon.
            if (info.@gold > 0)
            {
                GameObject gold = GetItemList.transform.GetChild(2).gameObject;
                gold.transform.Find("Diamond").gameObject.SetActive(false);
                gold.transform.Find("LevelText").gameObject.SetActive(false);
                gold.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", info.@gold);
                gold.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/icon-gold", typeof(Sprite)) as Sprite;
                gold.transform.Find("Image").GetComponent<Image>().SetNativeSize();
            }
            // Diamond always uses slot 3 in the same way.
            if (info.@diamond > 0)
            {
                GameObject diamond = GetItemList.transform.GetChild(3).gameObject;
                diamond.transform.Find("Diamond").gameObject.SetActive(false);
                diamond.transform.Find("LevelText").gameObject.SetActive(false);
                GetItemList.transform.GetChild(3).Find("NumText").GetComponent<Text>().text = string.Format("×{0}", info.@diamond);
                diamond.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/icon-diamond", typeof(Sprite)) as Sprite;
                diamond.transform.Find("Image").GetComponent<Image>().SetNativeSize();
            }

        }

        /// <summary>
        /// Sets the claim button's image, clickability and handler from the status; listeners are
        /// removed first so only the handler for the current day remains.
        /// </summary>
        private void SetGetButton(LoginAwardVO info)
        {
            GetItemBtn.onClick.RemoveAllListeners();
            // Status 0 keeps the button clickable but only opens a confirm dialog with text and no
            // callback, so no claim request is sent.
            if (info.@status == 0)
            {
                GetItemBtn.interactable = true;
                string path = ResourceManager.GetPath(false, true, "Activity/NotAward");
                GetItemBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                GetItemBtn.onClick.AddListener(() => //显示可领取
                {
                    DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("SevenLoginView", "lrfc"), null); //领取奖励方法
                });
            }
            else if (info.@status == 1)
            {
                // Status 1 is the only state that wires GetItem.
                string path = ResourceManager.GetPath(false, true, "Activity/GetAward");
                GetItemBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                GetItemBtn.interactable = true;
                GetItemBtn.onClick.AddListener(GetItem);
            }
            else if (info.@status == 2)
            {
                // Statuses 2 and 3 disable the button and add no handler; any other value leaves
                // the button's previous image and interactable state.
                string path = ResourceManager.GetPath(false, true, "Activity/HasAward");
                GetItemBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                GetItemBtn.interactable = false;
            }
            else if (info.@status == 3)
            {
                string path = ResourceManager.GetPath(false, true, "Activity/OutDate");
                GetItemBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                GetItemBtn.interactable = false;
            }
        }
        /// <summary>
        /// Posts a claim for DateNow and, on response, shows the award dialog if one came back.
        /// </summary>
        private void GetItem()
        {
            //领取奖励
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("type", 1);
            wwwForm.AddField("date", DateNow);
            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=User.getGiftAward", wwwForm, ret =>
            {
                // The status update below runs whether or not an award is present.
                if (ret.data["award"] != null)
                {
                    //播放领取特效
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"],
                        LanguageSystem.Instance.getText("SevenLoginView", "lqcg"),//领取成功
                        LanguageSystem.Instance.getText("SevenLoginView", "qrjl")+ LanguageSystem.Instance.getReplaceTxt("activity", "sevenData", LanguageSystem.Instance.getText("common", "num" + DateNow)), 
                        () =>
                        {
                            // The slide message is shown from the award dialog's callback.
                            TopMsgController.Instance.ShowSlide(ret.data["award"]);
                        });
                }
                //更改状态 和 图标
                LoginAward[DateNow].status = 2;
                // Re-runs SetGetButton so the button switches to the status 2 look and loses its
                // handler.
                SetGetButton(LoginAward[DateNow]);
                // Also records status 2 on ActivityController and refreshes its icon.
                ActivityController.Instance.login_week_status = 2;
                ActivityController.Instance.Refreshicon();
            }, true);
        }

        /// <summary>
        /// Sets the claim button's text sprite and labels each day button with the localized number
        /// for its position, child 0 getting num1.
        /// </summary>
        void Awake()
        {
            //领取奖励
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-lingqujiangli");
            transform.Find("RightPanel/GetItemBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            //选择框
            for (int i = 0; i < BtnList.transform.childCount; i++)
            {
                BtnList.transform.GetChild(i).Find("Text").GetComponent<Text>().text = (LanguageSystem.Instance.getText("common", "num" + (i + 1)));
            }
        }
    }
}

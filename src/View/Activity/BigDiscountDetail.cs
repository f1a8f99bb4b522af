/*
 * Renders one entry of a server-wide limited-time discount. Init takes the discount record
 * together with the server-wide and personal purchase counts. It shows the price, remaining server
 * stock and the item, then runs a per-second countdown to the sale start. CheckButton sets the buy
 * button's state from whether the sale has started, the server stock and the personal limit; the
 * countdown coroutine calls it again when the time runs out. A purchase is checked locally for bag
 * space and diamonds, sent by discount id, and on success the caller's refresh callback is
 * invoked. itemInfo is created in Awake, so Init and Refreshinfo rely on Awake having run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Activity
{
    public class BigDiscountDetail : MonoBehaviour
    {
        public Text PriceNum; //原价  

        public GameObject IconGrid;//存道具

        public Button BuyBtn; //购买按钮
        //限购次数
        public Text Nums; //购买次数
        public GameObject itemicon;

        /// <summary>
        /// Reused item record; only itemId and num are filled from the discount, while SetItemIcon
        /// reads its ItemVO, level and num.
        /// </summary>
        PackageInfoVO itemInfo; //道具信息

        public Image BuyImage; //已购买图片
        public Text time;//限时倒计时

        /// <summary>
        /// Server-wide purchases so far; service_limit minus this is the stock left.
        /// </summary>
        private int severtime; //团队购买数量
        /// <summary>
        /// Purchases by this player, compared against personal_limit.
        /// </summary>
        private int personaltime; //个人购买次数
        public DiscountsVO discount;

        private RechargeActivityVO _recharge;
        //道具包
        private PackageInfoVO[] _itemInfo;
        private int _receive;//0未领取1已领取2不可领取
        //活动剩余时间 比如五天后
        private int _remainTime; //本服活动剩余时间
        private Action _refreshCallback; //刷新回调
        //刷新的东西
        public void Init(DiscountsVO a, int severtimes, int personaltimes, Action callback)
        {
            bool type = false;
            discount = a;
            severtime = severtimes;
            personaltime = personaltimes;
            _refreshCallback = callback;
            PriceNum.text = a.price.ToString();
            // For example, service_limit 100 and severtimes 37 give "63/100" after the localized
            // label.
            Nums.text = LanguageSystem.Instance.getReplaceTxt("activity", "quanfuqinggou") + (a.service_limit - severtimes).ToString() + "/" + a.service_limit;
            // item_num has the form "itemId_count", e.g. "1001_5" gives item 1001 and count 5. A
            // value without "_" or with non-numeric parts makes the indexing or int.Parse throw.
            string[] items = a.item_num.Split('_');
            itemInfo.itemId = int.Parse(items[0]);
            itemInfo.num = int.Parse(items[1]);

            SetItemIcon(itemicon, itemInfo);
            // DateTime.Parse reads buy_time with the current culture, and DateTimeToStamp treats
            // it as local device time.
            DateTime time = DateTime.Parse(a.buy_time);
            //购买倒计时
            _remainTime = DateTimeToStamp(time) - Framework.GameTime.TimeManager.NowServer;
            // _remainTime is seconds until buy_time. While positive, the sale has not opened: a
            // countdown runs and the buy label stays greyed. At or after the start it shows a
            // fixed 00:00:00 and the normal button rules apply.
            if (_remainTime > 0)
            {
                type = false;
                SpecialCountDown();
            }
            else //抢的时间
            {
                type = true;
                // All-zero arithmetic here just yields "00:00:00".
                this.time.text = string.Format("{0:d2}:{1:d2}:{2:d2}", 0 / 60 / 60, 0 / 60 % 60, 0 % 60) + "\n" + LanguageSystem.Instance.getReplaceTxt("activity", "bigdiscount  detail");
            }
            //或者倒计时无法购买

            CheckButton(personaltimes, severtimes, type);
        }

        /// <summary>
        /// DateTime时间格式转换为Unix时间戳格式
        /// </summary>
        /// <param name="time"> DateTime时间格式</param>
        /// <returns>Unix时间戳格式</returns>
        int DateTimeToStamp(DateTime time)
        {
            // The epoch is converted to local time, so the difference treats the parsed time as a
            // local clock time. In UTC+8 the epoch becomes 08:00 on 1970-01-01, and "1970-01-01
            // 08:00:10" gives 10; the int cast keeps whole seconds.
            System.DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));

            return (int)(time - start).TotalSeconds;
        }
        /// <summary>
        /// 开始特效倒计时
        /// </summary>
        public void SpecialCountDown()
        {
            // Unity stops this coroutine when the GameObject is deactivated or destroyed.
            StartCoroutine(ChangeTime());

        }
        IEnumerator ChangeTime()
        {

            // Shows, waits one second, then decrements: 3725 shows 01:02:05. Hours are not wrapped
            // at a day, so 90000 shows 25:00:00. The value 0 is also shown for a second before the
            // loop exits at -1.
            while (_remainTime >= 0)
            {
                time.text = string.Format("{0:d2}:{1:d2}:{2:d2}", _remainTime / 60 / 60, _remainTime / 60 % 60, _remainTime % 60) + "\n" + LanguageSystem.Instance.getReplaceTxt("activity", "bigdiscount  detail");
                yield return new WaitForSeconds(1);
                _remainTime--;
            }
            print("有没有进行判断");
            // Once the sale has started, it re-evaluates with IsDisplay true, which can clear the
            // grey look and attach the buy listener.
            CheckButton(personaltime, severtime, true);
        }
        public void Awake()
        {
            // Created here so Init can write itemId and num into it.
            itemInfo = new PackageInfoVO();
        }
        /// <summary>
        /// 设置道具信息
        /// </summary>
        /// <param name="ItemIcon"></param>
        /// <param name="itemInfo"></param>
        private void SetItemIcon(GameObject ItemIcon, PackageInfoVO itemInfo)
        {
            Image itemIcon = ItemIcon.transform.Find("Image").GetComponent<Image>();
            // An icon of "0" falls back to "icon/item_1"; any other value loads "icon/" plus the
            // icon name.
            if (itemInfo.ItemVO.icon == "0")
            {
                itemIcon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
                itemIcon.overrideSprite = Resources.Load("icon/" + itemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            itemIcon.SetNativeSize();
            UIUVEffectItem itemBagicon = ItemIcon.GetComponent<UIUVEffectItem>();

            itemBagicon.GetComponent<Button>().onClick.AddListener(() =>
            {
                DialogSystem.Instance.ShowItemTipsDialog(itemInfo, null, PropsController.PropsButton.NullBtn, null, 0, null, true);
            });

            // The frame is reset to "icon/0" and any old effect removed before quality is applied,
            // so a redraw does not keep a previous frame or effect. Quality outside 1 to 5 keeps
            // this plain frame.
            ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (itemBagicon != null)
            {
                itemBagicon.DestoryEffect();
            }
            // Quality 1 to 5 map to green, blue, purple, yellow and red frames; 3 to 5 also
            // configure the UV effect with their own texture and parameters.
            switch (itemInfo.ItemVO.quality)
            {
                case 1:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    itemBagicon.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 4:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    itemBagicon.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 5:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    itemBagicon.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25, 14);
                    break;

            }

            //装备强化等级
            if (itemInfo.level < ForgeController.Instance.nMaxLev && itemInfo.level > 0)
            {
                // A level from 1 to nMaxLev-1 shows "+level", e.g. 7 shows "+7". Reaching nMaxLev
                // shows the Diamond child instead, and 0 or below shows neither.
                ItemIcon.transform.Find("LevelText").gameObject.SetActive(true);
                ItemIcon.transform.Find("LevelText").GetComponent<Text>().text = string.Format("+{0}", itemInfo.level);
            }
            else if (itemInfo.level >= ForgeController.Instance.nMaxLev)
            {
                ItemIcon.transform.Find("Diamond").gameObject.SetActive(true);
            }

            //如果显示个数:进行判断
            if (itemInfo.num > 1)
            {
                // NumText is shown in both branches: a count above 1 shows "×5" style text;
                // otherwise it shows the item's own level followed by the level suffix.
                ItemIcon.transform.Find("NumText").gameObject.SetActive(true);
                ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", itemInfo.num);
            }
            else
            {
                ItemIcon.transform.Find("NumText").gameObject.SetActive(true);
                ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("{0}级", itemInfo.ItemVO.level);
            }
        }
        /// <summary>
        /// 设置按钮
        /// </summary>
        private void CheckButton(int PersonalTimes, int GroupTimes, bool IsDisplay)
        {
            // Checks run in this order: not yet on sale, server stock gone, personal limit
            // reached, otherwise buyable. The first match wins, so a sold-out entry shows sold-out
            // even if the player also hit their limit.
            if (!IsDisplay) //倒计时
            {
                // Before the sale the label reads buy but is greyed with the grey material;
                // interactable and listeners are left as they were.
                string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-goumai");
                BuyBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                BuyBtn.transform.Find("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                BuyBtn.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else if (discount.service_limit - GroupTimes == 0)
            {
                string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-shouqing");
                BuyBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                BuyBtn.transform.Find("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                BuyBtn.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else if (discount.personal_limit - PersonalTimes == 0)
            {
                // At the personal limit the button is hidden entirely and BuyImage shows the
                // bought label.
                BuyBtn.interactable = false;
                BuyBtn.gameObject.SetActive(false);
                string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-yigoumai");
                BuyImage.gameObject.SetActive(true);
                BuyImage.transform.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                BuyImage.enabled = true;
            }
            else
            {
                // Clears any grey materials left by an earlier call, such as the one made in Init
                // before the countdown ended.
                BuyBtn.interactable = true;
                BuyBtn.transform.Find("Image").GetComponent<Image>().material = null;
                BuyBtn.GetComponent<Image>().material = null;
                string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-goumai");
                BuyBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                BuyBtn.onClick.AddListener(BuyGroupGifts);
            }

        }

        /// <summary>
        /// 刷新信息
        /// </summary>
        private void Refreshinfo()
        {
            // Redraws only the price and item from the stored discount; counts, countdown and
            // button are left unchanged.
            PriceNum.text = discount.price.ToString();
            string[] items = discount.item_num.Split('_');
            itemInfo.itemId = int.Parse(items[0]);
            itemInfo.num = int.Parse(items[1]);
            print(itemInfo.itemId);
            SetItemIcon(itemicon, itemInfo);
        }


        //点击购买礼包
        private void BuyGroupGifts()
        {
            // Local checks come before any request: a full bag or a price above the diamond
            // balance shows a dialog and sends nothing.
            if (Singleton<PackageModel>.Instance.IsFull)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("common", "bag full"), null, null);
                return;
            }

            if (discount.price > Singleton<UserModel>.Instance.Diamond)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("common", "no diamond"), null, null);
                return;
            }

            WWWForm form = new WWWForm();
            // Only the discount id is sent with the purchase.
            form.AddField("id", discount.id);

            HTTP.JsonAct("?act=ServerPanicBuyCtrl.buy", form, (ret) =>
            {
                // Success hands the redraw to the caller's callback; a nonzero code leaves this
                // entry unchanged, and counts are never updated locally.
                if (ret.code == 0)
                {
                    print("购买成功");
                    _refreshCallback.Invoke();
                }
            });
        }
    }
}

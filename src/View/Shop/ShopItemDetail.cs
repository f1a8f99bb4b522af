/*
 * Draws one shop cell and opens a purchase flow when it is tapped. SetItemInfo prepares a regular
 * listing, where the bought flag picks either a sold-out look or the ItemClick handler.
 * SetExcItemInfo prepares a listing with a remaining count, and SetExcSellOut uses that count to
 * pick the look and attach ExcItemClick. Both store the entry in info before drawing, because the
 * icon and price steps read it. SetPrice also stores the currency icon path in IconAdd, which the
 * tip dialog later receives. A successful purchase through buyItem lowers the remaining count and
 * redraws the cell.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager; 
using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.View.Shop
{
    public class ShopItemDetail : MonoBehaviour
    {
        public GameObject Icon;
        public Text Discount;
        public Image PriceImage;
        public Text PriceText;
        public GameObject SaleIcon;
        public ShopItemVo info;
        /// <summary>
        /// Remaining purchases: 0 means sold out, a negative value is shown as unlimited, and a
        /// positive value is the number left.
        /// </summary>
        int ExcRemain;
        ShopController.ShopType Type;
        /// <summary>
        /// Currency icon resource path chosen by SetPrice from the shop type and passed on to the
        /// item tip dialog.
        /// </summary>
        string IconAdd;

        System.Action _callback;

        public void SetItemInfo(ShopItemVo Item, ShopController.ShopType type)
        {
            info = Item;
            Type = type;
            SetItemIcon(Item.item_id);
            SetDiscount();
            SetPrice();
            SetSellout();
        }
        public void SetExcItemInfo(ShopItemVo Item, ShopController.ShopType type, int remainTimes, Action callback = null)
        {
            Debug.Log(_callback);
            _callback = callback;
            Debug.Log(_callback);
            info = Item;
            Debug.Log((int)type);
            Type = type;
			// ExcRemain must be set before SetExcSellOut, which reads it.
			ExcRemain = remainTimes;
            SetDiscount();
            SetItemIcon(Item.item_id);
            SetPrice();
            SetExcSellOut();
        }
        void SetItemIcon(int ItemId)
        {
            ItemVO item = (Singleton<StaticHttpData>.Instance.GetItem(ItemId));
            Image itemIcon = transform.Find("Icon/Image").GetComponent<Image>();
            // An icon id of "0" falls back to the item_1 sprite.
            if (item.icon == "0")
                itemIcon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            else
                itemIcon.overrideSprite = Resources.Load("icon/" + item.icon, typeof(Sprite)) as Sprite;
            itemIcon.SetNativeSize();
            Text LevelText = transform.Find("Icon/LevelText").GetComponent<Text>();
            // Items of type 2 show their level; other items show the stack count from info, when
            // it is set. In exchange mode, SetExcSellOut later overwrites this text with the
            // remaining count.
            if (item.type == 2)
            {
                LevelText.text = string.Format("{0}级", item.level);
            }
            else if (info != null)
            {
                LevelText.text = string.Format("×{0}", info.count);
            }
            transform.Find("Icon/Name").GetComponent<Text>().text = item.name;
            UIUVEffectItem ItemIconEffect = transform.Find("Icon").GetComponent<UIUVEffectItem>();
            // The frame is reset and any earlier effect destroyed, so a quality outside 1 to 5
            // keeps the plain frame and no stale effect remains.
            Icon.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (ItemIconEffect!=null)
            {
                ItemIconEffect.DestoryEffect();
            }
            switch (item.quality)//绿蓝紫橙红
            {
                case 1:
                    Icon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    Icon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    Icon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    ItemIconEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 16, true);
                    break;
                case 4:
                    Icon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    ItemIconEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 16, true);
                    break;
                case 5:
                    Icon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    ItemIconEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25, 14, true);
                    break;
            }
        }
        void SetDiscount()
        {
            // The discount badge is switched on only for a nonzero discount. Its text comes from a
            // language key with the discount value inserted.
            if (info.discount != 0)
            {
                transform.Find("Discount").gameObject.SetActive(true);
                Discount.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("ShopItemDetail", "Discount", info.discount);
            }
        }
        void SetPrice()
        {
            // Each known shop type maps to its currency icon. Any other type keeps whatever
            // IconAdd already held.
            switch (Type)
            {
                case ShopController.ShopType.Arena:
                    IconAdd = "icon/common/icon_credit_60x60";
                    break;
                case ShopController.ShopType.Shop:
                    IconAdd = "icon/common/icon_diamond_60x60";
                    break;
                case ShopController.ShopType.Smelt:
                    IconAdd = "icon/common/icon_smelt_60x60";
                    break;
                case ShopController.ShopType.Contribute:
                    IconAdd = "icon/common/icon_contribute_60x60";
                    break;
                default: break;
            }
            PriceImage.overrideSprite = Resources.Load(IconAdd, typeof(Sprite)) as Sprite;
            if (info != null)
            {
                // The price is the list price times discount/10, rounded up. Example: price 25,
                // discount 7 gives ceil(17.5) = 18; a discount of 0 shows the list price.
                if (info.discount != 0)
                {
                    PriceText.text = ((int)Math.Ceiling(info.price * info.discount * 0.1)).ToString();
                }
                else
                    PriceText.text = info.price.ToString();
            }
        }
        //售罄显示
        public void SetSellout()
        {
            // A bought flag of 1 shows the sold-out badge and disables the button without adding a
            // handler. Any other value adds ItemClick to the button's listeners.
            if (info.bought == 1)
            {
                SaleIcon.SetActive(true);
                transform.GetComponent<Button>().interactable = false;
            }
            else
            {
                transform.GetComponent<Button>().onClick.AddListener(ItemClick);
            }
        }
        private void SetExcSellOut()
        {
            Text remain = transform.Find("Icon/LevelText").GetComponent<Text>();
            // With zero remaining, the sold-out badge is shown and grey material is applied to the
            // price icon and item image. The button and UV effect are disabled, and the count is
            // drawn in red.
            if (ExcRemain == 0)
            {
                SaleIcon.SetActive(true);
                transform.Find("Price/PriceIcon").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                Image ItemIcon = transform.Find("Icon/Image").GetComponent<Image>();
                ItemIcon.material = Resources.Load<Material>("Materials/Grey Material");
                transform.GetComponent<Button>().interactable = false;
                UIUVEffectItem ItemIconEffect = transform.Find("Icon").GetComponent<UIUVEffectItem>();
                ItemIconEffect.enabled = false;
                remain.text = string.Format("<color=#E41401>{0}</color>", Singleton<LanguageSystem>.Instance.getReplaceTxt("ShopItemDetail", "Remain", ExcRemain));
            }
            else if (ExcRemain < 0)
            {
                // Listeners are cleared before ExcItemClick is added, so redrawing after each
                // purchase leaves a single handler.
                transform.GetComponent<Button>().onClick.RemoveAllListeners();
                transform.GetComponent<Button>().onClick.AddListener(ExcItemClick);
                remain.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("ShopItemDetail", "Remain", "∞");
            }
            else
            {
                transform.GetComponent<Button>().onClick.RemoveAllListeners();
                transform.GetComponent<Button>().onClick.AddListener(ExcItemClick);
                remain.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("ShopItemDetail", "Remain", ExcRemain);
            }
        }

        void ItemClick()
        {
            AudioManager.Instance.PlayClick();
            ItemVO item = (Singleton<StaticHttpData>.Instance.GetItem(info.item_id));
            PackageInfoVO Info = new PackageInfoVO();
            Info.itemId = info.item_id;
            // The tip dialog receives the entry's stack count, the equipment or item buy button
            // chosen by type, the rounded-up unit price, IconAdd, and true for its last argument.
            Info.num = info.count;
            PropsController.PropsButton buttonType;
            if (item.type == 2)
                buttonType = PropsController.PropsButton.EquipBuy;
            else
                buttonType = PropsController.PropsButton.ItemBuy;
            DialogSystem.Instance.ShowItemTipsDialog(Info, buyItem, buttonType, null, info.discount != 0 ? (int)Math.Ceiling(info.price * info.discount * 0.1) : info.price, IconAdd, true);
        }
        void ExcItemClick()
        {
            AudioManager.Instance.PlayClick();
            ItemVO item = (Singleton<StaticHttpData>.Instance.GetItem(info.item_id));
            PackageInfoVO Info = new PackageInfoVO();
            Info.itemId = info.item_id;
            // The exchange tip always shows a quantity of 1.
            Info.num = 1;
            PropsController.PropsButton buttonType;
            if (item.type == 2)
                buttonType = PropsController.PropsButton.EquipBuy;
            else
                buttonType = PropsController.PropsButton.ItemBuy;
            int price;
            if (info.discount != 0)
                price = (int)Math.Ceiling(info.price * info.discount * 0.1);
            else
                price = info.price;
            // Entries of type Shop open the quantity dialog starting at 1, with a callback that
            // reloads the normal shop subtab. Other types open the tip dialog with buyItem as its
            // action.
            if (Type != ShopController.ShopType.Shop)
                DialogSystem.Instance.ShowItemTipsDialog(Info, buyItem, buttonType, null, price, IconAdd, false);
            else
            {
                DialogSystem.Instance.ShowShopBuyItemDialog(Type, info, 1, () => { ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.Normal); });
            }
        }
        void buyItem(GameObject o)
        {
            // BuyExcItem reports success through the callback, and only then is the count lowered
            // and the cell redrawn. Example: 1 becomes 0 and turns sold-out, while -1 becomes -2
            // and stays unlimited.
            ShopController.Instance.BuyExcItem(info, (bool succes) =>
                {
                    if (succes)
                    {
                        ExcRemain--;
                        SetExcSellOut();
                    }
                }, Type);
        }
    }
}

/*
 * Drives one slot of the package grid. SetItem fills the slot with an item's icon, expiry state,
 * level or count and quality frame, and then wires its click. A click opens the item tips dialog
 * with a button set chosen by item type, and ItemBtnClick acts on the button pressed. A slot can
 * instead be a locked grid: InitLockGrid wires a click to unlock, and SetCountdownTime starts a
 * countdown that Update advances through TimerCallBack. UnlockGrid clears the slot and stops the
 * timer. CountDown, EndTime and currentDownTimer are shared by the countdown methods.
 */
namespace Galletor.Hunter.View.Package
{
    using UnityEngine;
    using UnityEngine.UI;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Controller.Equipment;
    using Galletor.Hunter.Controller.Forge;
    using Galletor.Hunter.Model.Equipment;
    using Galletor.Hunter.Model.Package;
    using Galletor.Hunter.Controller.Package;
    using Galletor.Hunter.Config;
    using Galletor.Hunter.Framework.Config;
    using Galletor.Hunter.Framework.GameTime;
    using Galletor.Hunter.Model.User;
    using Galletor.Hunter.Framework.Dialog;
    using System;
    using Galletor.Hunter.Controller.Props;
    using Galletor.Hunter.Framework.Net;
    using Galletor.Hunter.Framework.Language;
    using Galletor.Framework.Log;
    using Galletor.Hunter.Index.Model;
    using Galletor.Hunter.Controller.Attribute;
    using Galletor.Hunter.Manager;
    using Galletor.Hunter.Framework;
    using Galletor.Hunter.Model.God;

    public class PackageItem : MonoBehaviour
    {
        public int GridNum;
        public PackageInfoVO ItemInfo;

        /// <summary>
        /// Gates Update: it is set by SetCountdownTime and cleared by UnlockGrid.
        /// </summary>
        bool currentDownTimer;

        /// <summary>
        /// CountDown holds the seconds left; EndTime is the absolute server time the countdown runs
        /// to.
        /// </summary>
        int CountDown;
        int EndTime;

        void Awake()
        {
            string src = ResourceManager.GetPath(false, true, "Package/zi_xianshi");
            transform.Find("Limit/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(src);
        }

        public void SetItem(PackageInfoVO PackageInfo, int num)
        {
            ItemInfo = PackageInfo;
            GridNum = num;
            transform.Find("Item").gameObject.SetActive(true);

            // An icon value of "0" falls back to the item_1 sprite.
            if (ItemInfo.ItemVO.icon == "0")
            {
                transform.Find("Item").GetComponent<Image>().overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                transform.Find("Item").GetComponent<Image>().overrideSprite = Resources.Load("icon/" + ItemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            transform.Find("Item").GetComponent<Image>().SetNativeSize();
            // A positive et is an expiry time, and 0 means the item has no limit. An expired item
            // is drawn with the grey material, and one not yet expired shows the Limit badge.
            if (PackageInfo.et > 0 && PackageInfo.et < TimeManager.NowServer) //限时物品
            {
                Material TemMat = Resources.Load<Material>("Materials/Grey Material");
                transform.Find("Item").GetComponent<Image>().material = TemMat;
            }
            else if (PackageInfo.et > 0) 
            {
                transform.Find("Limit").gameObject.SetActive(true);
            }
            // For type 2, forge level 0 hides the text, levels 1 to nMaxLev-1 show "+n", and
            // nMaxLev or above shows the Diamond mark. With nMaxLev 10, level 3 shows "+3" and
            // level 10 shows Diamond.
            if (ItemInfo.ItemVO.type == 2)
            {
                if (ItemInfo.level < ForgeController.Instance.nMaxLev && ItemInfo.level > 0)
                {
                    transform.Find("Text").GetComponent<Text>().text = string.Format("+{0}", ItemInfo.level);
                }
                else if (ItemInfo.level < ForgeController.Instance.nMaxLev)
                {
                    transform.Find("Text").gameObject.SetActive(false);
                }
                else
                {
                    transform.Find("Diamond").gameObject.SetActive(true);
                }
                // The required level is shown in red when it is above the player's level and in
                // green otherwise.
                transform.Find("Num").GetComponent<Text>().text = string.Format("{0}级", ItemInfo.ItemVO.level);
                if (ItemInfo.ItemVO.level > Singleton<UserModel>.Instance.Level)
                {
                    transform.Find("Num").GetComponent<Text>().color = new Color(0.9f, 0.08f, 0f);
                }
                else
                {
                    transform.Find("Num").GetComponent<Text>().color = new Color(0.34f, 0.95f, 0.04f);
                }
            }
            else
            {
                // Other item types show the stack count, such as "×5".
                transform.Find("Num").GetComponent<Text>().text = string.Format("×{0}", ItemInfo.num);
            }
            UIUVEffectItem effect = this.transform.GetComponent<UIUVEffectItem>();
            // The default frame icon/0 is set first and any old effect is removed; qualities
            // outside 1–5 keep that frame with no effect.
            transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (effect != null)
            {
                effect.DestoryEffect();
            }
            switch (ItemInfo.ItemVO.quality)
            {
                case 1://绿色
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2://蓝色
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3://紫色
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 4://橙色
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 5:
                    (transform.GetComponent<Image>()).overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1, 1, 1f), 25, 14, true, false);
                    break;
            }

            // Listeners are cleared before adding one, so a slot refilled many times still runs
            // OnItemBtn once per click.
            transform.GetComponent<Button>().interactable = true;
            transform.GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetComponent<Button>().onClick.AddListener(OnItemBtn);
        }
        void OnItemBtn()
        {

            // Without a matching case the dialog opens with NullBtn and a null arg.
            PropsController.PropsButton type = PropsController.PropsButton.NullBtn;
            bool[] arg = null;
            switch (ItemInfo.ItemVO.type)
            {
                case 1://宝盒
                case 6://阵容
                    // For sub_type 4 the use-and-buy buttons appear only when max_usenum is 1 and
                    // sale_price is non-zero; otherwise no buttons appear. int.Parse throws a
                    // FormatException if these strings are not integers.
                    if (ItemInfo.ItemVO.sub_type == 4)
                    {
                        if (int.Parse(ItemInfo.ItemVO.max_usenum) == 1 && int.Parse(ItemInfo.ItemVO.sale_price) != 0)
                        {
                            arg = new bool[2] { true, true };
                            type = PropsController.PropsButton.useandbuy;
                        }
                    }
                    else
                    {
                        // A max_usenum of 0 gives no button and 1 gives a single use. A higher
                        // value gives use-all, unless the player holds only one, in which case a
                        // single use is shown.
                        if (int.Parse(ItemInfo.ItemVO.max_usenum) == 0)
                        {
                            type = PropsController.PropsButton.NullBtn;
                        }
                        else if (int.Parse(ItemInfo.ItemVO.max_usenum) == 1)
                        {
                            arg = new bool[1] { true };
                            type = PropsController.PropsButton.useItem;
                        }
                        else
                        {
                            if (Singleton<PackageModel>.Instance.GetItemNumById(ItemInfo.itemId, true) == 1)
                            {
                                arg = new bool[1] { true };
                                type = PropsController.PropsButton.useItem;
                            }
                            else
                            {
                                arg = new bool[2] { true, true };
                                type = PropsController.PropsButton.alluseItem;
                            }
                        }
                    }
                    break;
                case 2://装备
                    arg = new bool[2] { true, true };
                    type = PropsController.PropsButton.Package;
                    break;
                case 3://材料
                case 4://宝石
                    // Materials and gems get the sell button only when their sale price is
                    // non-zero.
                    if (int.Parse(ItemInfo.ItemVO.sale_price) == 0)
                        type = PropsController.PropsButton.NullBtn;
                    else
                        type = PropsController.PropsButton.material;
                    break;
                case 5://神格
                    // When no god head exists, or its level is below the item's level, arg becomes
                    // {false, true}; otherwise it stays null.
                    if (GodHeadController.Instance.GodHead == null || GodHeadController.Instance.GodHead.godHood.lv < ItemInfo.ItemVO.level)
                    {
                        arg = new bool[2] { false, true };
                    }
                    type = PropsController.PropsButton.GodHeadPackage;
                    break;
            }
            AudioManager.Instance.PlayClick();
            DialogSystem.Instance.ShowItemTipsDialog(ItemInfo, ItemBtnClick, type, arg);
        }
        /// <summary>
        /// Dispatches on the GameObject name of the button pressed in the tips dialog. Both use
        /// buttons consume one item, and alluse_btn consumes the whole held count.
        /// </summary>
        public void ItemBtnClick(GameObject click)
        {
            switch (click.name)
            {
                case "sell_btn":
                    SellItem();
                    break;
                case "use_btn":
                    PackageController.Instance.useItem(ItemInfo, 1);
                    break;
                case "uses_btn":
                    PackageController.Instance.useItem(ItemInfo, 1);
                    break;
                case "alluse_btn":
                    PackageController.Instance.useItem(ItemInfo, Singleton<PackageModel>.Instance.GetItemNumById(ItemInfo.itemId, true));
                    break;
                case "equip_Btn":
                    if (ItemInfo.ItemVO.type == 2)
                    {
                        EquipItem();
                    }
                    else if (ItemInfo.ItemVO.type == 5)
                    {
                        GodHeadEquipItem();
                    }
                    break;
                case "melt_btn":
                    PackageController.Instance.OnSmeltingBtn();
                    break;
            }
            // Removing before adding keeps repeated clicks from stacking extra InitPackage
            // subscriptions. PackageView.OnHide removes the handler again.
            Singleton<PackageModel>.Instance.PackageDataChanged -= PackageController.Instance.InitPackage;
            Singleton<PackageModel>.Instance.PackageDataChanged += PackageController.Instance.InitPackage;
        }

        void SellItem()
        {
            WWWForm sellform = new WWWForm();
            sellform.AddField("userItemId", ItemInfo.userItemId);
            // Posts userItemId; the response callback plays the sell sound and shows the gold
            // earned.
            HTTP.json(Config.HTTPROOT + UrlConfig.PACKAGE_SELLITEM, sellform, (ret) =>
            {
                AudioManager.Instance.PlaySell();
                // The amount is sale_price times num, so a price of 50 with 3 items reads as 150.
                // The item leaves the model only when the confirm dialog's action runs.
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("PackageItem", "hd") + int.Parse(ItemInfo.ItemVO.sale_price) * ItemInfo.num + Singleton<LanguageSystem>.Instance.getText("PackageItem", "jb"), () =>
                {
                    Singleton<PackageModel>.Instance.DelPackageItem(ItemInfo, true);
                });
            });
        }
        void EquipItem()
        {
            EquipmentPart part;
            // The equipment slot comes from an EquipmentVO built from this item. After the equip
            // completes, the attribute panel is shown and ItemInfo is cleared.
            EquipmentVO EquipVO = new EquipmentVO(ItemInfo);
            part = EquipVO.Part;
            Singleton<EquipmentModel>.Instance.EquipFixup(part, ItemInfo.itemId, ItemInfo.userItemId, () =>
            {
                AttributeController.Instance.Show();
                ItemInfo = null;
            });
        }
        void GodHeadEquipItem()
        {
        }
        /// <summary>
        /// Turns the slot into a locked grid whose click asks the controller to open it, with true
        /// passed for a manual click.
        /// </summary>
        public void InitLockGrid(int num)
        {
            transform.Find("Item").GetComponent<Image>().gameObject.SetActive(true);
            GridNum = num;
            transform.GetComponent<Button>().interactable = true;
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(ClickLockGrid);
        }

        public void SetCountdownTime(int Time)
        {
            // CountDown is taken relative to server time: a Time of 1000 at server time 400 gives
            // 600, shown as "00:10:00". Hours excludes whole days, so 90000 seconds shows
            // "01:00:00".
            CountDown = Time - TimeManager.NowServer;
            EndTime = Time;
            currentDownTimer = true;
            TimeSpan EndDiffCount = new TimeSpan(0, 0, CountDown);

            transform.Find("LockTime").GetComponent<Text>().text = EndDiffCount.Hours.ToString("00") + ":" + EndDiffCount.Minutes.ToString("00") + ":" + EndDiffCount.Seconds.ToString("00");
        }

        public void TimerCallBack()
        {
            // The value goes negative only once the end time has passed, and then the grid is
            // opened with false. currentDownTimer stays true, so each later second calls this
            // again until UnlockGrid clears it.
            if (CountDown < 0)
            {
                PackageController.Instance.OpenLockGrid(GridNum, false);
                transform.Find("LockTime").GetComponent<Text>().text = string.Empty;
            }
            else
            {
                TimeSpan EndDiffCount = new TimeSpan(0, 0, CountDown);
                transform.Find("LockTime").GetComponent<Text>().text = EndDiffCount.Hours.ToString("00") + ":" + EndDiffCount.Minutes.ToString("00") + ":" + EndDiffCount.Seconds.ToString("00");
            }

        }
        void ClickLockGrid()
        {
            PackageController.Instance.OpenLockGrid(GridNum, true);
        }
        public void UnlockGrid()
        {
            // Hides the item image, removes the click and disables the button, then stops and
            // blanks the countdown.
            transform.Find("Item").GetComponent<Image>().gameObject.SetActive(false);
            GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetComponent<Button>().interactable = false;
            currentDownTimer = false;
            transform.Find("LockTime").GetComponent<Text>().text = string.Empty;
            CountDown = 0;
        }
        void Update()
        {
            if (!currentDownTimer)
                return;
            // The label is recomputed only when the remaining seconds change, so the text is
            // redrawn about once per server second rather than every frame.
            if ((EndTime - TimeManager.NowServer) == CountDown)
                return;
            CountDown = (EndTime - TimeManager.NowServer);
            TimerCallBack();
        }
    }
}

/*
 * Shows the first-recharge gift dialog. Awake swaps in localized title and button sprites. Init
 * uses HUDController's FirstGiftStatue to decide whether the button claims the gift or opens
 * recharging, then asks the server for the gift contents and builds the icons. Claiming calls the
 * server, marks the gift as taken on the HUD, plays an item fly-in, applies any package change and
 * closes the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using LitJson;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.View.Shop;
using Galletor.Hunter.Util.Extension;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.Activity.StrengthenActivity;
using Galletor.Hunter.Controller.Copy;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Replay;
using Galletor.Hunter.Controller.Topfight;
using Galletor.Hunter.Framework.MsgSystem;
using Galletor.Hunter.Model.Copy;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Config;
using Galletor.Hunter.Model.Recharging;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Recharge/RechargePackageDialog")]
    public class RechargeDialog : DialogBase
    {

        /// <summary>
        /// Parent for every gift item after the first, and for the gold icon.
        /// </summary>
        public GameObject ItemGrid;
        /// <summary>
        /// Slot for the first item in the server list, which is also shown with its level.
        /// </summary>
        public ItemIconView WeaponItem;
        public Text WeaponItemName;
        public Button GetPackageBtn;

        public RechargeDialog()
        {
           
        }

        protected override void Awake()
        {
            string path;

            // Each sprite path is resolved through ResourceManager before Resources.Load, then
            // placed on a fixed child of the prefab.
            path = ResourceManager.GetPath(false, true, "Dialog/wenzi");
            transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Dialog/zi_ljlq");
            transform.Find("GetItemBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);


            path = ResourceManager.GetPath(false, true, "Dialog/zi_scdlb");
            transform.Find("Title/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void Init()
        {
            // Only status 2 lets the button claim the gift. Any other value repaints the button
            // label and sends the click to the recharge screen instead.
            if (HUDController.Instance.FirstGiftStatue != 2)
            {
                string path;
                path = ResourceManager.GetPath(false, true, "Dialog/zi_ljcz");
                GetPackageBtn.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
                GetPackageBtn.onClick.AddListener(GoToRecharge);
            }
            else
            {
                GetPackageBtn.onClick.AddListener(GetPackage);
            }

            // The response supplies itemList and gold. Icons are built only when it arrives, so
            // the dialog first appears without them.
            HTTP.JsonAct("?act=User.showFristRechargeGift", null, delegate(GameResponse ret)
            {
                List<JsonData> itemList = ret.data["itemList"].asList();
                PackageInfoVO vo = new PackageInfoVO();
                // The first list entry is the featured item and must exist; an empty itemList
                // makes this index throw.
                vo.itemId = (int)itemList[0]["itemId"];
                vo.num = (int)itemList[0]["num"];
                vo.level = (int)itemList[0]["level"];
                WeaponItem.Init(vo,delegate(PackageInfoVO info, object extra)
                {
                    DialogSystem.Instance.ShowItemTipsDialog(info, null, PropsController.PropsButton.NullBtn);
                } ,false);
                // Label is a plus sign, the level, then the item name; level 5 gives "+5 "
                // followed by the name.
                WeaponItemName.text = string.Format("+{0} {1}", vo.level, vo.ItemVO.name);
                // Removing the featured entry leaves only the remaining items for the grid; with
                // three entries, two grid icons are created below.
                itemList.RemoveAt(0);
                foreach (JsonData item in itemList)
                {
                    GameObject GiftItem = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                    PackageInfoVO itemVo = new PackageInfoVO();
                    itemVo.itemId = (int)item["itemId"];
                    itemVo.num = (int)item["num"];
                    GiftItem.GetComponent<ItemIconView>().Init(itemVo, delegate(PackageInfoVO info, object extra)
                    {
                        DialogSystem.Instance.ShowItemTipsDialog(info, null, PropsController.PropsButton.NullBtn);
                    }, false);
                }

                // Gold is added after the items, so it always comes last in the grid; with three
                // list entries the grid ends up holding three icons.
                int countGold = (int)ret.data["gold"];
                GameObject goldGift = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                goldGift.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_gold_88x88", typeof(Sprite)) as Sprite;
                goldGift.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                goldGift.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", countGold);

            },true,false);
        }

        private void GetPackage()
        {
            HTTP.JsonAct("?act=User.getFristRechargeGift", null, delegate(GameResponse ret) 
            {
                // Status is set to 1 before CheckToFirstRechargeBtn, so the HUD refreshes its
                // first-recharge button from the new value.
                HUDController.Instance.FirstGiftStatue = 1;
                HUDController.Instance.CheckToFirstRechargeBtn();
                GetItem();
                // packageChange is optional; the package model is updated only when the server
                // sends it.
                if (ret.data["packageChange"] != null)
                {
                    PackageChangeVO data = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(data);
                }
                close();

                
            } ,true ,false);
           
        }

        /// <summary>
        /// Starts the recharge flow through RechargeController and closes this dialog.
        /// </summary>
        private void GoToRecharge()
        {
            RechargeController.Instance.Init();
            close();
        }

        

        private void GetItem()
        {
            // The icon is parented to TopMsgController's container, not to this dialog, which
            // closes right after GetItem returns.
            GameObject itemIcon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", Singleton<TopMsgController>.Instance.container);
            PackageInfoVO vo = new PackageInfoVO();
            vo.itemId = ItemIdEnum.FirstPackage;
            vo.num = 1;
            itemIcon.GetComponent<ItemIconView>().Init(vo, null ,false);
            // Scale is reset to one before the icon goes to ShowItemMove with target vector (60,
            // -400, 0) and two 0.5 arguments.
            itemIcon.transform.localScale = Vector3.one;
            Singleton<TopMsgController>.Instance.ShowItemMove(itemIcon, new Vector3(60, -400, 0), 0.5f, 0.5f);


        }
    }


}

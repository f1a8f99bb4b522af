/*
 * Runs the smelting screen, where bag items are picked and sent to the server to be broken down
 * into smelting points. Show copies the points from UserModel and reads the bag into BagItemList,
 * keeping only type 2 items sorted from lowest to highest. It then rebuilds six slot objects under
 * SmeltMartialPanel and puts the lowest non-rare items into them. AddItemToList and
 * RemoveFromChooseList keep ChooseItemList, which SmeltBtn joins into one id string for the
 * request. The reply updates the package, adds the points, shows the result and refills the slots.
 * The slots must exist before anything calls GetChild(i) for i up to 5, and BagItemList must be
 * read before ChooseLSix runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Equip;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Pay;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Smelt;
using Galletor.Hunter.View.Starup;


namespace Galletor.Hunter.Controller.Smelt
{
    public class SmeltController : BasicSceneController<SmeltView>
    {
        /// <summary>
        /// Single shared instance, returned by the Instance property.
        /// </summary>
        private static readonly SmeltController mInstance = new SmeltController();
        /// <summary>
        /// Sorted type 2 bag items, replaced as a whole by GetLToHList; it stays null until
        /// GetBagList has run, so ChooseLSix and getChooseList rely on Show being called first.
        /// </summary>
        private List<PackageInfoVO> BagItemList;
        /// <summary>
        /// Items picked for smelting, in the order they were added; SmeltBtn sends their ids in
        /// this order.
        /// </summary>
        private List<PackageInfoVO> ChooseItemList = new List<PackageInfoVO>();
        /// <summary>
        /// Local copy of the user's smelting points, raised by each server reply; this class does
        /// not write it back to UserModel.
        /// </summary>
        private int SmeltPoint;

        /// <summary>
        /// Raised when an item of quality above 2 is added, and makes OnSmeltBtnClick ask for
        /// confirmation before smelting.
        /// </summary>
        private bool hasRareItem = false;
        public SmeltController()
        {
            
        }

        public override void Show()
        {
            base.Show();
            ChooseItemList.Clear();
            hasRareItem = false;
            ChooseItemList.Clear();
            SmeltPoint = Singleton<UserModel>.Instance.Smelting;
            RefreshSmelting();
            // GetBagList runs before SetEquipIcon, so its empty-slot loop sees the slots left from
            // the previous visit; SetEquipIcon then replaces them with six new ones for ChooseLSix
            // to fill.
            GetBagList();
            SetEquipIcon();
            ChooseLSix();
            QuestVO quest = Singleton<StaticHttpData>.Instance.GetQuest(CombatUIController.Instance.taskid);
            // When the current quest's type is 4, the guide pointer is moved onto the smelt
            // button.
            if (quest.type == 4)
            {
                NewHandsController.Instance.DestoryPoint();
                NewHandsController.Instance.SetPointByGO(View.SmeltButton.transform.gameObject, true, View.CachedTransform);
            }
        }

        //生成图标
        private void SetEquipIcon()
        {
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom,
                HUDViewTopsButtonState.Back);
            RemoveAllChild(View.SmeltMartialPanel);

            // Exactly six slots are built, because ChooseLSix and the smelt reply index children 0
            // to 5 directly.
            for (int i = 0; i < 6; i++)
            {
            GameObject go = CreateUi("GUI/Smelt/SmeltMartialDetail", View.SmeltMartialPanel);
            go.GetComponent<SmeltItemDetail>().SetButton();
            }
            
           
        }

        public void GetBagList()
        {
            GetLToHList(Singleton<PackageModel>.Instance.BagItems);
            for (int i = 0; i < View.SmeltMartialPanel.transform.childCount; i++)
            {
                // A slot that reports no item has its contents cleared, and the rare flag is reset
                // along with it.
                var b = View.SmeltMartialPanel.transform.GetChild(i).GetComponent<SmeltItemDetail>().hasItem();
                if (!b)
                {
                    View.SmeltMartialPanel.transform.GetChild(i).GetComponent<SmeltItemDetail>().DestoryItem();
                    hasRareItem = false;
                }
                   
            }
        }

        private void RefreshSmelting()
        {
            View.SmeltNumText.text = SmeltPoint.ToString();
        }

        //fillButton 默认选择最低6个的背包物品
        private void ChooseLSix()
        {
            // With no type 2 items in the bag, an error sound and message are shown and the slots
            // stay empty.
            if (BagItemList.Count==0)
            {
                AudioManager.Instance.PlayError();
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("SmeltController","bbyk"), null, null);
                return;
            }
            ChooseItemList.Clear();
            // Slot i receives bag item i. For example, sorted qualities [1,1,2,3,3] fill slots 0
            // to 2 and skip items 3 and 4, so slots 3 to 5 stay empty. Because the list is sorted
            // by quality, every item after the first one above 2 is skipped as well.
            for (int i = 0; i < 6; i++)
            {
                if (i>=BagItemList.Count)
                {
                    break;
                }
                if (BagItemList[i].ItemVO.quality>2)
                {
                    continue;
                }
                View.SmeltMartialPanel.transform.GetChild(i).GetComponent<SmeltItemDetail>().SetItem(BagItemList[i]);
                if (BagItemList[i].ItemVO.quality > 2)
                {
                    hasRareItem = true;
                }
            }
        }

        //作背包道具排序 等级
        private void GetLToHList(IEnumerable<PackageInfoVO> list)
        {
            List<PackageInfoVO> tempList = list.Where(info => info.ItemVO.type == 2).ToList();
            // Orders by quality, then item level, then the owned item's level, then itemId, all
            // ascending. For example, qualities 1 and 3 give 1 - 3 = -2, so the quality 1 item
            // comes first; with equal quality and item levels 10 and 5, the level 5 item comes
            // first.
            tempList.Sort((vo, itemVo) =>
                vo.ItemVO.quality - itemVo.ItemVO.quality != 0
                    ? vo.ItemVO.quality - itemVo.ItemVO.quality
                    : vo.ItemVO.level - itemVo.ItemVO.level != 0
                        ? vo.ItemVO.level - itemVo.ItemVO.level
                        : vo.level - itemVo.level != 0
                            ? vo.level - itemVo.level
                            : vo.itemId - itemVo.itemId);
            BagItemList = tempList;
            
        }

        public void AddItemToList(PackageInfoVO ItemToAdd,PackageInfoVO ItemToRemove)
        {
            // Lets a slot swap its item in one call. A duplicate add is ignored, and the rare flag
            // is only ever set here, never cleared.
            if (ItemToRemove!=null)
            {
                ChooseItemList.Remove(ItemToRemove);
            }
            if (!ChooseItemList.Contains(ItemToAdd))
            {
                if (ItemToAdd.ItemVO.quality > 2)
                {
                    hasRareItem = true;
                }
                ChooseItemList.Add(ItemToAdd);
            }
            
        }

        public void RemoveFromChooseList(PackageInfoVO ItemToRemove)
        {
            // The rare flag is left as it is, even when the removed item was the rare one.
            if (ChooseItemList.Contains(ItemToRemove))
            {
                ChooseItemList.Remove(ItemToRemove);
            }
        }

        /// <summary>
        /// Returns the sorted bag items that are not yet chosen, keeping their order, as the pool
        /// to pick from.
        /// </summary>
        public List<PackageInfoVO> getChooseList()
        {
            List <PackageInfoVO> list= new List<PackageInfoVO>();
            foreach (var item in BagItemList)
            {
                if (ChooseItemList.Contains(item))
                {
                    continue;
                }
                list.Add(item);
            }
            return list;
        }

        //SmeltBtn 发送请求 分解关联的背包物品。
        private void SmeltBtn()
        {
            // With nothing chosen, an error sound plays and no request is sent.
            if (ChooseItemList.Count == 0)
            {
                AudioManager.Instance.PlayError();
                return;
            }
            string temp = string.Empty;
            // Ids 11, 12 and 13 build "11_12_13_", and the trim below gives "11_12_13"; the
            // non-empty check above ensures there is a trailing underscore to remove.
            for (int i = 0; i < ChooseItemList.Count; i++)
            {
                temp = temp + ChooseItemList[i].userItemId + "_";
            }
            temp = temp.Substring(0, temp.Length - 1);
            WWWForm form = new WWWForm();
            form.AddField("userItemIds", temp);
            // The package change is applied before GetBagList, so the bag is reread with the
            // smelted items gone and the new items present.
            HTTP.JsonAct("?act=Equip.smelting",form, ret =>
            {
                    PackageChangeVO packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packageChange);
                    int point = ret.data["add_smelting"].GetType<int>();
                    SmeltPoint += point;
                    RefreshSmelting();
                    PackageInfoVO[] info = packageChange.addItems;
                    ShowSmeltingResult(point, info);
                    // Both lists are reset and the bag is reread, then all six slots are emptied
                    // and ChooseLSix fills them again from the updated bag.
                    BagItemList.Clear();
                    ChooseItemList.Clear();
                    GetBagList();
                for (int i = 0; i < 6; i++)
                {
                    View.SmeltMartialPanel.transform.GetChild(i).GetComponent<SmeltItemDetail>().DestoryItem();
                    hasRareItem = false;
                }
                ChooseLSix();
                   
                
            }, true, false);

        }
        //刷出分解结果
        private void ShowSmeltingResult(int point, PackageInfoVO[] info)
        {
            // Hands the gained points and the added items to the result dialog on the view.
            View.SmeltResult.GetComponent<SmeltResultDialog>().Init(point, info);
        }
        //====================================事件监听===========================

        //changeBtn 改变视图
        public void OnChangeBtnClick(GameObject o)
        {
            ShopController.Instance.InitShop(ShopController.ShopType.Smelt, ShopController.SubNormalShopType.Normal);
        }
        //FillButton 默认选择背包物品
        public void OnFillAllBtnClick(GameObject o)
        {
            ChooseLSix();
        }


        //SmeltButton 打开弹框 选择分解物品
        public void OnSmeltBtnClick(GameObject o)
        {
            // Rare items need the confirmation dialog before SmeltBtn runs; otherwise the request
            // is sent at once. The quest guide step below follows in both cases.
            if (hasRareItem)
            {
                DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getText("SmeltController", "zs"), 
                    Singleton<LanguageSystem>.Instance.getText("SmeltController", "qr"), () => SmeltBtn(), null, false);
            }
            else
            {
                SmeltBtn();
            }

            QuestVO quest = Singleton<StaticHttpData>.Instance.GetQuest(CombatUIController.Instance.taskid);
            if (quest.type == 4)
            {
                NewHandsController.Instance.DestoryPoint();
                NewHandsController.Instance.SetPointByGO(HUDController.Instance.View.Btn_Combat.transform.gameObject, true, HUDController.Instance.View.CachedTransform);
            }
        }
        //============================================================================

        protected override void OnBind(SmeltView view)
        {
            base.OnBind(view);
            // The handlers are assigned with =, so binding again replaces the earlier handler
            // rather than adding another.
            EventTriggerListener.Get(view.ChangeViewButton.gameObject).onClick = OnChangeBtnClick;
            EventTriggerListener.Get(view.FillButton.gameObject).onClick = OnFillAllBtnClick;
            EventTriggerListener.Get(view.SmeltButton.gameObject).onClick = OnSmeltBtnClick;
        }

        public static SmeltController Instance => mInstance;

        /// <summary>
        /// Loads and instantiates the prefab, parents it, and resets its local position, rotation
        /// and scale. A zero sizeDelta makes its rect match its anchors inside the parent, and the
        /// prefab must have a RectTransform.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            Object res = Resources.Load(prefabPath);
            GameObject gameObject = Object.Instantiate(res) as GameObject;
            if (parent != null)
            {
                gameObject.transform.SetParent(parent.transform);
            }
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localEulerAngles = Vector3.zero;
            gameObject.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return gameObject;
        }

        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                var tran = parentGameObject.transform.GetChild(0);
                // Destroy only takes effect at the end of the frame, so the child is detached
                // first to make childCount drop now; without that, this loop would never end.
                tran.SetParent(null);
                Object.Destroy(tran.gameObject);
            }
        }
    }
}

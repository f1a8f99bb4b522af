/*
 * Drives the bag screen: it loads the bag from PackageModel, lays out pages of 30 cells holding
 * items or locked slots, buys extra cells over HTTP, sends item-use requests and folds the replies
 * back into the model. Show issues the bag request and hooks InitPackage for one data change.
 * InitPackage snapshots the bag and calls SetPackageGrid, which the page buttons and OpenGird also
 * call to rebuild. The constructor registers three hint checks with ShowIconTipsController, and
 * Init makes every later bag change re-run those checks and push the results.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Framework;
using Galletor.Framework.Log;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Guide;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Monster;
using Galletor.Hunter.Controller.Smelt;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Component;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.UserBook;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Package;
using Galletor.Hunter.View.Smelt;
using LitJson;
using DG.Tweening;
using Galletor.Hunter.Controller.Props;

namespace Galletor.Hunter.Controller.Package
{
    public class PackageController : BasicSceneController<PackageView>
    {
        private PackageModel _model = Singleton<PackageModel>.Instance;
        public bool equip_levelup_guide;
        public bool inlay_guide;

        public PackageController()
        {
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_PackageBtn.ToString(), ValidateHudPackage);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Pack_String.ToString(), ValidateShowBuild);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Pack_Smelt.ToString(), ValidateShowSmelt);
        }
        /// <summary>
        /// Built when the class is first used, and the hint validators in the constructor are
        /// registered at that moment.
        /// </summary>
        private static readonly PackageController mInstance = new PackageController();
        public static PackageController Instance
        {
            get { return mInstance; }
        }
        public override void Show()
        {
            base.Show();

            Singleton<PackageModel>.Instance.GetBag();
            // Attached after the bag request is made; InitPackage detaches itself on its first
            // run, so each Show leads to one rebuild from the next bag change.
            Singleton<PackageModel>.Instance.PackageDataChanged += Instance.InitPackage;
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom, HUDViewTopsButtonState.None);
            // Each opening of the screen starts on the first page.
            _currentPage = 1;
        }
        /// <summary>
        /// Snapshot taken in InitPackage; OpenGird later writes the new slot and nextOpenTime into
        /// it after a purchase.
        /// </summary>
        PackageVO PackageInfo;
        public void InitPackage()
        {
            Singleton<PackageModel>.Instance.PackageDataChanged -= Instance.InitPackage;
            PackageInfo = Singleton<PackageModel>.Instance.PackageVO;
            _sortList = _model.BagSortedItems;
            // The counter shows used entries over owned slots, e.g. 27/35.
            View.text.text = _sortList.Count + "/" + PackageInfo.slot;
            // Every refresh scrolls back to the top.
            View.SRect.verticalNormalizedPosition = 1;
            // This only changes how the build button looks: grey material below level 10, default
            // from level 10 on. OnBuildBtn does its own check against the Streng unlock level.
            if (Singleton<UserModel>.Instance.Level < 10)
            {
                Material greyImageMat = Resources.Load<Material>("Materials/Grey Material");
                View.buildBtn.transform.Find("Bg").GetComponent<Image>().material = greyImageMat;
                View.buildBtn.transform.Find("Text").GetComponent<Image>().material = greyImageMat;
            }
            else
            {
                View.buildBtn.transform.Find("Bg").GetComponent<Image>().material = null;
                View.buildBtn.transform.Find("Text").GetComponent<Image>().material = null;
            }
            SetPackageGrid();
        }
        private int _currentPage;
        private List<PackageInfoVO> _sortList = null;
        /// <summary>
        /// 设置背包格子数量
        /// </summary>
        private void SetPackageGrid()
        {
            // Nothing is built while the view is hidden, so a late bag reply leaves the hierarchy
            // alone.
            if (!View.IsVisible)
            {
                return;
            }
            // Old cells are cleared first, so the page is always rebuilt from scratch.
            RemoveAllChild(View.Grid);
            if (_currentPage == 1)
            {
                View.LeftBtn.gameObject.SetActive(false);
            }
            else
            {
                View.LeftBtn.gameObject.SetActive(true);
            }
            // Below the 240 cap, the cell count is rounded up past slot to the next multiple of 5,
            // and a full row of locked cells is added when slot is already a multiple of 5: slot
            // 32 gives 35 cells, and slot 30 also gives 35. At 240 or more, exactly slot cells are
            // shown.
            int allBlock = PackageInfo.slot < 240 ? PackageInfo.slot + (5 - PackageInfo.slot % 5) : PackageInfo.slot;
            // Pages hold 30 cells: slot 32 gives 32/30+1 = 2 pages, and slot 240 gives 240/30 = 8.
            int totalPage = PackageInfo.slot < 240 ? PackageInfo.slot / 30 + 1 : allBlock / 30;
            // The right button hides on the last page and the left button on the first, which
            // keeps _currentPage between 1 and totalPage.
            if (_currentPage == totalPage)
            {
                View.RightBtn.gameObject.SetActive(false);
            }
            else
            {
                View.RightBtn.gameObject.SetActive(true);
            }
            View.PageText.text = string.Format("{0}/{1}", _currentPage, totalPage);
            // Cell indexes are 0-based across all pages, so page 2 covers 30..59; the grid numbers
            // shown to the player are i + 1.
            for (int i = (_currentPage - 1) * 30; i < (_currentPage) * 30; i++)
            {
                if (i >= allBlock)
                {
                    break;
                }
                var item = CreateUi("GUI/Package/PackageItem", View.Grid);
                // Filled cells come from the sorted list; cells past the end of the list but below
                // slot stay empty and unlocked.
                if (i < _sortList.Count)
                {
                    item.GetComponentInChildren<PackageItem>().SetItem(_sortList[i], i + 1);
                }
                // Cells at or beyond slot are locked, and only the first locked cell, index slot,
                // shows the countdown to the next free opening.
                if (i >= PackageInfo.slot)
                {
                    item.GetComponentInChildren<PackageItem>().InitLockGrid(i + 1);
                    if (i == PackageInfo.slot)
                    {
                        item.GetComponentInChildren<PackageItem>().SetCountdownTime(PackageInfo.nextOpenTime);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the position of the first entry with this item id in the sorted bag list, or -1
        /// if there is none. The list is loaded from the model if InitPackage has not run yet.
        /// </summary>
        public int GetIteminBag(int ItemId)
        {
            if (_sortList == null)
            {
                _sortList = _model.BagSortedItems;
            }
            for (int i = 0; i < _sortList.Count; i++)
            {
                if (_sortList[i].itemId == ItemId)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// LockNum is the 1-based number of the tapped locked cell, so buying it also buys every
        /// locked cell before it.
        /// </summary>
        public void OpenLockGrid(int LockNum, bool isBuy)
        {
            if (isBuy)
            {
                WWWForm openLockForm = new WWWForm();
                // Number of cells bought: with slot 32 and cell 35 this is 3, priced by
                // GetAllBagsPrice(32, 35) and shown as ×3.
                int orderNum = LockNum - PackageInfo.slot;
                openLockForm.AddField("orderNum", orderNum);
                int diamondsNeed = Singleton<StaticHttpData>.Instance.GetAllBagsPrice(PackageInfo.slot, LockNum);
                DialogSystem.Instance.ShowPackageDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("dialog", "package open", diamondsNeed), "×" + (LockNum - PackageInfo.slot), () =>
                {
                    // The expand request is sent only after the dialog is confirmed; its reply
                    // carries the time for the next free opening.
                    HTTP.JsonAct(UrlConfig.PACKAGE_EXPAND, openLockForm, ret =>
                    {
                        OpenGird(LockNum, (int)ret.data["nextOpenTime"]);
                    }, isHub:true);
                }, null);
            }
            else
            {
                // Without a purchase the screen is re-opened, which requests the bag again and
                // rebuilds it.
                Show();
            }
        }
        /// <summary>
        /// Unlocks the bought cells in place instead of rebuilding the page, then records the new
        /// slot count and countdown.
        /// </summary>
        private void OpenGird(int unlockNum, int nextOpenTime)
        {
            for (int i = PackageInfo.slot; i < unlockNum; i++)
            {
                // Cells are addressed by their index within the current page, so the bought cells
                // must be on the page being shown.
                int gridNumInChildren = i % 30;
                View.Grid.transform.GetChild(gridNumInChildren).GetChild(0).GetComponent<PackageItem>().UnlockGrid();
            }
            PackageInfo.slot = unlockNum;
            PackageInfo.nextOpenTime = nextOpenTime;
            // When the new slot count is a multiple of 5 under 240, allBlock grows by a row (35
            // becomes 40), so the page is rebuilt to add the new locked row.
            if (PackageInfo.slot % 5 == 0 && unlockNum < 240)
            {
                SetPackageGrid();
            }
            View.text.text = _sortList.Count + "/" + PackageInfo.slot;
            // Cell index unlockNum is now the first locked cell and carries the countdown; e.g.
            // after buying up to 35 this is child 5 of page 2.
            View.Grid.transform.GetChild(unlockNum % 30).GetChild(0).GetComponent<PackageItem>().SetCountdownTime(PackageInfo.nextOpenTime);
        }

        //左按钮点击
        private void LeftBtnClick()
        {
            // Both page buttons are hidden at the ends, so the page stays within range.
            _currentPage--;
            SetPackageGrid();
        }

        //右按钮击
        private void RightBtnClick()
        {
            _currentPage++;
            SetPackageGrid();
        }
        //背包物品使用，非装备
        public void useItem(PackageInfoVO ItemInfo, int num=1)
        {

            Debug.Log("我数据发过去了吗");
            WWWForm form = new WWWForm();
            form.AddField("itemId", ItemInfo.itemId);
            form.AddField("userItemId", ItemInfo.userItemId);
            form.AddField("num", num);
            HTTP.JsonAct("?act=Bag.useItem", form, ret =>
            {
                // On a non-zero code only the message is logged, and the local bag is left
                // untouched.
                if (ret.code != 0)
                {
                    MLogger.Log(ret.msg);
                    return;
                }
                // When the server returns a package change, it is applied as-is and the grid is
                // rebuilt; the local count is not adjusted in that case.
                if (ret.data["packageChange"] != null)
                {
                    Singleton<PackageModel>.Instance.ModifyPackage(ret.data["packageChange"].GetType<PackageChangeVO>());
                    InitPackage();
                    //礼包
                    if(ItemInfo.ItemVO.sub_type == 5)
                    {
                        UseGiftDialog(ret.data["packageChange"]);
                    }
                }
                else if (num == 0 || num ==1)
                {
                    if (ItemInfo.num > 1)
                    {
                        ItemInfo.num--;
                        Singleton<PackageModel>.Instance.ModifyPackageItem(ItemInfo, true);
                    }
                    else
                    {
                        Singleton<PackageModel>.Instance.DelPackageItem(ItemInfo, true);
                    }
                }
                else if (ItemInfo.num == num)
                {
                    Singleton<PackageModel>.Instance.DelPackageItem(ItemInfo, true);
                }            
                
            },isHub:true);

        }
        /// <summary>
        /// Shows the items listed under addItems in the change reply.
        /// </summary>
        private void UseGiftDialog(JsonData _change)
        {
            JsonData _addItems = _change["addItems"];
            DialogSystem.Instance.ShowGetItemDialog(_addItems, Singleton<LanguageSystem>.Instance.getText("dialog", "use gift title"), Singleton<LanguageSystem>.Instance.getText("common", "get item2"), null, isPackageItem: true);
        }
        protected override void OnBind(PackageView view)
        {
            base.OnBind(view);
            view.buildBtn.onClick.AddListener(OnBuildBtn);
            view.smeltingBtn.onClick.AddListener(OnSmeltingBtn);
            view.LeftBtn.onClick.AddListener(LeftBtnClick);
            view.RightBtn.onClick.AddListener(RightBtnClick);
        }
        public void OnBuildBtn()
        {
            // Gate on the unlock level of the Streng system from the static table; below that
            // level a dialog names the system and its level instead of opening the forge.
            if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Streng).unlock_lv)
            {
                UnlockSystemVO vo = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Streng);
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "lock system tips", vo.system, vo.unlock_lv));
                return;
            }
            ForgeController.Instance.ChooseWeapon();
        }
        public void OnSmeltingBtn()
        {
            SmeltController.Instance.Show();
        }

        /// <summary>
        /// 强化默认显示 
        /// 有任意一个紫装以上的装备强化等级没有到上限 
        /// 而且有橙水晶的数量大于((当前强化等级+1)*3)而且roleLv的级大于或等于强化开启等级
        /// </summary>
        /// <returns></returns>
        public bool ValidateShowBuildStreng(JsonData jd)
        {
            // Checks the ten equipment parts 0..9. A part qualifies when the worn item is quality
            // 3 or higher and below strength level 10, the player has reached the Streng unlock
            // level, and the bag holds more than (Level+1)*3 StrengGem. At level 4 that means more
            // than 15, so 16 gems.
            for (int i = 0; i < 10; i++)
            {
                EquipmentPart part = (EquipmentPart)i;
                EquipmentVO vo = Singleton<EquipmentModel>.Instance.EquipmentByPart(part);
                if (vo != null && vo.Quality >= 3 && Singleton<UserModel>.Instance.Level >= Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Streng).unlock_lv && Singleton<PackageModel>.Instance.GetItemNumById(ItemIdEnum.StrengGem) > (vo.Level + 1) * 3 && vo.Level < 10)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 升阶默认显示
        /// 有任意一个强化等级满级的
        /// 而且roleLv的级大于或等于装备等级+10
        /// 而且当前这个装备索引满足进阶需求的背包物品数量
        /// </summary>
        /// <returns></returns>
        public bool ValidateShowBuildAdvance(JsonData jd)
        {
            // A part at level 10 or higher qualifies when its advance entry has a next tier
            // (next_id not 0), the player level is at least the item's own level plus 10 (an item
            // of level 20 needs player level 30), and the bag holds at least item_num of item_id.
            for (int i = 0; i < 10; i++)
            {
                EquipmentPart part = (EquipmentPart)i;
                EquipmentVO vo = Singleton<EquipmentModel>.Instance.EquipmentByPart(part);
                if (vo != null && vo.Level >= 10)
                {
                    AdvanceVO next = Singleton<StaticHttpData>.Instance.GetAdvance(vo.ItemId);
                    if (next.next_id != 0 && Singleton<UserModel>.Instance.Level >= Singleton<StaticHttpData>.Instance.GetItem(vo.ItemId).level + 10 && Singleton<PackageModel>.Instance.GetItemNumById(next.item_id) >= next.item_num)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 满足默认显示中的强化条件
        /// 满足默认显示中的阶条件
        /// </summary>
        /// <returns></returns>
        public bool ValidateShowBuild(JsonData jd)
        {
            // Short-circuits: the advance scan runs only when no part passes the strengthen check.
            return ValidateShowBuildStreng(jd) || ValidateShowBuildAdvance(jd);
        }
        /// <summary>
        /// 背包满了就显示提示图标
        /// </summary>
        /// <returns></returns>
        public bool ValidateShowSmelt(JsonData jd)
        {
            return _model.IsFull;
        }
        /// <summary>
        /// HUD背包按钮显示
        /// 满足默认显示中的强化条件
        /// 满足默认显示中的进阶条件
        /// 满足背包满了就显示提示图标
        /// </summary>
        /// <returns></returns>
        public bool ValidateHudPackage(JsonData jd)
        {
            return ValidateShowBuild(jd) || ValidateShowSmelt(jd);
        }

        public void Init()
        {
            // Unlike the one-shot handler in Show, this handler stays attached, so every bag
            // change re-evaluates all three hint states and pushes them. Each call to Init adds
            // another such handler.
            Singleton<PackageModel>.Instance.PackageDataChanged += () =>
            {

                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_PackageBtn.ToString(), ValidateHudPackage(null));
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_String.ToString(), ValidateShowBuild(null));
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_Smelt.ToString(), ValidateShowSmelt(null));
            };
        }

        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            UnityEngine.Object _obj = Resources.Load(prefabPath);
            GameObject _uiObj = UnityEngine.Object.Instantiate(_obj) as GameObject;
            if (parent != null)
            {
                // SetParent keeps the world position by default, so the local values are reset
                // afterwards to place the cell at the parent's origin with unit scale.
                _uiObj.transform.SetParent(parent.transform);
            }
            _uiObj.transform.localScale = Vector3.one;
            _uiObj.transform.localPosition = Vector3.zero;
            _uiObj.transform.localEulerAngles = Vector3.zero;
            _uiObj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return _uiObj;
        }

        /// <summary>  
        /// 删除预制体中所有的子节点  
        /// </summary>  
        /// <param name="parentGameObject"></param>  
        public void RemoveAllChild(GameObject parentGameObject)
        {
            // Destroy only takes effect at the end of the frame, so each child is detached first.
            // That lowers childCount so the loop ends, and it keeps the dying cells apart from the
            // ones created right after.
            while (parentGameObject.transform.childCount > 0)
            {
                Transform child = parentGameObject.transform.GetChild(0);
                child.SetParent(null);
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
    }
}

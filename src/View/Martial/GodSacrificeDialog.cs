/*
 * Runs a dialog that feeds sacrifice stones and equipment into a levelled entry to raise its
 * experience. Slots are filled one at a time through the bag picker or all at once with the fill
 * button. Each choice changes the static pending Exp, which Update shows as a second slider and a
 * coloured "+Exp" in the text. The sacrifice button posts the chosen user item ids, and
 * SetExpChange applies the server's addExp, carries overflow into the next level and reports the
 * result through the Init callback. The stone counters are static, seeded by a request in Init and
 * refreshed from the package after each sacrifice.
 */
namespace Galletor.Hunter.View.Martial
{
    using Galletor.Hunter.Framework;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Framework.Dialog;
    using Galletor.Hunter.Framework.Language;
    using Galletor.Hunter.Framework.Net;
    using Galletor.Hunter.Manager;
    using Galletor.Hunter.Model.Attribute;
    using Galletor.Hunter.Model.Package;
    using Galletor.Hunter.Model.User;
    using Galletor.Hunter.Controller.Package;
    using Galletor.Hunter.Util;
    using Galletor.Hunter.View.Activity;
    using DG.Tweening;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using Galletor.Hunter.Config;

    [RequirePrefab("GUI/Martial/GodSacrifactDialog")]
    public class GodSacrificeDialog : DialogBase
    {
        private PackageInfoVO _currentItem;
        /// <summary>
        /// Items picked for the next sacrifice, in slot order. Each stone is its own one-count
        /// entry, so several entries can share one userItemId.
        /// </summary>
        private List<PackageInfoVO> _chooseList = new List<PackageInfoVO>();
        private GodSacrificeVO _godSacriInfo;
        private int _godSacriExp;
        /// <summary>
        /// Given the current level data and the experience within that level after each sacrifice.
        /// </summary>
        private Action<GodSacrificeVO, int> _callback;
        public Text TopNameText;
        public Image GodStoneIcon;
        public Text DescText;
        public Text EffectText;
        public Slider ExpSlider;
        public Slider AddSlider;
        public Text ExpText;
        /// <summary>
        /// These counters are static, so they are shared by every dialog instance and kept between
        /// openings. ItemNum drops when a stone is chosen and rises when one is removed.
        /// </summary>
        private static int ItemNum;
        private static int FreeNum;
        public static int AllNum;
        /// <summary>
        /// Pending experience from the current choice: 1000 per stone, plus quality times level for
        /// each equipment item. Init, the fill button and a finished sacrifice reset it.
        /// </summary>
        public static int Exp;
        public int Count;
        public bool aa;
        public GameObject ItemGrid;
        public Button FullButton;
        public Button SacrificeButton;
        public Image image;

        /// <summary>
        /// Keeps only one fade cycle running. It is cleared when the fill starts fading out, and
        /// lkdasjfl sets it again after the fade back in, so the next Update can start another
        /// cycle.
        /// </summary>
        private bool enen = true;
        public void Update()
        {
            string str = string.Empty;
            // While something is pending, Update owns the add slider and the text. For example,
            // exp 400, pending 2000 and a requirement of 5000 give a slider value of 0.48 and the
            // text "400+2000/5000", with +2000 coloured.
            if (Exp != 0)
            {
                this.AddSlider.value = (((float)this._godSacriExp + Exp) / this._godSacriInfo.exp);
                if (enen)
                {
                    enen = false;
                    this.AddSlider.transform.Find("Fill Area").Find("Fill").GetComponent<Image>().DOFade(0.0f, 1).OnComplete(Onchangecolor);
                }
                str =this._godSacriExp.ToString();
                str += string.Format("<color=#00ff00>{0}</color>", "+" + Exp.ToString());
                str =str+ ("/" + this._godSacriInfo.exp.ToString());
                this.ExpText.text = str;
            }
        }
        public void Onchangecolor()
        {
            this.AddSlider.transform.Find("Fill Area").Find("Fill").GetComponent<Image>().DOFade(1f, 1).OnComplete(lkdasjfl);
        }
        public void lkdasjfl()
        {
            this.enen = true;
        }
        private void ShowSacriInfo()
        {
            this.TopNameText.text = string.Format("{0} <color=#57F10B>{1}级</color>", this._godSacriInfo.name, this._godSacriInfo.lv);
            this.GodStoneIcon.overrideSprite = Resources.Load<Sprite>("icon/Sacrifice/shenshi_" + this._godSacriInfo.data_type);

            // Levels below 1 show the icon with the grey material. Otherwise the material is
            // cleared, so a reused dialog does not keep the grey look.
            if(this._godSacriInfo.lv < 1)
            {
                Material mat = Resources.Load<Material>("Materials/Grey Material");
                this.GodStoneIcon.material =  mat;
            }
            else{
                this.GodStoneIcon.material = null;
            }

            print(_godSacriInfo.desc);
            // The description holds the literal two characters "/n", and these are turned into
            // real line breaks.
            this.DescText.text = _godSacriInfo.desc.Replace("/n", "\n");
            this.ExpSlider.value = (((float)this._godSacriExp) / this._godSacriInfo.exp);
            // The text is written here only when nothing is pending, because Update rewrites it
            // every frame otherwise.
            if (Exp == 0)
            {
                this.ExpText.text = this._godSacriExp + "/" + this._godSacriInfo.exp;
            }
        }
        public void Init(int sacriId, int exp, Action<GodSacrificeVO, int> callback)
        {
            // Pending exp is static and survives a previous opening, so it is cleared before
            // anything is drawn.
            Exp = 0;
            this._godSacriInfo = StaticHttpData.Instance.GetGodSacrificeById(sacriId);
            this._godSacriExp = exp;
            this._callback = callback;
            this._chooseList.Clear();
            this.ShowSacriInfo();
            this.SetAllGrid();
            this.FullButton.onClick.RemoveAllListeners();
            this.FullButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.FullBtnClick));
            this.SacrificeButton.onClick.RemoveAllListeners();
            this.SacrificeButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.SacrificeBtnClick));
            // One server value seeds all three stone counters. It arrives after the grid has
            // already been drawn from the package data.
            HTTP.JsonAct("?act=Equip.sacrificenumber", null, delegate (GameResponse ret)
            {
                ItemNum = (int)ret.data;
                FreeNum = (int)ret.data;
                AllNum = (int)ret.data;
            }, true, false);
        }

        private void SetAllGrid()
        {
            for (int i = 0; i < this.ItemGrid.transform.childCount; i++)
            {
                this.SetGridItem(i);
            }
        }

        private void SetGridItem(int i)
        {
            ItemIconView ItemGO = this.ItemGrid.transform.GetChild(i).GetComponent<ItemIconView>();
            // Slots past the chosen count show an add icon while candidates remain, and an empty
            // icon otherwise.
            if (_chooseList.Count <= i)
            {
                if (this.GetCanChooseList().Count > 0)
                {
                    ItemGO.InitAddIcon(SetItemClick);
                }
                else
                {
                    ItemGO.SetNoneIcon();
                }
            }
            else
            {
                PackageInfoVO chosen = _chooseList[i];
                // The removal callback takes back this item's exp, returns a stone to ItemNum,
                // turns the slot back into an add icon, and passes the callback's object on to
                // SetItemClick, which reopens the picker.
                ItemGO.Init(chosen, delegate (PackageInfoVO info, object obj2)
                {
                    if (chosen.itemId == ItemIdEnum.SacrificeItem)
                    {
                        Exp -= 1000;
                        ItemNum ++;
                    }
                    else
                    {
                        // Equipment is worth quality times level of the package item found by its
                        // itemId. For example, quality 3 and level 20 give 60.
                        Exp -= (PackageModel.Instance.GetItemByItemId(chosen.itemId).ItemVO.quality) * (PackageModel.Instance.GetItemByItemId(chosen.itemId).ItemVO.level);
                    }
                    this._chooseList.Remove(chosen);
                    ItemGO.InitAddIcon(SetItemClick);
                    this.ShowSacriInfo();
                    this.SetItemClick(obj2);
                },false);
            }
            // Stores the slot index on the icon. SetItemClick casts its argument to a grid child
            // index, so this index is what it needs to receive.
            ItemGO.SetExtraData(i);
        }

        /// <summary>
        /// Opens the bag picker for the grid child whose index is obj. If there are no candidates,
        /// the whole grid is redrawn, so add icons that can no longer be filled become empty icons.
        /// </summary>
        private void SetItemClick(object obj)
        {
            List<PackageInfoVO> list = this.GetCanChooseList();
            if (list.Count > 0)
            {

                DialogSystem.Instance.ShowBagWeaponList(list, delegate (PackageInfoVO choose)
                {
                    // Choosing a stone moves one stone out of ItemNum and adds 1000 pending exp.
                    if (choose.itemId == ItemIdEnum.SacrificeItem)
                    {
                        ItemNum --;
                        Exp += 1000;
                    }
                    else
                    {
                        Exp += (PackageModel.Instance.GetItemByItemId(choose.itemId).ItemVO.quality) * (PackageModel.Instance.GetItemByItemId(choose.itemId).ItemVO.level);
                    }
                    this._chooseList.Add(choose);
                    this.ShowSacriInfo();
                    // The chosen slot gets its own removal callback, which undoes this choice's
                    // exp and stone count and then reopens the picker.
                    this.ItemGrid.transform.GetChild(((int)obj)).GetComponent<ItemIconView>().Init(choose, delegate (PackageInfoVO info, object obj2)
                    {
                        ItemIconView ItemGO = this.ItemGrid.transform.GetChild(((int)obj)).GetComponent<ItemIconView>();
                        _chooseList.Remove(choose);
                        if (choose.itemId == ItemIdEnum.SacrificeItem)
                        {
                            ItemNum ++;
                            Exp -= 1000;
                        }
                        else
                        {
                            Exp -= (PackageModel.Instance.GetItemByItemId(choose.itemId).ItemVO.quality) * (PackageModel.Instance.GetItemByItemId(choose.itemId).ItemVO.level);
                        }
                        ItemGO.InitAddIcon(this.SetItemClick);
                        this.SetItemClick(obj2);
                    }, false);
                }
            );
            }
            else
            {
                this.SetAllGrid();
            }
            this.ShowSacriInfo();
        }

        /// <summary>
        /// Throws away the current choice and takes the first candidates, up to 12. Stones come
        /// first because GetCanChooseList lists them before equipment.
        /// </summary>
        private void FullBtnClick()
        {
            this._chooseList.Clear();
            Exp = 0;
            ItemNum = FreeNum;
            List<PackageInfoVO> list = this.GetCanChooseList();
            int num = list.Count > 12 ? 12 : GetCanChooseList().Count;
            for (int i = 0; i < num; i++)
            {
                this._chooseList.Add(list[i]);
                if (list[i].itemId == ItemIdEnum.SacrificeItem)
                {
                    Exp += 1000;
                }
                else
                {
                    Exp += (PackageModel.Instance.GetItemByItemId(list[i].itemId).ItemVO.quality) * (PackageModel.Instance.GetItemByItemId(list[i].itemId).ItemVO.level);
                }
            }
            this.ShowSacriInfo();
            // If nothing could be picked, the player is told through a localized confirm dialog.
            if (num == 0)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("GodSacrificeDialog", "fhtj"), null, null);
            }
            this.SetAllGrid();
            // ItemNum is FreeNum minus 12, floored at zero, whatever mix of items was picked. For
            // example, FreeNum 15 gives 3 and FreeNum 8 gives 0.
            if (ItemNum > 12)
            {
                ItemNum -= 12;
            }
            else
            {
                ItemNum = 0;
            }
        }

        private void SacrificeBtnClick()
        {
            WWWForm form = new WWWForm();
            form.AddField("id", this._godSacriInfo.id);
            // The chosen items are sent as one underscore-joined string built by GetSacriString.
            form.AddField("userItemIds", this.GetSacriString());
            HTTP.JsonAct("?act=Equip.sacrifice", form, delegate (GameResponse ret)
            {
                // The server reports the experience actually gained. This value, not the local
                // Exp, drives the level change.
                int i = (int)ret.data["addExp"];
                Exp = 0;
                this.SetExpChange(i);
                this._chooseList.Clear();
                this.SetAllGrid();
                // The stone stack count goes back to AllNum first. A packageChange in the response
                // then overrides it and reseeds all three counters from the package.
                PackageInfoVO itemByItemId = PackageModel.Instance.GetItemByItemId(ItemIdEnum.SacrificeItem);
                if (itemByItemId != null)
                {
                    PackageModel.Instance.GetItemByItemId(ItemIdEnum.SacrificeItem).num = AllNum;
                }
                if (ret.Data.Contains("packageChange"))
                {
                    PackageChangeVO changeVO = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(changeVO);
                    PackageInfoVO vo = PackageModel.Instance.GetItemByItemId(ItemIdEnum.SacrificeItem);
                    if (vo != null)
                    {
                        ItemNum = PackageModel.Instance.GetItemByItemId(ItemIdEnum.SacrificeItem).num;
                        AllNum = ItemNum;
                        FreeNum = ItemNum;
                    }
                }
                UnityEngine.Debug.Log(string.Concat(new object[] { "_godSacriExp=", this._godSacriExp, ",Exp=", Exp, ",_godSacriInfo.exp=", this._godSacriInfo.exp }));
            }, true, false);
        }

        private void SetExpChange(int addExp)
        {
            // Reaching the requirement on the final level (next_id 0) fills the slider and removes
            // the sacrifice listener, so the button stops working. Otherwise the overflow carries
            // into the next level: 4500 plus 1000 against 5000 leaves 500 on the next level, and
            // the slider animates to full, then to 500 over the new requirement. Only one level
            // step is taken per response.
            if ((this._godSacriExp + addExp) >= this._godSacriInfo.exp)
            {
                if (_godSacriInfo.next_id == 0)
                {
                    ExpSlider.DOValue(1f, 0.2f,false);
                    this.SacrificeButton.onClick.RemoveAllListeners();
                }
                else
                {
                    this._godSacriExp = (this._godSacriExp + addExp) - this._godSacriInfo.exp;
                    this._godSacriInfo = StaticHttpData.Instance.GetGodSacrificeById(this._godSacriInfo.next_id);
                    ExpSlider.DOValue(1f, 0.2f,false).OnComplete(() => { ExpSlider.DOValue((((float)this._godSacriExp) / this._godSacriInfo.exp), 0.2f,false); });
                }
                // Exp is already 0 here, so Update no longer touches the add slider and it has to
                // be cleared directly.
                AddSlider.value = 0;
            }
            else
            {
                this._godSacriExp += addExp;
                ExpSlider.DOValue((((float)this._godSacriExp) / this._godSacriInfo.exp), 0.4f,false);
            }
            ShowSacriInfo();
            this._callback(this._godSacriInfo, this._godSacriExp);
        }

        private string GetSacriString()
        {
            string str = string.Empty;
            foreach (PackageInfoVO info in this._chooseList)
            {
                str += info.userItemId + "_";
            }
            // Ids are joined with underscores and the trailing one is removed. Stones repeat their
            // stack's id, so two stones from stack 7 plus equipment 12 give "7_7_12". An empty
            // choice gives an empty string.
            return str.Length > 0 ? str.Substring(0, str.Length - 1) : str;
        }

        private List<PackageInfoVO> GetCanChooseList()
        {
            List<PackageInfoVO> list = new List<PackageInfoVO>();
            PackageInfoVO itemByItemId = PackageModel.Instance.GetItemByItemId(ItemIdEnum.SacrificeItem);
            if (itemByItemId != null)
            {
                // Stones already chosen are subtracted, so the picker offers only the remaining
                // ones. Each remaining stone becomes a new one-count entry that reuses the stack's
                // userItemId.
                int chosenStones = this._chooseList.FindAll(c => c.itemId == ItemIdEnum.SacrificeItem).Count;
                for (int i = 0; i < itemByItemId.num - chosenStones; i++)
                {
                    PackageInfoVO item = new PackageInfoVO();
                    item.itemId = ItemIdEnum.SacrificeItem;
                    item.num = 1;
                    item.userItemId = itemByItemId.userItemId;
                    list.Add(item);
                }
            }
            // Equipment candidates are quality-3 equipment items whose level is at or below the
            // player's level.
            List<PackageInfoVO> itemsByQuality = PackageModel.Instance.GetItemsByQuality(ItemType.Equipment, 3);
            List<PackageInfoVO> list3 = new List<PackageInfoVO>();
            foreach (PackageInfoVO item in itemsByQuality)
            {
                if (item.ItemVO.level <= UserModel.Instance.Level)
                {
                    list3.Add(item);
                }
            }
            list.AddRange(list3);
            foreach (PackageInfoVO item in this._chooseList)
            {
                // Chosen equipment is taken out of the candidates. Stones are skipped here because
                // they were already limited by count above.
                if (list.Contains(item)&&(item.itemId != ItemIdEnum.SacrificeItem))
                {
                    list.Remove(item);
                }
            }
            return list;
        }

        protected override void Awake()
        {
            isClickMaskClose = true;
            base.Awake();
            this.CachedTransform.Find("TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("martial", "godSacrifactTips");
            // Both button captions are sprites loaded from paths resolved through
            // ResourceManager.GetPath, not fixed resource paths.
            string path = ResourceManager.GetPath(false, true, "Martial/GodBody/zi-xianji");
            this.CachedTransform.Find("Btns/sacrifice_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Martial/GodBody/zi-ziyoutianchong");
            this.CachedTransform.Find("Btns/full_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}

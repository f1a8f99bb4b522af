/*
 * Shows a scrolling dialog of equipment items and reports the one the player taps. Each public
 * Init method fills the item source, which is either a list or a part-to-item dictionary of what
 * the user wears. It then turns on one of two panels, sets the title from the language table, and
 * calls ShowList and SetCloseBtn. ShowList binds scrolling to DoDealPosition, which creates row
 * prefabs lazily and keeps only about ten rows near the scroll position active. A tap reaches
 * ChooseItem, which passes the row's item to the stored callback, with its part on the dictionary
 * path, and then closes the dialog.
 */
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Galletor.Hunter.Controller.WeaponList
{
    [RequirePrefab("GUI/WeaponList/WeaponListView")]
    public class WeaponListView : DialogBase
    {
        /// <summary>
        /// Single-argument result handler, set by every Init method except InitAllWeaponList;
        /// ChooseItem uses it before callback2.
        /// </summary>
        private Action<PackageInfoVO> callback;
        /// <summary>
        /// Handler that also receives the equipment part; only InitAllWeaponList sets it, and
        /// ChooseItem uses it only when callback is null.
        /// </summary>
        private Action<EquipmentPart,PackageInfoVO> callback2;
        /// <summary>
        /// Items shown as rows when a list is the source; row i shows showList[i].
        /// </summary>
        private List<PackageInfoVO> showList = new List<PackageInfoVO>();
        /// <summary>
        /// Worn items keyed by part, filled by InitAllWeaponList; each shown Init method fills only
        /// one of showList and showDictionary.
        /// </summary>
        private Dictionary<EquipmentPart,PackageInfoVO> showDictionary = new Dictionary<EquipmentPart,PackageInfoVO>();
        /// <summary>
        /// Equipped item drawn by SetEquipNow, which reads it without a null check, so it must be
        /// set first.
        /// </summary>
        private PackageInfoVO EquipNow;
        /// <summary>
        /// Rows created so far, in data order, so PackageGameObjects[i] is the row for item i;
        /// scrolled-away rows are hidden, never destroyed.
        /// </summary>
        private List<GameObject> PackageGameObjects = new List<GameObject>();
        /// <summary>
        /// Grid that DoDealPosition measures and fills; ShowList sets it.
        /// </summary>
        private GameObject _currentGrid;
        /// <summary>
        /// Start of the active row window from the last DoDealPosition pass; -1 means no pass has
        /// run.
        /// </summary>
        private int _showIndex;
        /// <summary>
        /// Passed to each new row's SetWeapon; only the InitHasWeaponList panel sets it true.
        /// </summary>
        private bool _isEquip;

        public WeaponListView()
        {
    
        }
        /// <summary>
        /// Lists each item the user wears, one row per filled slot, and reports both the slot and
        /// the item through onChoose.
        /// </summary>
        public void InitAllWeaponList(AttrUserInfoVO User, Action<EquipmentPart,PackageInfoVO> onChoose)
        {
            Debug.Log("全部裝備列表");
            callback2 = onChoose;
            showDictionary=getUserEquipList(User);
            this.transform.Find("WeaponTips/forge_Choose").gameObject.SetActive(true);
            this.transform.Find("WeaponTips/TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("WeaponListView", "equip_list");
            GameObject _grid4 = transform.Find("WeaponTips/forge_Choose/ChooseForge/ScrollRect/Grid").gameObject;
            ShowList(_grid4,false);
            SetCloseBtn();
        }
        //某一部位已有装备列表
        public void InitWeaponList(PackageInfoVO[] ItemListAll, Action<PackageInfoVO> onChoose)
        {
            foreach (PackageInfoVO p in ItemListAll)
            {
                Debug.Log("某一特定部位裝備列表:" + p);
            }
            callback = onChoose;

            // Keeps only items of type 2 or 5; other types get no row.
            GetShowList(ItemListAll);
            this.transform.Find("WeaponTips/forge_Choose").gameObject.SetActive(true);
            this.transform.Find("WeaponTips/TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("WeaponListView", "equip_list");
            GameObject _grid = transform.Find("WeaponTips/forge_Choose/ChooseForge/ScrollRect/Grid").gameObject;
            ShowList(_grid,false);
            SetCloseBtn();
        }
        /// <summary>
        /// Like InitWeaponList, but on the Attr_Choose panel, which also shows _EquipNow at the
        /// top, and the rows are drawn with the equipped flag set.
        /// </summary>
        public void InitHasWeaponList(PackageInfoVO[] ItemListAll, PackageInfoVO _EquipNow, Action<PackageInfoVO> onChoose)
        {
            foreach (PackageInfoVO p in ItemListAll)
            {
                Debug.Log("InitHasWeaponList:" + p);
            }
            callback = onChoose;
            // SetEquipNow reads this field, so the assignment has to come before that call.
            EquipNow = _EquipNow;
            GetShowList(ItemListAll);
            this.transform.Find("WeaponTips/Attr_Choose").gameObject.SetActive(true);
            this.transform.Find("WeaponTips/TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("WeaponListView", "equip_list");
            SetEquipNow();
            GameObject _grid2 = transform.Find("WeaponTips/Attr_Choose/ChooseAttr/ScrollRect/Grid").gameObject;
            ShowList(_grid2,true);

            SetCloseBtn();

        }

        /// <summary>
        /// Shows the given items in the order received, with no type filter.
        /// </summary>
        public void InitEquipInBagList(List<PackageInfoVO> ChooseInfos, Action<PackageInfoVO> onChoose)
        {
            foreach (PackageInfoVO p in ChooseInfos)
            {
                Debug.Log("包内装备列表，从低到高排序:" + p);
            }
            callback = onChoose;
            // Stores the caller's list itself, not a copy, so the caller's later changes affect
            // rows that are built afterwards.
            showList = ChooseInfos;

            this.transform.Find("WeaponTips/forge_Choose").gameObject.SetActive(true);
            this.transform.Find("WeaponTips/TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("WeaponListView", "equip_list");
            GameObject _grid = transform.Find("WeaponTips/forge_Choose/ChooseForge/ScrollRect/Grid").gameObject;
            ShowList(_grid,false);
            SetCloseBtn();
        }

        /// <summary>
        /// Removing the old scroll listeners first keeps repeated calls from stacking
        /// DoDealPosition handlers.
        /// </summary>
        void ShowList(GameObject ListView,bool isEquip)
        {
            Debug.Log("显示列表:" + ListView+",是否显示装备:"+isEquip);
            _currentGrid = ListView;
            _isEquip = isEquip;
            // Resetting to -1 forces the next DoDealPosition pass to run, since that method
            // returns early when the new start equals the stored one and the start is never
            // negative.
            _showIndex = -1;
            ListView.transform.parent.GetComponent<ScrollRect>().onValueChanged.RemoveAllListeners();
            ListView.transform.parent.GetComponent<ScrollRect>().onValueChanged.AddListener(DoDealPosition);
            // Builds the rows for the top of the list before any scrolling happens.
            this.DoDealPosition(Vector2.zero);
            AddButtonEvent(ListView, ChooseItem);
        }


        /// <summary>
        /// Recomputes which rows are active from the grid's vertical offset; the ScrollRect value
        /// passed in is ignored.
        /// </summary>
        void DoDealPosition(Vector2 pos)
        {
            var height = this._currentGrid.transform.localPosition.y;
            var itemHeight =(int)_currentGrid.GetComponent<GridLayoutGroup>().cellSize.y + (int)_currentGrid.GetComponent<GridLayoutGroup>().spacing.y;
            // Example: cell height 100 and spacing 10 give itemHeight 110; an offset of 550 gives
            // ceil(5) = 5, and subtracting 4 starts the window at row 1, so four rows above the
            // view stay active.
            var showIndex = (int)Math.Ceiling(height / itemHeight);
            showIndex = showIndex - 4 > 0 ? showIndex - 4 : 0;
            // Nothing to do when the window has not moved by a whole row since the last pass.
            if (showIndex == this._showIndex)
                return;

            _showIndex = showIndex;
            // 最多显示10个
            var maxIndex = showList.Count + showDictionary.Count;
            // The window covers at most 10 rows and is cut at the total item count; with 25 items
            // and a start of 20, it ends at 25.
            maxIndex = showIndex + 10 < maxIndex ? showIndex + 10 : maxIndex;
            // Starting at the lower of the window start and the number of rows built means rows
            // skipped by a fast scroll are created first, which keeps list indices equal to item
            // indices.
            for (int i = Math.Min(showIndex, PackageGameObjects.Count); i < maxIndex; i++)
            {
                Debug.Log("showindex:" + showIndex + ",maxIndex:" + maxIndex);
                // An index past the rows built gets a new row; an existing row only has its
                // content child re-enabled.
                if (PackageGameObjects.Count <= i) 
                {
                    Debug.Log("count:"+PackageGameObjects.Count);
                    var obj = DisplayUtils.CreateUiToParent("GUI/WeaponList/WeaponDetail", _currentGrid.transform);
                    // List items fill rows from index 0; a dictionary entry is taken by position
                    // in its enumeration order and also tags the row with the part that ChooseItem
                    // reports.
                    if (i < showList.Count)
                    {
                        Debug.Log("i<showList.count");
                        obj.transform.GetChild(0).GetComponent<WeaponListDetail>().SetWeapon(showList[i], _isEquip);
                    }
                    else if (i < showDictionary.Count)
                    {
                        Debug.Log("i<showDictionary.Count");
                        obj.transform.GetChild(0).GetComponent<WeaponListDetail>().SetWeapon(showDictionary.ToList()[i].Value, _isEquip);
                        obj.transform.GetChild(0).GetComponent<WeaponListDetail>().type = showDictionary.ToList()[i].Key;
                    }

                    
                    // Rebinds every button under the grid so the new row's button also routes to
                    // ChooseItem.
                    AddButtonEvent(_currentGrid, ChooseItem);
                    PackageGameObjects.Add(obj);
                }
                else
                {
                    Debug.Log("else");
                    if (PackageGameObjects[i] != null)
                    {
                        PackageGameObjects[i].transform.GetChild(0).gameObject.SetActive(true);
                    }
                }
            }

            // 剩下需要下线
            for (int i = 0; i < showIndex; i++)
            {
                // Only the content child is disabled; the row object stays active, so the grid
                // keeps its cell and the scroll height does not change.
                if (PackageGameObjects.Count > i && PackageGameObjects[i] != null)
                {
                    PackageGameObjects[i].transform.GetChild(0).gameObject.SetActive(false);
                }
            }

            // Rows from the window end onward are hidden the same way.
            for (int i = showIndex + 10; i < showList.Count+showDictionary.Count; i++)
            {
                if (PackageGameObjects.Count > i && PackageGameObjects[i] != null)
                {
                    PackageGameObjects[i].transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Fills the top row with EquipNow: icon, level label, name with enhancement level, battle
        /// score from the static equip data, and a quality background.
        /// </summary>
        private void SetEquipNow()
        {
            var _equipNowOBJ = this.transform.Find("WeaponTips/Attr_Choose/EquipNow/WeaponDetail").gameObject;
            EquipVO equipe = Singleton<StaticHttpData>.Instance.GetEquip(EquipNow.itemId);
            var image = _equipNowOBJ.transform.Find("WeaponBack/Image").GetComponent<Image>();
            // An icon value of "0" falls back to the item_1 sprite.
            if (EquipNow.ItemVO.icon == "0")
            {
                image.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                image.overrideSprite = Resources.Load("icon/" + EquipNow.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            
            var _text = _equipNowOBJ.transform.Find("WeaponBack/Text").GetComponent<Text>();
            // Type 5 items label the level with 阶, and every other type uses 级.
            if (EquipNow.ItemVO.type == 5)
            {
                _text.text = string.Format("{0}阶", EquipNow.ItemVO.level);
            }
            else
            {
                _text.text = string.Format("{0}级", EquipNow.ItemVO.level);
            }

            var _name = _equipNowOBJ.transform.Find("WeaponName").GetComponent<Text>();
            _name.text = EquipNow.ItemVO.name + " +" + EquipNow.level;
            var _battle = _equipNowOBJ.transform.Find("Battle/BattleNum").GetComponent<Text>();
            _battle.text = BattleNum(equipe, EquipNow.level) + "";
            // An effect left from an earlier call is destroyed before reuse; otherwise one is
            // added, so qualities 3 to 5 always have a component to configure.
            var quality = _equipNowOBJ.transform.Find("WeaponBack").GetComponent<UIUVEffectItem>();
            if (quality != null)
            {
                quality.DestoryEffect();
            }
            else
            {
                quality = _equipNowOBJ.transform.Find("WeaponBack").gameObject.AddComponent<UIUVEffectItem>();
            }
            // Qualities 0 to 5 each pick a background sprite, and only 3, 4 and 5 also configure
            // the UV effect; any other value leaves the background sprite unchanged.
            switch (EquipNow.ItemVO.quality)
            {
                case 0:
                    _equipNowOBJ.transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    _equipNowOBJ.transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    _equipNowOBJ.transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    _equipNowOBJ.transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    quality.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 4:
                    _equipNowOBJ.transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    quality.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 5:
                    _equipNowOBJ.transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    quality.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25, 14, true, false);
                    break;
            }
        }

        /// <summary>
        /// Assigning onClick instead of adding to it means repeated Init calls leave a single close
        /// handler.
        /// </summary>
        void SetCloseBtn()
        {
            EventTriggerListener.Get(this.transform.Find("WeaponTips/btns/Close_Btn").gameObject).onClick = (go) =>
            {
                close();
            };
        }

        /// <summary>
        /// Reads the item from the nearest WeaponListDetail at or above the tapped object;
        /// callback2 also gets that row's part, and the dialog closes in every case, even when no
        /// handler is set.
        /// </summary>
        private void ChooseItem(GameObject o)
        {
            var weaponInfo = o.GetComponentInParent<WeaponListDetail>().WeaponInfo;
            
            if (callback != null)
            {
                callback.Invoke(weaponInfo);
            }
            else if (callback2 != null) {
                var type = o.GetComponentInParent<WeaponListDetail>().type;
                callback2.Invoke(type,weaponInfo);
            }
            close();
        }

        // 装备点击事件绑定
        /// <summary>
        /// 为 所有按钮添加事件
        /// </summary>
        /// <param name="ClickEvent">需要调用的方法</param>
        void AddButtonEvent(GameObject parent, Action<GameObject> ClickEvent)
        {
            // One shared event instance replaces the listeners on every button; its listener
            // passes to ClickEvent whatever object the EventSystem has selected when the click
            // fires.
            Button.ButtonClickedEvent Event = new Button.ButtonClickedEvent();
            Event.AddListener(delegate
            {
                ClickEvent(EventSystem.current.currentSelectedGameObject);
            });

            // The true argument includes buttons on hidden rows, so those rows still respond once
            // re-enabled.
            Button[] btns = (parent.transform).GetComponentsInChildren<Button>(true);

            foreach (Button b in btns)
            {
                b.onClick.RemoveAllListeners();
                b.onClick = Event;
            }
            btns = parent.transform.GetComponents<Button>();
            foreach (Button b in btns)
            {
                b.onClick = Event;
            }
        }

        /// <summary>
        /// Appends to showList without clearing it, so a second call adds more rows after those
        /// already listed.
        /// </summary>
        private void GetShowList(PackageInfoVO[] list)
        {
            foreach (PackageInfoVO _pInfo in list)
            {
                Debug.Log("获取需要显示的装备列表:" + _pInfo.ToString());
                if (_pInfo.ItemVO.type == 2 || _pInfo.ItemVO.type == 5)
                {
                    showList.Add(_pInfo);
                }
            }
        }

        /// <summary>
        /// Adds one entry per filled slot, in the order weapon, helmet, clothe, pant, shoe, belt,
        /// necklace, ring1, ring2, jade; empty slots are skipped.
        /// </summary>
        private Dictionary<EquipmentPart, PackageInfoVO> getUserEquipList(AttrUserInfoVO user)
        {
            Dictionary<EquipmentPart, PackageInfoVO> list = new Dictionary<EquipmentPart, PackageInfoVO>();
            if (user.equip.weapon!=null)
            {
                list.Add(EquipmentPart.weapon,user.equip.weapon);
            }
            if (user.equip.helmet != null)
            {
                list.Add(EquipmentPart.helmet, user.equip.helmet);
            }
            if (user.equip.clothe != null)
            {
                list.Add(EquipmentPart.clothe, user.equip.clothe);
            }
            if (user.equip.pant != null)
            {
                list.Add(EquipmentPart.pant, user.equip.pant);
            }
            if (user.equip.shoe != null)
            {
                list.Add(EquipmentPart.shoe, user.equip.shoe);
            }
            if (user.equip.belt != null)
            {
                list.Add(EquipmentPart.belt, user.equip.belt);
            }
            if (user.equip.necklace != null)
            {
                list.Add(EquipmentPart.necklace, user.equip.necklace);
            }
            if (user.equip.ring1 != null)
            {
                list.Add(EquipmentPart.ring1, user.equip.ring1);
            }
            if (user.equip.ring2 != null)
            {
                list.Add(EquipmentPart.ring2, user.equip.ring2);
            }
            if (user.equip.jade != null)
            {
                list.Add(EquipmentPart.jade, user.equip.jade);
            }
            return list;
        }

        /// <summary>
        /// Each stat gains a tenth of itself per enhancement level, with the bonus truncated to an
        /// int, and the stats are then weighted and summed. Example: attack 20, armor 10, other
        /// stats 0 and level 3 give 26 and 13, so the score is (26 + 13) × 15 = 585.
        /// </summary>
        public int BattleNum(EquipVO info, int level)
        {
            int hp = info.hp + (int)(info.hp * level * 0.1);
            int mp = info.mp + (int)(info.mp * level * 0.1);
            int attack = info.attack + (int)(info.attack * level * 0.1);
            int armor = info.armor + (int)(info.armor * level * 0.1);
            int hit = info.hit + (int)(info.hit * level * 0.1);
            int dodge = info.dodge + (int)(info.dodge * level * 0.1);
            int crit = info.crit + (int)(info.crit * level * 0.1);
            int uncrit = info.uncrit + (int)(info.uncrit * level * 0.1);
            return (int)(hp * 0.3 + mp
                + attack * 15 + armor * 15 + hit
                + dodge * 10 + crit * 2 + uncrit);
        }
    }

}

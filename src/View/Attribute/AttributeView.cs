/*
 * Drives a character screen with a top tab bar. The tabs are the player's equipment and stats
 * page, three ranked-item pages (eternal, mount, likewise) and a godhead page, and each draws its
 * model through a shared UI3DCamera. Show stores the AttrUserInfoVO and seeds the browsing
 * cursors, and OnStart wires the tab bar, the ten equipment slots and the buttons. Each tab change
 * then runs ShowChild, which activates one panel and hides the others. Equip, unload, forge and
 * best-equip actions go through EquipmentModel or ForgeController, and their callbacks reload
 * _data from UserModel and redraw. Godhead data arrives asynchronously from AttributeController
 * and is sorted and paged by index, while Update counts down a seal timer against server time; in
 * ShowOtherUser mode most handlers return early so the data can only be viewed.
 */
using UnityEngine;
using Galletor.Hunter.Controller.Attribute;

using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Global;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.Chat;
using Galletor.Hunter.Controller.Guide;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Command;
using Galletor.Hunter.Command.Enum;
using Galletor.Hunter.Command.Process;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Activity;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Galletor.Hunter.Platform;
using System.Linq;
using Galletor.Hunter.MotherShip.Controller;
using Galletor.Hunter.No7.Controller;
using Galletor.Hunter.Config;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.View.Shop;
using Galletor.Hunter.View.Equipment;
using Galletor.Hunter.Util.Analytics;
using Random = UnityEngine.Random;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.IO;
using Galletor.Framework.Log;
using DG.Tweening;
using Galletor.Hunter.Model.VO.Chat;
using Galletor.Hunter.Controller.Copy;
using Galletor.Hunter.Model.VO.Activity;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Attribute
{
    [RequirePrefab("GUI/Attribute/AttributeView")]
    public class AttributeView : SceneBase
    {
        /// <summary>
        /// Cached EquipmentModel singleton, used in OnClickEquip for the EquipmentByPart and
        /// CommendEquipmentsByPart checks and the EquipFixup calls; other methods reach the same
        /// model through Singleton&lt;EquipmentModel&gt;.Instance directly.
        /// </summary>
        private EquipmentModel _equipmentModel = Singleton<EquipmentModel>.Instance;
        /// <summary>
        /// Last displayed power per tab, indexed by (int)ArtifactType. OnStart puts the user's
        /// MilitaryPower plus reforgeNum * 10 in index 0 and the MilitaryPower of the owned
        /// likewise, eternal and mount items in indices 1 to 3. The godhead code writes its own
        /// index. SetPower, SetArtifactPower and SetGodHeadPower subtract the stored value from the
        /// new one to get the delta badge, then store the new value so the same change is not shown
        /// twice.
        /// </summary>
        int[] _typeNum = new int[5];
        /// <summary>
        /// The fixed order in which the best-equip chain visits slots; currentPartNum indexes it,
        /// and its length of ten decides when the chain ends.
        /// </summary>
        private EquipmentPart[] AllPartName = { EquipmentPart.helmet, EquipmentPart.clothe, EquipmentPart.pant, EquipmentPart.shoe, EquipmentPart.belt, EquipmentPart.necklace, EquipmentPart.ring1, EquipmentPart.ring2, EquipmentPart.jade, EquipmentPart.weapon };
        public UnityEngine.UI.Text Txt_Fighting;
        public UnityEngine.UI.Text Txt_Defense;
        public UnityEngine.UI.Text Txt_Life;
        /// <summary>
        /// Isv_power shows the current total, Isv_addPower the size of the last change. PlusNumGO
        /// is the badge holding them, with Front/Plus and Front/Reduce children toggled by the sign
        /// of the delta.
        /// </summary>
        public ImgStrView Isv_power;
        public GameObject PlusNumGO;
        public ImgStrView Isv_addPower;

        /// <summary>
        /// The three content panels: showAttribte, Tran_Artifact through ShowArtifact/HideArtifact
        /// and Tran_GodHead through ShowGodHead/HideGodHead switch them, and ShowChild and OnShow
        /// leave one of them active.
        /// </summary>
        public GameObject Tran_Attribute;
        public GameObject Tran_Artifact;
        public GameObject Tran_GodHead;

        /// <summary>
        /// Player bar (society, name, level, portrait, VIP) that Show activates only when the game
        /// status mode is ShowOtherUser.
        /// </summary>
        public GameObject GO_OtherUser;

        public Button Btn_Close;

        /// <summary>
        /// Tab bar whose SelectedIndex is cast straight to ArtifactType in OnStart and
        /// ValidateType, so the order of its tabs has to match the enum values.
        /// </summary>
        public SelectBar SB_TopBar;

        /// <summary>
        /// Read-only access to the data last passed to Show or SetData, or reloaded from UserModel
        /// after an equipment action.
        /// </summary>
        public AttrUserInfoVO Data
        {
            get
            {
                return _data;
            }
        }
        /// <summary>
        /// The tab type last set by Show or ShowChild; UpdateArtifact, CheckLRBtn and the power
        /// methods switch on it.
        /// </summary>
        public ArtifactType CurType
        {
            get
            {
                return _type;
            }
        }
        /// <summary>
        /// Show and SetData set it. OnStart, UpdateAttribte and the artifact code read _data.user
        /// and _data.equip without a null check, so it has to be set before the view starts and
        /// before any tab is drawn.
        /// </summary>
        private AttrUserInfoVO _data = null;        //服务器发过来的宝物数据 不需要初始化
        private ArtifactType _type;                 //宝物分类
        /// <summary>
        /// Set by SetGodHeadEquip to the slot it is filling; after UpdateGodHead it holds the last
        /// of the six godhead slots processed.
        /// </summary>
        private ItemIconView _itemPart;             //权杖 装备按钮
        //神格
        private int GodHeadViewPageIndex;
        /// <summary>
        /// The equipment slot clicked last, kept so that OnEquipTipsClick, which only receives the
        /// tips dialog's button, knows which slot to change, unload or forge.
        /// </summary>
        GameObject _currentClickGo = null;//过去的物体
        /// <summary>
        /// Cursor into AllPartName for the best-equip chain: 0 when idle, raised once per part, and
        /// reset to 0 after the tenth part.
        /// </summary>
        int currentPartNum = 0;
        //装备

        public AttrEquipItem helmet;
        public AttrEquipItem clothe;
        public AttrEquipItem pant;
        public AttrEquipItem shoe;
        public AttrEquipItem belt;
        public AttrEquipItem necklace;
        public AttrEquipItem ring1;
        public AttrEquipItem ring2;
        public AttrEquipItem jade;
        public AttrEquipItem weapon;
        private UI3DCamera _ui3dCamera;
        public Button TitleButton;
        public Button AdditionQualityBtn;
        public Button AdditionForgeBtn;
        public Button BestAttributeBtn;
        private bool _showUserInfo = false;
        /// <summary>
        /// Quality counters over the ten equipped items, filled by GetEquipAdd. They are
        /// cumulative: an item of quality 5 raises purple, gold and red. So purple &gt;= gold &gt;=
        /// red, and a value of 10 means every slot meets that tier.
        /// </summary>
        private int _qualityPurple = 0;
        private int _qualityGold = 0;
        private int _qualityRed = 0;
        /// <summary>
        /// Forge-level counters, cumulative in the same way: an item at level 35 raises
        /// _forgeAdd10, _forgeAdd20 and _forgeAdd30. A value of 10 means all ten slots are at or
        /// above that level.
        /// </summary>
        private int _forgeAdd10 = 0;
        private int _forgeAdd20 = 0;
        private int _forgeAdd30 = 0;
        private int _forgeAdd40 = 0;
        private int _forgeAdd50 = 0;
        private int _forgeAdd60 = 0;
        private int _forgeAdd70 = 0;
        private int _forgeAdd80 = 0;
        private int _forgeAdd90 = 0;
        private int _forgeAdd100 = 0;
        //宝物城
        public Image Img_ArtifactName;
        public Button Btn_Advance;
        public UVImage UVI_ArtifactAdvanceLevel;
        public Button ArtifactLeftBtn;
        public Button ArtifactRightBtn;
        public Button SkillBtn;
        public Image SkillImg;
        /// <summary>
        /// Browsing cursors holding the item id the artifact page is showing. Show and the artifact
        /// branch of ShowChild copy them from the owned ids in _data.user; the arrow buttons step
        /// them by one, so they can differ from what the player owns.
        /// </summary>
        private int currentEternal;//当前动画
        private int currentMount;
        private int currentLikewise;//兵器
        public Image p1, p2;
        public Button Pill1, Pill2;

        /// <summary>
        /// Number of pending badge-hide callbacks queued by SetArtifactPower; the badge hides only
        /// when the last one runs, so quick repeated changes do not hide it early.
        /// </summary>
        private int delayTime = 0;
        //神格
        private GodHeadVO _godHeadInfo;
        private List<GodHeadVO> _godheadList;
        public Image GodheadNameImg;
        public GameObject UnlockGO;
        public GameObject UseGO;

        public Image UnlockItemIcon;//解锁的神格材料按钮
        public UIUVEffectItem UnlockItemEffect;//解锁的神格材料的特效按钮
        public Button UnlockButton;//解锁神格
        public Button StarLevelUpButton;//神格激活改为神格升级
        public Button GodheadEquipBtn;
        public Button EvolutionButton;
        public GameObject GO_StarList;
        public UVImage UVI_GodHeadAdvanceLevel;
        public Button Godhead_LeftBtn;
        public Button Godhead_RightBtn;

        public ItemIconView GodHead_clothe;//衣服
        public ItemIconView GodHead_shoe;//鞋子
        public ItemIconView GodhHead_weapon;//武器
        public ItemIconView Godhead_helmet;//帽子
        public ItemIconView Godhead_ring;//戒指
        public ItemIconView Godhead_necklace;//项链
        public GameObject GodHeadTipsGO;
        public Text GodHeadTipsText;
        /// <summary>
        /// _serverTime is the server time at the last countdown redraw, used by Update to measure
        /// elapsed time. _cdTime is the seal time left: values of 1 or more drive Update,
        /// InitGodHeadView shows the unlock panel at 0, and UpdateGodHead sets -1 once the level
        /// passes 1.
        /// </summary>
        private long _serverTime;
        private int _cdTime;
        /// <summary>
        /// Latest package query for each godhead slot type, overwritten whenever SetGodHeadEquip or
        /// GodHeadEquipChange runs for that slot. They are static, so every instance shares them
        /// and other classes can read them without a reference to the view.
        /// </summary>
        public static List<PackageInfoVO> weaponList = new List<PackageInfoVO>();
        public static List<PackageInfoVO> clotheList = new List<PackageInfoVO>();
        public static List<PackageInfoVO> shoeList = new List<PackageInfoVO>();
        public static List<PackageInfoVO> helmetList = new List<PackageInfoVO>();
        public static List<PackageInfoVO> ringList = new List<PackageInfoVO>();
        public static List<PackageInfoVO> necklaceList = new List<PackageInfoVO>();
        /// <summary>
        /// Loads the localized label sprites and the advance-level texture through
        /// ResourceManager.GetPath and Resources.Load. Both level displays share one texture. Each
        /// Find uses a fixed hierarchy path, so renaming a prefab child makes Find return null and
        /// the next GetComponent call throws.
        /// </summary>
        protected override void Awake()
        {
            string vPath = ResourceManager.GetPath(false, true, "Attribute/advanceLevel");

            UVI_ArtifactAdvanceLevel.GetComponent<RawImage>().texture = Resources.Load<Texture>(vPath);
            UVI_GodHeadAdvanceLevel.GetComponent<RawImage>().texture = Resources.Load<Texture>(vPath);

            vPath = ResourceManager.GetPath(false, true, "Attribute/zi_jiefeng");
            CachedTransform.Find("Center/GodHead/UnlockGO/UnlockBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(vPath);

            vPath = ResourceManager.GetPath(false, true, "Attribute/zi_shenge");
            CachedTransform.Find("Top/Scroll/Grid/GodHeadBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(vPath);

            vPath = ResourceManager.GetPath(false, true, "Attribute/zi-zuoqi");
            CachedTransform.Find("Top/Scroll/Grid/MountBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(vPath);//坐骑

            vPath = ResourceManager.GetPath(false, true, "Attribute/zi-shuxing");
            CachedTransform.Find("Top/Scroll/Grid/AttributeBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(vPath);//属性


            vPath = ResourceManager.GetPath(false, true, "Attribute/zi-wuhun");
            CachedTransform.Find("Top/Scroll/Grid/EternalBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(vPath);//五魂

            vPath = ResourceManager.GetPath(false, true, "Attribute/zi-shenbing");
            CachedTransform.Find("Top/Scroll/Grid/ArtifactBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(vPath);//神兵

            vPath = ResourceManager.GetPath(false, true, "Attribute/zi-fanhui");
            CachedTransform.Find("OtherUser/Button/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(vPath);//返回

            vPath = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
            CachedTransform.Find("Pwoer/Label").GetComponent<Image>().sprite = Resources.Load<Sprite>(vPath);//变更战力

            vPath = ResourceManager.GetPath(false, true, "Martial/zi_shengxing");
            CachedTransform.Find("Center/GodHead/UseGO/Advance/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(vPath);//神格进阶按钮
        }

        /// <summary>
        /// Entry point for a fresh open. It stores the tab and data and copies the owned eternal,
        /// mount and likewise ids into the browsing cursors before base.Show, so the artifact pages
        /// open at the owned rank. It then greys the locked tabs and sets up the power label and
        /// the other-user bar.
        /// </summary>
        public void Show(ArtifactType type, AttrUserInfoVO data)
        {
            _type = type;
            _data = data;
            currentEternal = _data.user.eternal;
            currentMount = _data.user.mount;
            currentLikewise = _data.user.likewise;
            base.Show();
            SetTopBtn();
            // The top bar is turned on first and the godhead branch turns it off again, so any
            // non-godhead type leaves it visible even after a godhead visit.
            CachedTransform.Find("Top").gameObject.SetActive(true);
            if (type == ArtifactType.godhead)
            {
                // The godhead tab uses a different power label sprite and hides the Fire effect;
                // the user tab restores the total-power label and the effect.
                string vPath = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zhanli");
                CachedTransform.Find("Pwoer/Label").GetComponent<Image>().sprite = Resources.Load<Sprite>(vPath);//变更战力
                CachedTransform.Find("Pwoer/Fire").gameObject.SetActive(false);
                CachedTransform.Find("Top").gameObject.SetActive(false);
            }
            else if (type == ArtifactType.user)
            {
                string vPath = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
                CachedTransform.Find("Pwoer/Label").GetComponent<Image>().sprite = Resources.Load<Sprite>(vPath);//变更战力
                CachedTransform.Find("Pwoer/Fire").gameObject.SetActive(true);
            }
            if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                GO_OtherUser.SetActive(true);
                Transform trans = GO_OtherUser.transform;
                string sociatyName = _data.user.sociatyName;
                // An empty society name shows the localized "no society" text, wrapped in the same
                // brackets as a real name.
                trans.Find("PlayerBar/Society").GetComponent<Text>().text = sociatyName == string.Empty ? "【" + Singleton<LanguageSystem>.Instance.getText("common", "no society") + "】" : "【" + sociatyName + "】";
                trans.Find("PlayerBar/Name").GetComponent<Text>().text = _data.user.name;
                trans.Find("PlayerBar/Level").GetComponent<Text>().text = string.Format("{0}级", _data.user.lv);
                string vPath = string.Empty;
                // Portrait by sex code: 1, 2 and 3 pick their icons, and any other value falls
                // back to the man icon.
                switch (_data.user.sex)
                {
                    case 1: vPath = "icon/man_74"; break;
                    case 2: vPath = "icon/woman_74"; break;
                    case 3: vPath = "icon/barbarian_74"; break;
                    default:
                        vPath = "icon/man_74"; break;
                }
                trans.Find("PlayerBar/Photo/Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(vPath);
                trans.Find("PlayerBar/Vip/Num").GetComponent<ImgStrView>().SetValue(_data.user.viplv);
            }
            else
            {
                GO_OtherUser.SetActive(false);
            }
        }
        /// <summary>
        /// Replaces the stored data without redrawing anything; the caller has to trigger a refresh
        /// for the new values to show.
        /// </summary>
        public void SetData(AttrUserInfoVO data)
        {
            _data = data;
        }
        /// <summary>
        /// Runs on every tab change from SB_TopBar. It activates the panel for the type and hides
        /// the others, and each branch redraws its own content. Only the artifact branch resets the
        /// browsing cursors, so going back to an artifact tab always starts at the owned rank.
        /// </summary>
        public void ShowChild(ArtifactType type)
        {
            _type = type;
            CachedTransform.Find("Top").gameObject.SetActive(true);
            if (type == ArtifactType.godhead)
            {
                string vPath = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zhanli");
                CachedTransform.Find("Pwoer/Label").GetComponent<Image>().sprite = Resources.Load<Sprite>(vPath);//变更战力
                CachedTransform.Find("Pwoer/Fire").gameObject.SetActive(false);
                CachedTransform.Find("Top").gameObject.SetActive(false);
            }
            else if (type == ArtifactType.user)
            {
                string vPath = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
                CachedTransform.Find("Pwoer/Label").GetComponent<Image>().sprite = Resources.Load<Sprite>(vPath);//变更战力
                CachedTransform.Find("Pwoer/Fire").gameObject.SetActive(true);
            }
            if (type == ArtifactType.user)
            {
                showAttribte(true);
                HideArtifact();
                HideGodHead();
            }
            else if (type == ArtifactType.godhead)
            {
                // The godhead branch hides the top bar again; this repeats the earlier step inside
                // the same case.
                CachedTransform.Find("Top").gameObject.SetActive(false);
                showAttribte(false);
                HideArtifact();
                // The godhead list is fetched asynchronously. If the user data has no godhead yet,
                // the callback takes the controller's current one. It then sorts the list and
                // shows the first entry, which is the fighting godhead when one is set;
                // ShowGodHead sorts the array again and resets the page index to 0.
                AttributeController.Instance.RequestAllGodHeadInfo((vArr) =>
                {
                    if (_data.godHoodInfo == null)
                    {
                        _data.godHoodInfo = GodHeadController.Instance.GodHead;
                    }

                    List<GodHeadVO> sortList = SortGodHead(vArr);//排序神格

                    ShowGodHead(sortList[0], vArr, 1);
                    // Writes each godhead's id and its six equipped items to the Unity log; it
                    // changes no state.
                    for (int i = 0; i < vArr.Length; i++)
                    {
                        Debug.Log("神格:" + (vArr[i].godHood.ini_id) + " ,装备weapon:" + (vArr[i].equip.weapon) + " ,装备clothe:" + (vArr[i].equip.clothe) + " ,装备shoe:" + (vArr[i].equip.shoe) + " ,装备ring:" + (vArr[i].equip.ring) + " ,装备necklace:" + (vArr[i].equip.necklace) + " ,装备helmet:" + (vArr[i].equip.helmet));
                    }
                });
            }
            else
            {
                currentEternal = _data.user.eternal;
                currentMount = _data.user.mount;
                currentLikewise = _data.user.likewise;
                ShowArtifact();
                HideGodHead();
                showAttribte(false);
            }
            // Every tab change ends by closing the stats popup and re-arming the toggle, so a
            // popup from the previous tab never stays open.
            HideUserInfo();
        }

        /// <summary>
        /// Hook for SB_TopBar.ValidateAction. Returning false keeps the tab from switching after a
        /// dialog names the system and its unlock level. Only likewise, eternal (via the Understand
        /// module) and mount are level-gated; other types always pass. For example, at level 20
        /// with unlock_lv 30 the mount tab is refused.
        /// </summary>
        bool ValidateType(int index)
        {
            int lv = _data.user.lv;
            ArtifactType type = (ArtifactType)index;
            if (type == ArtifactType.likewise)
            {
                var unlock = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Likewise);
                if (lv < unlock.unlock_lv) 
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "lock system tips", unlock.system, unlock.unlock_lv));
                    return false;
                }
            }
            else if (type == ArtifactType.eternal)
            {
                var unlock = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Understand);
                if (lv < unlock.unlock_lv)
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "lock system tips", unlock.system, unlock.unlock_lv));
                    return false;
                }
                
            }
            else if (type == ArtifactType.mount)
            {
                var unlock = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Mount);
                if (lv < unlock.unlock_lv)
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "lock system tips", unlock.system, unlock.unlock_lv));
                    return false;
                }
                
            }
            return true;
        }
        /// <summary>
        /// One-time wiring after the data is set. A tab change calls ShowChild, tab validation goes
        /// through ValidateType, and each slot click goes to EquipClick. Assigning onClick with =
        /// replaces any earlier handler, so the wiring does not stack. The power baselines in
        /// _typeNum are then seeded for later delta badges.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            SB_TopBar.Init();
            SB_TopBar.SelectedChanged += () =>
            {
                ShowChild((ArtifactType)SB_TopBar.SelectedIndex);
            };
            SB_TopBar.ValidateAction += ValidateType;
            AttrEquipItem[] a = { helmet, clothe, pant, shoe, belt, necklace, ring1, ring2, jade, weapon };
            for (int i = 0; i < a.Length; i++)
            {
                EventTriggerListener.Get(a[i].gameObject).onClick = EquipClick;
            }
            // Looked up once from the scene; ShowRoleCamera, UpdateArtifact and ShowGodHead use it
            // without a null check.
            _ui3dCamera = FindObjectOfType<UI3DCamera>();//查找组件！
            EventTriggerListener.Get(AdditionQualityBtn.gameObject).onClick = go =>
            {
                // Mode 1 of the addition dialog gets the three quality counters padded with zeros;
                // mode 2 gets all ten forge counters. Both read the values from the last
                // CheckAddition.
                DialogSystem.Instance.ShowAttrAdditionDialog(1, _qualityPurple, _qualityGold, _qualityRed, 0, 0, 0, 0, 0, 0, 0);
            };
            EventTriggerListener.Get(AdditionForgeBtn.gameObject).onClick = go =>
            {
                DialogSystem.Instance.ShowAttrAdditionDialog(2, _forgeAdd10, _forgeAdd20, _forgeAdd30, _forgeAdd40, _forgeAdd50, _forgeAdd60, _forgeAdd70, _forgeAdd80, _forgeAdd90, _forgeAdd100);
            };
            // Example: MilitaryPower 5000 and reforgeNum 3 give a baseline of 5030 in index 0.
            // SetPower later shows the same sum, so a later refresh with unchanged data gives a
            // delta of zero and no badge.
            Isv_power.SetValue(_data.user.MilitaryPower, true);
            _typeNum[0] = _data.user.MilitaryPower + _data.equip.reforgeNum * 10;
            // An id of 0 means the item is not owned, and that slot is left at 0.
            if (_data.user.likewise != 0)
            {
                _typeNum[1] = Singleton<StaticHttpData>.Instance.GetArtifact(_data.user.likewise).MilitaryPower;
            }
            if (_data.user.eternal != 0)
            {
                _typeNum[2] = Singleton<StaticHttpData>.Instance.GetArtifact(_data.user.eternal).MilitaryPower;
            }
            if (_data.user.mount != 0)
            {
                _typeNum[3] = Singleton<StaticHttpData>.Instance.GetArtifact(_data.user.mount).MilitaryPower;
            }
            TitleButton.onClick.AddListener(TitleClick);
            BestAttributeBtn.onClick.AddListener(SetEquipBestAttri);
            // Fills the unlock hint with a day count of 2; InitGodHeadView later overwrites this
            // text with getReplaceTxt, which passes no number.
            int sealDay = 2;
            transform.Find("Center/GodHead/UnlockGO/UnlockInfo/Text").GetComponent<Text>().text = string.Format(Singleton<LanguageSystem>.Instance.getText("GodHeadView", "unlockInfo"), sealDay);

            // Localized captions for the stat labels on the bottom bar and in the stats popup; the
            // values are written later by UpdateAttribte and ShowUserInfo.
            transform.Find("Bottom/Fighting/Intro/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute", "fightingIntro");
            transform.Find("Bottom/Defense/Intro/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute", "defenseIntro");
            transform.Find("Bottom/Life/Intro/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute", "lifeIntro");
            transform.Find("UserDetailInfo/Left/Uncrit").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "uncrit");
            transform.Find("UserDetailInfo/Left/Crit").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "crit");
            transform.Find("UserDetailInfo/Left/Dodge").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "dodge");
            transform.Find("UserDetailInfo/Left/Hit").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "hit");
            transform.Find("UserDetailInfo/Left/Def").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "armor");
            transform.Find("UserDetailInfo/Left/Atk").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "attack");
            transform.Find("UserDetailInfo/Left/Mp").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "mp");
            transform.Find("UserDetailInfo/Left/Hp").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "hp");
            transform.Find("UserDetailInfo/Left/Exp").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "exp");
        }

        /// <summary>
        /// Greys the ArtifactBtn (likewise), EternalBtn (Understand module) and MountBtn tabs when
        /// the user's level is below each unlock level, by putting the grey material on their Bg,
        /// Image and Text images. Setting material to null restores the default. The tabs stay
        /// clickable; ValidateType is what blocks them.
        /// </summary>
        private void SetTopBtn()
        {
            int userLv = _data.user.lv;
            var unlockLikewiseSys = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Likewise);
            if (userLv < unlockLikewiseSys.unlock_lv)
            {
                Transform likewiseBtn = SB_TopBar.transform.Find("ArtifactBtn");
                var material = Resources.Load<Material>("Materials/Grey Material");
                likewiseBtn.Find("Bg").GetComponent<Image>().material = material;
                likewiseBtn.Find("Image").GetComponent<Image>().material = material;
                likewiseBtn.Find("Text").GetComponent<Image>().material = material;

            }
            else
            {
                Transform likewiseBtn = SB_TopBar.transform.Find("ArtifactBtn");
                likewiseBtn.Find("Bg").GetComponent<Image>().material = null;
                likewiseBtn.Find("Image").GetComponent<Image>().material = null;
                likewiseBtn.Find("Text").GetComponent<Image>().material = null;
            }

            var unlockEternalSys = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Understand);
            if (userLv < unlockEternalSys.unlock_lv)
            {
                Transform eternalBtn = SB_TopBar.transform.Find("EternalBtn");
                var material = Resources.Load<Material>("Materials/Grey Material");
                eternalBtn.Find("Bg").GetComponent<Image>().material = material;
                eternalBtn.Find("Image").GetComponent<Image>().material = material;
                eternalBtn.Find("Text").GetComponent<Image>().material = material;
            }
            else
            {
                Transform eternalBtn = SB_TopBar.transform.Find("EternalBtn");
                eternalBtn.Find("Bg").GetComponent<Image>().material = null;
                eternalBtn.Find("Image").GetComponent<Image>().material = null;
                eternalBtn.Find("Text").GetComponent<Image>().material = null;
            }

            var unlockMountSys = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Mount);
            if (userLv < unlockMountSys.unlock_lv)
            {
                Transform mountBtn = SB_TopBar.transform.Find("MountBtn");
                var material = Resources.Load<Material>("Materials/Grey Material");
                mountBtn.Find("Bg").GetComponent<Image>().material = material;
                mountBtn.Find("Image").GetComponent<Image>().material = material;
                mountBtn.Find("Text").GetComponent<Image>().material = material;
            }
            else
            {
                Transform mountBtn = SB_TopBar.transform.Find("MountBtn");
                mountBtn.Find("Bg").GetComponent<Image>().material = null;
                mountBtn.Find("Image").GetComponent<Image>().material = null;
                mountBtn.Find("Text").GetComponent<Image>().material = null;
            }
        }
        /// <summary>
        /// Title changes apply only to the local player. After the title dialog's callback, the
        /// data is reloaded from UserModel and UpdateAttribte redraws everything, which includes
        /// SetTitle for the new title.
        /// </summary>
        private void TitleClick()
        {
            if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                return;
            }
            DialogSystem.Instance.ShowTitleDialog((i) =>
            {
                _data = Singleton<UserModel>.Instance.AttrUserInfoVO;
                UpdateAttribte();
            });
        }
        /// <summary>
        /// Handles a click on one of the ten slots. The GameObject's name is the key into
        /// EquipmentPartEntity.Entitys, so slot objects must keep those names. An empty slot goes
        /// straight to the selection dialog. A filled slot opens the item tips, whose buttons come
        /// back through OnEquipTipsClick.
        /// </summary>
        private void EquipClick(GameObject go)
        {
            if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                return;
            }
            _currentClickGo = go;//取留！一遍有装备的时候可以点击查看装备
            EquipmentPart part = EquipmentPartEntity.Entitys[go.name].Part;
            AttrEquipItem item = go.GetComponent<AttrEquipItem>();
            PackageInfoVO packInfo = item.GetData();
            if (packInfo == null)
            {
                OnClickEquip(_currentClickGo);
            }
            else
            {
                AudioManager.Instance.PlayClick();
                // The tips state is 2 when a recommended item exists for the part and its ItemId
                // differs from the equipped one, and 0 otherwise.
                int state = 0;
                if (Singleton<EquipmentModel>.Instance.CommendEquipmentsByPart(part) != null)
                {
                    if (Singleton<EquipmentModel>.Instance.CommendEquipmentsByPart(part).ItemId != packInfo.itemId)
                    {
                        state = 2;
                    }
                }
                PropsController.PropsButton buttonType = MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser ? PropsController.PropsButton.NullBtn : PropsController.PropsButton.AttrUser;

                DialogSystem.Instance.ShowItemTipsDialog(packInfo, OnEquipTipsClick, buttonType, null, state);
            }
        }
        /// <summary>
        /// Dispatches on the name of the tips dialog button, so the names must match change_Btn,
        /// disboard_Btn and forge_Btn exactly; any other name does nothing. It acts on the slot
        /// stored in _currentClickGo.
        /// </summary>
        public void OnEquipTipsClick(GameObject go)
        {
            switch (go.name)
            {
                case "change_Btn":
                    OnClickEquip(_currentClickGo);
                    break;
                case "disboard_Btn":
                    UnloadEquip(_currentClickGo);
                    break;
                case "forge_Btn":
                    OnForgeEquip(_currentClickGo);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Opens the equipment chooser only when the part has an equipped item or a recommended
        /// one; otherwise the click does nothing. The click sound plays here only when the slot is
        /// empty, because a filled slot already played it in EquipClick. After EquipFixup confirms,
        /// _data is reloaded and the screen redrawn.
        /// </summary>
        private void OnClickEquip(GameObject go)
        {
            Debug.Log("go" + go);
            EquipmentPart part = EquipmentPartEntity.Entitys[go.name].Part;
            Debug.Log("part:" + part + " go.name:" + go.name);
            if (_equipmentModel.EquipmentByPart(part) != null || _equipmentModel.CommendEquipmentsByPart(part) != null)//更换装备弹二级窗口
            {
                EquipmentVO curEquipVO = Singleton<EquipmentModel>.Instance.EquipmentByPart(part);//当前装备
                if (curEquipVO == null)//推荐装备点击时播放点击音效
                {
                    AudioManager.Instance.PlayClick();
                }
                DialogSystem.Instance.Show(EquipmentDialog.CreateEquip(part, (vo) =>
                {
                    _equipmentModel.EquipFixup(part, vo.ItemId, vo.UserItemId, () =>
                    {
                        _data = Singleton<UserModel>.Instance.AttrUserInfoVO;
                        //显示装备属性
                        UpdateAttribte();
                    });
                }));
            }
        }

        /// <summary>
        /// Sends the godhead slot name, godhead id and item to ForgeController; SetGodHeadEquip
        /// calls it from the forge button of a filled slot.
        /// </summary>
        public void GodHeadForgeEquip(string sPos, int ini_id, PackageInfoVO ItemInfo)
        {
            Debug.Log(ini_id + " 点击了锻造神格装备按钮" + sPos);
            ForgeController.Instance.GodHeadAdvanceChooseEndView(sPos, ini_id, ItemInfo);
        }
        /// <summary>
        /// 点击锻造按钮
        /// </summary>
        private void OnForgeEquip(GameObject go)
        {
            // Resolves the part from the slot name and opens the forge flow for the equipped
            // package entry that UserModel holds for that part, with 0 as the last argument.
            EquipmentPart part = EquipmentPartEntity.Entitys[go.name].Part;
            EquipmentVO curEquipVO = Singleton<EquipmentModel>.Instance.EquipmentByPart(part);//当前装备
            PackageInfoVO equip = Singleton<UserModel>.Instance.GetUserEquipmentPackageInfoVO(part);
            ForgeController.Instance.StrengChooseEndView(part, equip, 0);
        }

        /// <summary>
        /// 卸载装备
        /// </summary>
        private void UnloadEquip(GameObject go)
        {
            // Unloads the part through EquipmentModel; the callback reloads _data from UserModel
            // and redraws so the slot and power badge update.
            EquipmentPart part = EquipmentPartEntity.Entitys[go.name].Part;
            Singleton<EquipmentModel>.Instance.UnloadEquip(part, () =>
            {
                _data = Singleton<UserModel>.Instance.AttrUserInfoVO;
                UpdateAttribte();
            });
        }
        #region 一键镶嵌装备
        /// <summary>
        /// Best-equip chain, one part per call. While the cursor is below ten it advances and
        /// handles AllPartName[cursor - 1]. EquipBestAttri calls back here either at once or after
        /// its EquipFixup completes, so parts are equipped one after another in array order. The
        /// eleventh call reloads the data, redraws once and resets the cursor to 0.
        /// </summary>
        private void SetEquipBestAttri()
        {
            if (currentPartNum < AllPartName.Length)
            {
                currentPartNum++;
                EquipBestAttri(AllPartName[currentPartNum - 1]);
            }
            else
            {
                _data = Singleton<UserModel>.Instance.AttrUserInfoVO;
                UpdateAttribte();
                currentPartNum = 0;
            }
        }

        /// <summary>
        /// Equips the recommended item when the part is empty or the recommended UserItemId differs
        /// from the equipped one. The early return matters: without it the chain would advance
        /// twice, once now and once in the EquipFixup callback.
        /// </summary>
        private void EquipBestAttri(EquipmentPart part)
        {
            EquipmentVO commendEqVo = Singleton<EquipmentModel>.Instance.CommendEquipmentsByPart(part);//推荐装备
            EquipmentVO curEquipVO = Singleton<EquipmentModel>.Instance.EquipmentByPart(part);//当前装备
            if (commendEqVo != null)
            {
                if (curEquipVO == null || commendEqVo.UserItemId != curEquipVO.UserItemId)
                {
                    _equipmentModel.EquipFixup(part, commendEqVo.ItemId, commendEqVo.UserItemId, () =>
                    {
                        SetEquipBestAttri();
                    });
                    return;
                }
            }
            SetEquipBestAttri();
        }
        #endregion
        /// <summary>
        /// On each show, the tab bar index is synced to the stored type; godhead is skipped because
        /// that tab bar is hidden. The matching panel is then drawn. For godhead, a controller
        /// godhead with ini_id 0 means none was picked, so the first entry of the unsorted array is
        /// shown. A null controller godhead reaches ShowGodHead, which logs an error and returns.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();
            if (_type != ArtifactType.godhead)
            {
                SB_TopBar.SelectedIndex = (int)_type;
            }
            if (_type == ArtifactType.user)
            {
                HideArtifact();
                HideGodHead();
                showAttribte(true);
            }
            else if (_type == ArtifactType.godhead)
            {
                HideArtifact();
                showAttribte(false);
                AttributeController.Instance.RequestAllGodHeadInfo((vArr) =>
                {
                    if (GodHeadController.Instance.GodHead != null && GodHeadController.Instance.GodHead.godHood.ini_id == 0)
                    {

                        ShowGodHead(vArr[0], vArr, 1);
                    }
                    else
                    {
                        ShowGodHead(GodHeadController.Instance.GodHead, vArr, 1);
                    }
                });

            }
            else
            {
                ShowArtifact();
            }
            HideUserInfo();
        }

        /// <summary>
        /// Removes the role, the godhead model and the artifact model this view placed in the 3D
        /// camera so they do not stay visible behind other screens.
        /// </summary>
        protected override void OnHide()
        {
            base.OnHide();
            HideRoleCamera();
            DestoryArtifact();

        }


        #region 宝物
        /// <summary>
        /// Showing the stats panel redraws the data and puts the role back in the 3D camera; hiding
        /// it only removes the role and godhead models.
        /// </summary>
        public void showAttribte(bool show)
        {
            if (show)
            {
                UpdateAttribte();
                ShowRoleCamera();
            }
            else
            {
                HideRoleCamera();
            }
            Tran_Attribute.SetActive(show);
        }
        /// <summary>
        /// Toggle for the stats popup opened by clicking the role. When _showUserInfo is false the
        /// popup is open and the click closes it. When true, the popup opens unless any dialog sits
        /// under Canvas/DialogLayer. It scales in from 0.1 to 1 over 0.1 with DOTween, and the
        /// experience line shows current exp over the level's required exp.
        /// </summary>
        public void ShowUserInfo()
        {
            if (!_showUserInfo)
            {
                HideUserInfo();
                return;
            }
            GameObject dialoglayer = GameObject.Find("Canvas/DialogLayer");
            if (dialoglayer.transform.childCount > 0)
            {
                return;
            }
            _showUserInfo = false;
            transform.Find("UserDetailInfo").localScale = new Vector3(0.1f, 0.1f);
            transform.Find("UserDetailInfo").gameObject.SetActive(true);
            transform.Find("UserDetailInfo").DOScale(Vector3.one, 0.1f);
            Transform right = transform.Find("UserDetailInfo/Right");
            right.Find("Exp").GetComponent<Text>().text = _data.user.exp + "/" + Singleton<StaticHttpData>.Instance.GetRoleExp(_data.user.lv);
            right.Find("Hp").GetComponent<Text>().text = _data.user.hp.ToString();
            right.Find("Mp").GetComponent<Text>().text = _data.user.mp.ToString();
            right.Find("Atk").GetComponent<Text>().text = _data.user.attack.ToString();
            right.Find("Def").GetComponent<Text>().text = _data.user.armor.ToString();
            right.Find("Hit").GetComponent<Text>().text = _data.user.hit.ToString();
            right.Find("Dodge").GetComponent<Text>().text = _data.user.dodge.ToString();
            right.Find("Crit").GetComponent<Text>().text = _data.user.crit.ToString();
            right.Find("Uncrit").GetComponent<Text>().text = _data.user.uncrit.ToString();
        }

        /// <summary>
        /// Counters must be zeroed first because GetEquipAdd only adds. After counting the ten
        /// slots, the button greying, the light colour and the best-equip button are updated from
        /// the fresh totals.
        /// </summary>
        private void CheckAddition()
        {
            _qualityPurple = 0;
            _qualityGold = 0;
            _qualityRed = 0;
            _forgeAdd10 = 0;
            _forgeAdd20 = 0;
            _forgeAdd30 = 0;
            _forgeAdd40 = 0;
            _forgeAdd50 = 0;
            _forgeAdd60 = 0;
            _forgeAdd70 = 0;
            _forgeAdd80 = 0;
            _forgeAdd90 = 0;
            _forgeAdd100 = 0;

            GetEquipAdd(_data.equip.belt);
            GetEquipAdd(_data.equip.clothe);
            GetEquipAdd(_data.equip.helmet);
            GetEquipAdd(_data.equip.jade);
            GetEquipAdd(_data.equip.necklace);
            GetEquipAdd(_data.equip.pant);
            GetEquipAdd(_data.equip.ring1);
            GetEquipAdd(_data.equip.ring2);
            GetEquipAdd(_data.equip.shoe);
            GetEquipAdd(_data.equip.weapon);

            SetAdditonIcon();
            SetEquipLight();
            SetBestAtrriButton();
        }

        /// <summary>
        /// The best-equip button shows only when the controller's showBestAttriBtn flag is set and
        /// the screen is not showing another player.
        /// </summary>
        private void SetBestAtrriButton()
        {
            if (AttributeController.Instance.showBestAttriBtn && MpassportController.Instance().CurGameStatusMode != GameStatusMode.ShowOtherUser)
            {
                BestAttributeBtn.gameObject.SetActive(true);
            }
            else
            {
                BestAttributeBtn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Adds one item to the cumulative counters; null means an empty slot and counts nothing.
        /// Qualities below 3 and levels below 10 add nothing. For example, quality 4 at level 35
        /// adds one to purple, gold, _forgeAdd10, _forgeAdd20 and _forgeAdd30. Level 100 or more
        /// adds to all ten forge counters.
        /// </summary>
        private void GetEquipAdd(PackageInfoVO EquipNow)
        {
            if (EquipNow == null)//装备未镶嵌 直接return
            {
                return;
            }
            if (EquipNow.EquipmentVO.Quality == 3)
            {
                _qualityPurple += 1;
            }
            else if (EquipNow.EquipmentVO.Quality == 4)
            {
                _qualityPurple += 1;
                _qualityGold += 1;
            }
            else if (EquipNow.EquipmentVO.Quality == 5)
            {
                _qualityPurple += 1;
                _qualityGold += 1;
                _qualityRed += 1;
            }

            // Each range is half-open, so level 20 belongs to the 20 to 29 band and raises both
            // _forgeAdd10 and _forgeAdd20.
            if (EquipNow.EquipmentVO.Level >= 10 && EquipNow.EquipmentVO.Level < 20)
            {
                _forgeAdd10 += 1;
            }
            else if (EquipNow.EquipmentVO.Level >= 20 && EquipNow.EquipmentVO.Level < 30)
            {
                _forgeAdd10 += 1;
                _forgeAdd20 += 1;
            }
            else if (EquipNow.EquipmentVO.Level >= 30 && EquipNow.EquipmentVO.Level < 40)
            {
                _forgeAdd10 += 1;
                _forgeAdd20 += 1;
                _forgeAdd30 += 1;
            }
            else if (EquipNow.EquipmentVO.Level >= 40 && EquipNow.EquipmentVO.Level < 50)
            {
                _forgeAdd10 += 1;
                _forgeAdd20 += 1;
                _forgeAdd30 += 1;
                _forgeAdd40 += 1;
            }
            else if (EquipNow.EquipmentVO.Level >= 50 && EquipNow.EquipmentVO.Level < 60)
            {
                _forgeAdd10 += 1;
                _forgeAdd20 += 1;
                _forgeAdd30 += 1;
                _forgeAdd40 += 1;
                _forgeAdd50 += 1;
            }
            else if (EquipNow.EquipmentVO.Level >= 60 && EquipNow.EquipmentVO.Level < 70)
            {
                _forgeAdd10 += 1;
                _forgeAdd20 += 1;
                _forgeAdd30 += 1;
                _forgeAdd40 += 1;
                _forgeAdd50 += 1;
                _forgeAdd60 += 1;
            }
            else if (EquipNow.EquipmentVO.Level >= 70 && EquipNow.EquipmentVO.Level < 80)
            {
                _forgeAdd10 += 1;
                _forgeAdd20 += 1;
                _forgeAdd30 += 1;
                _forgeAdd40 += 1;
                _forgeAdd50 += 1;
                _forgeAdd60 += 1;
                _forgeAdd70 += 1;
            }
            else if (EquipNow.EquipmentVO.Level >= 80 && EquipNow.EquipmentVO.Level < 90)
            {
                _forgeAdd10 += 1;
                _forgeAdd20 += 1;
                _forgeAdd30 += 1;
                _forgeAdd40 += 1;
                _forgeAdd50 += 1;
                _forgeAdd60 += 1;
                _forgeAdd70 += 1;
                _forgeAdd80 += 1;
            }
            else if (EquipNow.EquipmentVO.Level >= 90 && EquipNow.EquipmentVO.Level < 100)
            {
                _forgeAdd10 += 1;
                _forgeAdd20 += 1;
                _forgeAdd30 += 1;
                _forgeAdd40 += 1;
                _forgeAdd50 += 1;
                _forgeAdd60 += 1;
                _forgeAdd70 += 1;
                _forgeAdd80 += 1;
                _forgeAdd90 += 1;
            }
            else if (EquipNow.EquipmentVO.Level >= 100)
            {
                _forgeAdd10 += 1;
                _forgeAdd20 += 1;
                _forgeAdd30 += 1;
                _forgeAdd40 += 1;
                _forgeAdd50 += 1;
                _forgeAdd60 += 1;
                _forgeAdd70 += 1;
                _forgeAdd80 += 1;
                _forgeAdd90 += 1;
                _forgeAdd100 += 1;
            }


        }

        /// <summary>
        /// Resets the 3D light to black, then tints it only when all ten items are forged to at
        /// least 70. The gold test runs first, and since quality 5 items also raise _qualityGold, a
        /// full set of them matches that branch.
        /// </summary>
        private void SetEquipLight()
        {
            _ui3dCamera.SetLightColor(Color.black);//光线默认颜色
            if (_forgeAdd70 == 10 || _forgeAdd100 == 10)
            {
                if (_qualityGold == 10)//天阶装备
                {
                    _ui3dCamera.SetLightColor(new Color(0.75f, 0.30f, 1f));//添加为天阶装备颜色
                }
                else if (_qualityRed == 10)//神阶装备
                {
                    _ui3dCamera.SetLightColor(new Color(1f, 0.65f, 0.44f));//添加为神阶装备颜色
                }
            }
        }

        /// <summary>
        /// An addition button keeps its normal look when any of its counters reaches 10 and is
        /// greyed otherwise. Because the counters are cumulative, the quality test passes exactly
        /// when all ten items are quality 3 or above, and the forge test when all ten are level 10
        /// or above.
        /// </summary>
        private void SetAdditonIcon()
        {
            Material grey = Resources.Load<Material>("Materials/Grey Material");
            if (_qualityPurple == 10 || _qualityGold == 10 || _qualityRed == 10)
            {
                AdditionQualityBtn.GetComponent<Image>().material = null;
            }
            else
            {
                AdditionQualityBtn.GetComponent<Image>().material = grey;
            }
            if (_forgeAdd10 == 10 || _forgeAdd20 == 10 || _forgeAdd30 == 10 || _forgeAdd40 == 10 || _forgeAdd50 == 10 || _forgeAdd60 == 10 || _forgeAdd70 == 10 || _forgeAdd80 == 10 || _forgeAdd90 == 10 || _forgeAdd100 == 10)
            {
                AdditionForgeBtn.GetComponent<Image>().material = null;
            }
            else
            {
                AdditionForgeBtn.GetComponent<Image>().material = grey;
            }


        }

        /// <summary>
        /// Closes the stats popup and sets the toggle so the next role click opens it again.
        /// </summary>
        private void HideUserInfo()
        {
            _showUserInfo = true;
            transform.Find("UserDetailInfo").gameObject.SetActive(false);
        }

        /// <summary>
        /// Title id 0 means no title and loads the Title/0 sprite directly. Any other id is looked
        /// up in the title config, and its title field names the sprite.
        /// </summary>
        private void SetTitle(int titleId)
        {
            if (titleId == 0)
            {
                string vPath = ResourceManager.GetPath(false, true, "Title/" + 0);
                TitleButton.GetComponent<Image>().sprite = Resources.Load<Sprite>(vPath);
                return;
            }
            TitleVo title = Singleton<StaticHttpData>.Instance.getTitleById(titleId);
            string path = ResourceManager.GetPath(false, true, "Title/" + title.title);
            TitleButton.GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        /// <summary>
        /// Redraws the stats page from _data. SetPower runs before CheckAddition, which must finish
        /// before ShowRoleCamera because the role's extra effect flag is computed from _qualityGold
        /// and the forge counters. Running ShowRoleCamera earlier would use the counters of the
        /// previous data.
        /// </summary>
        private void UpdateAttribte()
        {

            Txt_Fighting.text = _data.user.attack.ToString();
            Txt_Defense.text = _data.user.armor.ToString();
            Txt_Life.text = _data.user.hp.ToString();
            helmet.SetData(_data.equip.helmet);
            clothe.SetData(_data.equip.clothe);
            belt.SetData(_data.equip.belt);
            jade.SetData(_data.equip.jade);
            necklace.SetData(_data.equip.necklace);
            pant.SetData(_data.equip.pant);
            ring1.SetData(_data.equip.ring1);
            ring2.SetData(_data.equip.ring2);
            shoe.SetData(_data.equip.shoe);
            weapon.SetData(_data.equip.weapon);
            SetPower();
            CheckAddition();

            ShowRoleCamera();

            SetTitle(_data.user.currTitle);
        }

        /// <summary>
        /// Skips everything until OnStart has put a first value into Isv_power. The shown total is
        /// MilitaryPower + reforgeNum * 10, and the badge appears only for a non-zero delta on the
        /// local player's own data. Example: baseline 5030, new power 5100 with reforgeNum 3 gives
        /// 5130, a delta of +100, the Plus child and 100 on the badge.
        /// </summary>
        private void SetPower()
        {
            if (string.IsNullOrEmpty(Isv_power.value))
            {
                return;
            }
            int cur = _typeNum[0];
            int delta = (_data.user.MilitaryPower + _data.equip.reforgeNum * 10) - cur;
            Isv_power.SetValue(_data.user.MilitaryPower + _data.equip.reforgeNum * 10, delta != 0 && _data.user.uid == Singleton<UserModel>.Instance.Uid);
            // The baseline is updated only past this check, so viewing another player leaves the
            // local player's baseline in index 0 unchanged.
            if (delta == 0 || Singleton<UserModel>.Instance.Uid != _data.user.uid)
            {
                return;
            }
            _typeNum[0] = _data.user.MilitaryPower + _data.equip.reforgeNum * 10;
            PlusNumGO.gameObject.SetActive(true);
            if (delta > 0)
            {
                PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(true);
                PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(false);
            }
            else if (delta < 0)
            {
                PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(false);
                PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(true);
            }
            Isv_addPower.SetValue(Math.Abs(delta));
            // Passes DelayExecute a 1.0 delay and a callback that hides the badge again.
            M6Main.Instance.DelayExecute(1.0f, () =>
            {
                PlusNumGO.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// 显示出场的角色和战斗力
        /// </summary>
        private void ShowRoleCamera()
        {
            UserVO user = _data.user;
            int weaponId = _data.equip.weapon == null ? 0 : _data.equip.weapon.itemId;
            _ui3dCamera.ShowRole(user.sex, this, user.eternal, user.likewise, weaponId, true, false, (_qualityGold == 10 && (_forgeAdd70 == 10 || _forgeAdd100 == 10))).SetUserClick(ShowUserInfo);
        }

        private void HideRoleCamera()
        {
            // The camera is a UnityEngine.Object, so this check is false both when it was never
            // found and when it has been destroyed.
            if (_ui3dCamera)
            {
                _ui3dCamera.HideRole(this);
                _ui3dCamera.HideGodHead(this);
            }
        }

        private void ShowArtifact()
        {
            UpdateArtifact();
            Tran_Artifact.SetActive(true);
        }

        private void HideArtifact()
        {
            Tran_Artifact.SetActive(false);
        }

        /// <summary>
        /// Draws the artifact page for the current type from its browsing cursor. judgeshen codes
        /// the kind (0 mount, 1 likewise, 2 eternal) for the pill and max-rank checks. state is 1
        /// when browsing below the owned id, 2 above it and 0 at it. moveTo goes to the camera, and
        /// the arrow handlers pass 2 for left and 1 for right.
        /// </summary>
        private void UpdateArtifact(int moveTo = 1)
        {
            string fileName = "";
            int judgeshen = 0;
            Quaternion rolateQuat = Quaternion.identity;
            Vector3 pos = Vector3.zero;
            int curLv = 0;
            int state = 0;//进阶状态
            bool show = false;
            switch (_type)
            {

                case ArtifactType.eternal:
                    curLv = currentEternal;
                    fileName = "wing_rank";
                    judgeshen = 2;
                    rolateQuat = Quaternion.AngleAxis(270, Vector3.right);
                    show = (this.Controller as AttributeController).ValidateShowEternal();
                    if (curLv < _data.user.eternal)
                    {
                        state = 1;
                    }
                    else if (curLv > _data.user.eternal)
                    {
                        state = 2;
                    }
                    break;
                case ArtifactType.mount:
                    curLv = currentMount;

                    rolateQuat = Quaternion.AngleAxis(230, Vector3.up);
                    fileName = "horse_rank";
                    judgeshen = 0;
                    show = (this.Controller as AttributeController).ValidateShowMount();
                    if (curLv < _data.user.mount)
                    {
                        state = 1;
                    }
                    else if (curLv > _data.user.mount)
                    {
                        state = 2;
                    }
                    break;
                // The default branch covers likewise and any type other than eternal and mount.
                default:

                    curLv = currentLikewise;
                    rolateQuat = Quaternion.identity;
                    fileName = "weapon_rank";
                    judgeshen = 1;
                    show = (this.Controller as AttributeController).ValidateShowLikewise();
                    if (curLv < _data.user.likewise)
                    {
                        state = 1;
                    }
                    else if (curLv > _data.user.likewise)
                    {
                        state = 2;
                    }
                    break;
            }
            // Config for the browsed id, not the owned one. Its sid picks the name sprite and its
            // skill_id the skill icon, so the page shows the browsed rank.
            ArtifactVO curArtifact = Singleton<StaticHttpData>.Instance.GetArtifact(curLv);
            CheckLRBtn();
            var material = Resources.Load<Material>("Materials/Grey Material");
            string vPath = ResourceManager.GetPath(false, true, "Artifact/name_" + curArtifact.sid);
            Img_ArtifactName.sprite = Resources.Load<Sprite>(vPath);

            SkillVO skill = Singleton<StaticHttpData>.Instance.GetSkill(curArtifact.skill_id);
            SkillImg.overrideSprite = Resources.Load<Sprite>("icon/Skills/" + skill.icon);

            // Listeners are cleared before adding because this method runs on every arrow click;
            // without it each redraw would add another handler. The lambda captures the browsed
            // curArtifact.
            SkillBtn.onClick.RemoveAllListeners();
            SkillBtn.onClick.AddListener(() => { ClickSkill(curArtifact.skill_id); });
            // id % 1000 is the rank within a tier, e.g. 1005 gives 5. The pill sprites themselves
            // are chosen in CheckpillImage from the owned ids in _data.user.
            int tempLv = curLv % 1000;
            CheckpillImage(Pill1, tempLv, judgeshen);
            CheckpillImage(Pill2, tempLv, judgeshen);
            Pill1.onClick.RemoveAllListeners();
            Pill2.onClick.RemoveAllListeners();
            Pill1.onClick.AddListener(() => { Checkpillevent(Pill1, judgeshen); });
            Pill2.onClick.AddListener(() => { Checkpillevent(Pill2, judgeshen); });

            // The advance button hides when the item the player owns of the current kind, taken
            // from UserModel rather than the cursor, has next_id 0. Otherwise the pills and the
            // advance button are shown, the advance sprite is picked by the type's integer value,
            // and the notice mark follows the controller's validation result.
            if ((judgeshen == 1 && Singleton<StaticHttpData>.Instance.GetArtifact(Singleton<UserModel>.Instance.Likewise).next_id == 0) || judgeshen == 0 && Singleton<StaticHttpData>.Instance.GetArtifact(Singleton<UserModel>.Instance.Mount).next_id == 0 || judgeshen == 2 && Singleton<StaticHttpData>.Instance.GetArtifact(Singleton<UserModel>.Instance.Eternal).next_id == 0)
            {
                Btn_Advance.gameObject.SetActive(false);
            }
            else
            {
                p1.gameObject.SetActive(true);
                p2.gameObject.SetActive(true);
                Pill1.gameObject.SetActive(true);
                Pill2.gameObject.SetActive(true);
                Btn_Advance.gameObject.SetActive(true);
                vPath = ResourceManager.GetPath(false, true, "Artifact/advance_" + (int)_type);
                Btn_Advance.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(vPath);
                Btn_Advance.GetComponent<ShowTipsIconItem>().Notice(show);
            }
            // The level strip uses the grey material when browsing a rank above the owned one
            // (state 2), and no material otherwise.
            UVI_ArtifactAdvanceLevel.SetCur(curArtifact.level);
            if (state == 2)
                UVI_ArtifactAdvanceLevel.GetComponent<RawImage>().material = material;
            else
                UVI_ArtifactAdvanceLevel.GetComponent<RawImage>().material = null;
            // The model name is the prefix plus the config level, e.g. "horse_rank" and 3 give
            // "horse_rank3". The switch then picks that model's camera position. Any name not
            // listed, including weapon ranks, ends up at (0, -0.68, 8).
            fileName += curArtifact.level;
            pos = new Vector3(0, 0, 8f);
            switch (fileName)
            {
                case "weapon_rank1":
                default:
                    pos = new Vector3(0, -0.68f, 8);
                    break;
                case "weapon_rank2":
                    pos = new Vector3(0, -0.68f, 8);
                    break;
                case "weapon_rank3":
                    pos = new Vector3(0, -0.68f, 8);
                    break;
                case "weapon_rank4":
                    pos = new Vector3(0, -0.68f, 8);
                    break;
                case "weapon_rank5":
                    pos = new Vector3(0, -0.68f, 8);
                    break;
                case "weapon_rank6":
                    pos = new Vector3(0, -0.68f, 8);
                    break;
                case "weapon_rank7":
                    pos = new Vector3(0, -0.68f, 8);
                    break;
                case "weapon_rank8":
                    pos = new Vector3(0, -0.68f, 8);
                    break;
                case "weapon_rank9":
                    pos = new Vector3(0, -0.68f, 8);
                    break;
                case "weapon_rank10":
                    pos = new Vector3(0, -0.68f, 8);
                    break;
                case "wing_rank1":
                    pos = new Vector3(0, -0.2f, 15);
                    break;
                case "wing_rank2":
                    pos = new Vector3(0, 0f, 18);
                    break;
                case "wing_rank3":
                    pos = new Vector3(0, -0.2f, 15);
                    break;
                case "wing_rank4":
                    pos = new Vector3(0, 0, 24);
                    break;
                case "wing_rank5":
                    pos = new Vector3(0, 0, 23);
                    break;
                case "wing_rank6":
                    pos = new Vector3(0, 0, 21f);
                    break;
                case "wing_rank7":
                    pos = new Vector3(0, 0, 20f);
                    break;
                case "wing_rank8":
                    pos = new Vector3(0, 0, 21f);
                    break;
                case "wing_rank9":
                    pos = new Vector3(0, 0, 24f);
                    break;
                case "wing_rank10":
                    pos = new Vector3(0, 0, 24f);
                    break;
                case "horse_rank1":
                    pos = new Vector3(0, -1.54f, 10.7f);
                    break;
                case "horse_rank2":
                    pos = new Vector3(0, -1.88f, 13.2f);
                    break;
                case "horse_rank3":
                    pos = new Vector3(0, -1.48f, 10.7f);
                    break;
                case "horse_rank4":
                    pos = new Vector3(0, -2.3f, 10.46f);
                    break;
                case "horse_rank5":
                    pos = new Vector3(0, -1.9f, 13.97f);
                    break;
                case "horse_rank6":
                    pos = new Vector3(0, -2.4f, 14f);
                    break;
                case "horse_rank7":
                    pos = new Vector3(0, -2.4f, 12f);
                    break;
                case "horse_rank8":
                    pos = new Vector3(0, -2f, 10.6f);
                    break;
                case "horse_rank9":
                    pos = new Vector3(0, -2.42f, 13.8f);
                    break;
                case "horse_rank10":
                    pos = new Vector3(0, -2.4f, 13.8f);
                    break;
            }
            _ui3dCamera.ShowArtifact(fileName, pos, rolateQuat, this, moveTo);
        }

        /// <summary>
        /// Chooses the two pill sprites from the owned rank (id % 1000) of the kind given by
        /// judege; the lv and obj arguments are not read. Below rank 4 both show the placeholder.
        /// At ranks 4 to 6 only Pill1 can show an item icon. From rank 7 both can, each only when
        /// the package holds its item id. Example: owned mount 1005 gives rank 5, so Pill1 shows
        /// the item_201 icon if item 31006 is held.
        /// </summary>
        void CheckpillImage(Button obj, int lv, int judege)
        {
            if (judege == 0)
            {
                if (_data.user.mount % 1000 < 4) //默认--第一阶段没有货币
                {
                    Pill1.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                    Pill2.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                }
                else if (_data.user.mount % 1000 >= 4 && _data.user.mount % 1000 < 7)//第二阶段
                {
                    if (Singleton<PackageModel>.Instance.GetItemByItemId(31006) == null)
                        Pill1.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                    else
                        Pill1.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/item_201");
                    Pill2.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                }
                else//第三阶段
                {
                    if (Singleton<PackageModel>.Instance.GetItemByItemId(31006) == null)
                        Pill1.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                    else
                        Pill1.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/item_201");
                    if (Singleton<PackageModel>.Instance.GetItemByItemId(31005) == null)
                        Pill2.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                    else
                        Pill2.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/item_202");
                }

            }
            if (judege == 1)
            {
                if (_data.user.likewise % 1000 < 4) //默认--第一阶段没有货币
                {
                    Pill1.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                    Pill2.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                }
                else if (_data.user.likewise % 1000 >= 4 && _data.user.likewise % 1000 < 7)//第二阶段
                {
                    if (Singleton<PackageModel>.Instance.GetItemByItemId(31002) == null)
                        Pill1.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                    else
                        Pill1.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/item_203");
                    Pill2.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                }
                else//第三阶段
                {
                    if (Singleton<PackageModel>.Instance.GetItemByItemId(31002) == null)
                        Pill1.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                    else
                        Pill1.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/item_203");
                    if (Singleton<PackageModel>.Instance.GetItemByItemId(31001) == null)
                        Pill2.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                    else
                        Pill2.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/item_204");
                }

            }
            if (judege == 2)
            {
                if (_data.user.eternal % 1000 < 4) //默认--第一阶段没有货币
                {
                    Pill1.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                    Pill2.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                }
                else if (_data.user.eternal % 1000 >= 4 && _data.user.eternal % 1000 < 7)//第二阶段
                {
                    if (Singleton<PackageModel>.Instance.GetItemByItemId(31004) == null)
                        Pill1.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                    else
                        Pill1.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/item_205");
                    Pill2.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                }
                else//第三阶段
                {
                    if (Singleton<PackageModel>.Instance.GetItemByItemId(31004) == null)
                        Pill1.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                    else
                        Pill1.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/item_205");
                    if (Singleton<PackageModel>.Instance.GetItemByItemId(31003) == null)
                        Pill2.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/Pills/Pill_2");
                    else
                        Pill2.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/item_206");
                }
            }

        }
        /// <summary>
        /// Builds the tip for a pill button. Text appears only while the cursor is on the owned id;
        /// otherwise content stays empty and an empty tip opens. The button named "pill1" unlocks
        /// at rank 4, the other at rank 7. Below the threshold the "unlocks later" text shows. At
        /// or above it the text shows the used count against the config cap (evil_num or
        /// plough_num), plus a bonus line.
        /// </summary>
        void Checkpillevent(Button obj, int judge)
        {
            string content = string.Empty;
            if (judge == 0)
            {
                if (obj.name == "pill1")
                {
                    if (currentMount == _data.user.mount)
                    {
                        if (currentMount % 1000 < 4)
                        {
                            content = string.Format("<color=#E30BFD>{0}</color>", Singleton<LanguageSystem>.Instance.getText("AttributeView", "ssdsjs"));
                        }
                        else
                        {
                            content += string.Format("<color=#E30BFD>{0}</color>", Singleton<LanguageSystem>.Instance.getText("AttributeView", "ssds"));
                            content += string.Format(Singleton<LanguageSystem>.Instance.getText("AttributeView", "dqywy"), _data.user.mountEvil, Singleton<StaticHttpData>.Instance.GetArtifact(_data.user.mount).evil_num);
                            // The bonus line receives the used count unchanged for mount and
                            // eternal evil, but the count doubled for plough and for likewise
                            // evil. For example, likewiseEvil 3 formats as 6.
                            content += string.Format(Singleton<LanguageSystem>.Instance.getText("AttributeView", "sssx"), _data.user.mountEvil);
                        }
                    }
                }
                else
                {
                    if (currentMount == _data.user.mount)
                    {
                        if (currentMount % 1000 < 7)
                        {
                            content += string.Format("<color=#E30BFD>{0}</color>", Singleton<LanguageSystem>.Instance.getText("AttributeView", "sstgjs"));
                        }
                        else
                        {
                            content += string.Format("<color=#E30BFD>{0}</color>", Singleton<LanguageSystem>.Instance.getText("AttributeView", "sstg"));
                            content += string.Format(Singleton<LanguageSystem>.Instance.getText("AttributeView", "dqywy"), _data.user.mountPlough, Singleton<StaticHttpData>.Instance.GetArtifact(_data.user.mount).plough_num);
                            content += string.Format(Singleton<LanguageSystem>.Instance.getText("AttributeView", "sssx"), _data.user.mountPlough * 2);
                        }
                    }
                }
            }

            if (judge == 1)
            {
                if (obj.name == "pill1")
                {
                    if (currentLikewise == _data.user.likewise)
                    {
                        if (currentLikewise % 1000 < 4)
                        {
                            content = string.Format("<color=#E30BFD>{0}</color>", Singleton<LanguageSystem>.Instance.getText("AttributeView", "sqdsjs"));
                        }
                        else
                        {
                            content += string.Format("<color=#E30BFD>{0}</color>", Singleton<LanguageSystem>.Instance.getText("AttributeView", "sqds"));
                            content += string.Format(Singleton<LanguageSystem>.Instance.getText("AttributeView", "dqywy"), _data.user.likewiseEvil, Singleton<StaticHttpData>.Instance.GetArtifact(_data.user.likewise).evil_num);
                            content += string.Format(Singleton<LanguageSystem>.Instance.getText("AttributeView", "sqsx"), _data.user.likewiseEvil * 2);
                        }
                    }
                }

                else
                {
                    if (currentLikewise == _data.user.likewise)
                    {
                        if (currentLikewise % 1000 < 7)
                        {
                            content += string.Format("<color=#E30BFD>{0}</color>", Singleton<LanguageSystem>.Instance.getText("AttributeView", "sqtgjs"));
                        }
                        else
                        {
                            content += string.Format("<color=#E30BFD>{0}</color>", Singleton<LanguageSystem>.Instance.getText("AttributeView", "sqtg"));
                            content += string.Format(Singleton<LanguageSystem>.Instance.getText("AttributeView", "dqywy"), _data.user.likewisePlough, Singleton<StaticHttpData>.Instance.GetArtifact(_data.user.likewise).plough_num);
                            content += string.Format(Singleton<LanguageSystem>.Instance.getText("AttributeView", "sqsx"), _data.user.likewisePlough * 2);
                        }
                    }
                }
            }
            if (judge == 2)
            {
                if (obj.name == "pill1")
                {
                    if (currentEternal == _data.user.eternal)
                    {
                        if (currentEternal % 1000 < 4)
                        {
                            content = string.Format("<color=#E30BFD>{0}</color>", Singleton<LanguageSystem>.Instance.getText("AttributeView", "shdsjs"));
                        }
                        else
                        {
                            content += string.Format("<color=#E30BFD>{0}</color>", Singleton<LanguageSystem>.Instance.getText("AttributeView", "shds"));
                            content += string.Format(Singleton<LanguageSystem>.Instance.getText("AttributeView", "dqywy"), _data.user.eternalEvil, Singleton<StaticHttpData>.Instance.GetArtifact(_data.user.eternal).evil_num);
                            content += string.Format(Singleton<LanguageSystem>.Instance.getText("AttributeView", "shsx"), _data.user.eternalEvil);
                        }
                    }
                }
                else
                {
                    if (currentEternal == _data.user.eternal)
                    {
                        if (currentEternal % 1000 < 7)
                        {
                            content += string.Format("<color=#E30BFD>{0}</color>", Singleton<LanguageSystem>.Instance.getText("AttributeView", "shtgjs"));
                        }
                        else
                        {
                            content += string.Format("<color=#E30BFD>{0}</color>", Singleton<LanguageSystem>.Instance.getText("AttributeView", "shtg"));
                            content += string.Format(Singleton<LanguageSystem>.Instance.getText("AttributeView", "dqywy"), _data.user.eternalPlough, Singleton<StaticHttpData>.Instance.GetArtifact(_data.user.eternal).plough_num);
                            content += string.Format(Singleton<LanguageSystem>.Instance.getText("AttributeView", "shsx"), _data.user.eternalPlough * 2);
                        }
                    }
                }
            }

            DialogSystem.Instance.ShowTipsDialog(content);
        }

        /// <summary>
        /// Tip text has the skill name, its level, the description and, when the config has a next
        /// skill, the next level's description.
        /// </summary>
        private void ClickSkill(int skillid)
        {
            SkillVO curSkill = Singleton<StaticHttpData>.Instance.GetSkill(skillid);
            SkillVO nextSkill = Singleton<StaticHttpData>.Instance.GetSkill(curSkill.next_id);
            string content = string.Empty;
            content += string.Format("<color=#E30BFD>{0}</color>", curSkill.name);

            content += "  <color=#57F10B> " + curSkill.level + "级</color>\n";

            content += Singleton<LanguageSystem>.Instance.getText("AttributeView", "jnsm") + curSkill.desc;

            if (nextSkill != null)
            {
                content += Singleton<LanguageSystem>.Instance.getText("AttributeView", "xjxg") + nextSkill.desc;
            }

            DialogSystem.Instance.ShowTipsDialog(content, isOver: null);
        }

        /// <summary>
        /// Shows the arrows from the browsed rank (cursor % 1000): left hides below rank 2 and
        /// right hides above rank 9, so browsing stays within ranks 1 to 10. Example: rank 1 hides
        /// left, rank 10 hides right. Types outside the three cases use rank 0 and hide the left
        /// arrow.
        /// </summary>
        private void CheckLRBtn()
        {
            int currentLv = 0;
            switch (_type)
            {
                case ArtifactType.eternal:
                    currentLv = currentEternal;
                    break;
                case ArtifactType.mount:
                    currentLv = currentMount;
                    break;
                case ArtifactType.likewise:
                    currentLv = currentLikewise;
                    break;
            }
            currentLv = currentLv % 1000;
            if (currentLv < 2)
            {
                ArtifactLeftBtn.gameObject.SetActive(false);
            }
            else
            {
                ArtifactLeftBtn.gameObject.SetActive(true);
            }

            if (currentLv > 9)
            {
                ArtifactRightBtn.gameObject.SetActive(false);
            }
            else
            {
                ArtifactRightBtn.gameObject.SetActive(true);
            }

            // Clearing the listeners first keeps one handler per arrow even though UpdateArtifact
            // calls this on every redraw.
            ArtifactLeftBtn.onClick.RemoveAllListeners();
            ArtifactLeftBtn.onClick.AddListener(ArtifactLeftBtnClick);

            ArtifactRightBtn.onClick.RemoveAllListeners();
            ArtifactRightBtn.onClick.AddListener(ArtifactRightBtnClick);
        }

        /// <summary>
        /// Steps the browsed id down by one; this relies on neighbouring ranks having ids that
        /// differ by one, e.g. 1005 to 1004. The argument 2 is the camera's move direction for a
        /// left step.
        /// </summary>
        private void ArtifactLeftBtnClick()
        {
            switch (_type)
            {
                case ArtifactType.eternal:
                    currentEternal--;
                    break;
                case ArtifactType.mount:
                    currentMount--;
                    break;
                case ArtifactType.likewise:
                    currentLikewise--;
                    break;
            }
            UpdateArtifact(2);
        }

        /// <summary>
        /// Steps the browsed id up by one and redraws with move direction 1.
        /// </summary>
        private void ArtifactRightBtnClick()
        {
            switch (_type)
            {
                case ArtifactType.eternal:
                    currentEternal++;
                    break;
                case ArtifactType.mount:
                    currentMount++;
                    break;
                case ArtifactType.likewise:
                    currentLikewise++;
                    break;
            }
            UpdateArtifact(1);
        }

        /// <summary>
        /// Same delta badge as SetPower, but for the artifact's MilitaryPower and the current
        /// type's slot in _typeNum, and shown for every data owner. Each change raises delayTime
        /// and each queued callback lowers it, so only the last of several quick changes hides the
        /// badge.
        /// </summary>
        private void SetArtifactPower(ArtifactVO curArtifact)
        {
            int cur = _typeNum[(int)_type];
            int delta = curArtifact.MilitaryPower - cur;
            Isv_power.SetValue(curArtifact.MilitaryPower, delta != 0);
            if (delta == 0)
            {
                return;
            }
            _typeNum[(int)_type] = curArtifact.MilitaryPower;
            delayTime++;
            PlusNumGO.gameObject.SetActive(true);
            if (delta > 0)
            {
                PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(true);
                PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(false);
            }
            else if (delta < 0)
            {
                PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(false);
                PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(true);
            }
            Isv_addPower.SetValue(Math.Abs(delta));
            M6Main.Instance.DelayExecute(1.0f, () =>
            {
                delayTime--;
                if (delayTime < 1)
                {
                    PlusNumGO.gameObject.SetActive(false);
                }
            });
        }

        /// <summary>
        /// Removes the artifact model from the 3D camera if the camera still exists.
        /// </summary>
        private void DestoryArtifact()
        {
            if (_ui3dCamera)
            {
                _ui3dCamera.DestoryArtifact(this);
            }
        }
        #endregion

        #region 神格
        /// <summary>
        /// Draws one godhead. A null godhead logs and returns. A null list is allowed only when a
        /// godhead is already shown, which is how the paging buttons keep the current list. A new
        /// list replaces _godheadList with its sorted copy and resets the page to 0. The switch
        /// sets rotation and scale for known ini_ids; others keep 180 degrees and scale 1.
        /// </summary>
        private void ShowGodHead(GodHeadVO godHeadInfo, GodHeadVO[] godheadList = null, int moveTo = 1)
        {
            if (godHeadInfo == null)
            {
                MLogger.LogError("ShowGodHead Is Null");
                return;
            }
            if (godheadList == null)
            {
                if (_godHeadInfo == null)
                {
                    MLogger.LogError("godHeadList Is Null");
                    return;
                }
            }
            else
            {
                _godheadList = godheadList.ToList();
            }
            if (godheadList != null)
            {
                GodHeadViewPageIndex = 0;
                _godheadList = SortGodHead(godheadList);//排序神格
            }

            Tran_GodHead.gameObject.SetActive(true);

            Vector3 pos = new Vector3(0, -2f, 12.3f);
            Quaternion rolateQuat = Quaternion.AngleAxis(180, Vector3.up);
            float scale = 1;
            switch(godHeadInfo.godHood.ini_id)
            {
                case 1001:
                    rolateQuat = Quaternion.AngleAxis(176, Vector3.up);
                    scale = 0.9f;
                    break;
                case 2001:
                    rolateQuat = Quaternion.AngleAxis(185, Vector3.up);
                    scale = 0.8f;
                    break;
                case 3001:
                    rolateQuat = Quaternion.AngleAxis(200, Vector3.up);
                    scale = 0.6f;
                    break;
                case 4001:
                    rolateQuat = Quaternion.AngleAxis(182, Vector3.up);
                    scale = 0.6f;
                    break;
                case 5001:
                    rolateQuat = Quaternion.AngleAxis(167, Vector3.up);
                    scale = 0.85f;
                    break;
                case 6001:
                    rolateQuat = Quaternion.AngleAxis(170, Vector3.up);
                    scale = 0.8f;
                    break;
                case 7001:
                    rolateQuat = Quaternion.AngleAxis(180, Vector3.up);
                    scale = 0.6f;
                    break;
                case 8001:
                    rolateQuat = Quaternion.AngleAxis(185, Vector3.up);
                    scale = 0.8f;
                    break;
                default:
                    break;
            }

            GodHeadStar starConf = Singleton<StaticHttpData>.Instance.GetGodHeadStarByIniId(godHeadInfo.godHood.ini_id, 1, 1);
            GodHeadConfVO godHeadConfInfo = Singleton<StaticHttpData>.Instance.GetGodHeadByIniId(godHeadInfo.godHood.ini_id);

            // The model path comes from GodHeadController; the model goes to the camera with this
            // view as owner so HideRoleCamera and OnHide can remove it.
            string vPath = GodHeadController.Instance.GetGodHeadModel(godHeadInfo.godHood);

            Debug.Log("godHeadInfo.godHood.lv=" + godHeadInfo.godHood.lv);

            _ui3dCamera.ShowGodhead(vPath, pos, rolateQuat, scale, this, moveTo);
            InitGodHeadView(godHeadInfo);
        }

        /// <summary>
        /// 排序神格 (激活和未激活 战斗力)
        /// </summary>
        /// <param name="godheadList"></param>
        /// <returns></returns>
        private List<GodHeadVO> SortGodHead(GodHeadVO[] godheadList)
        {
            List<GodHeadVO> sortList = godheadList.ToList();
            sortList.Sort((vo1, vo2) =>
                          {
                              if (GodHeadController.Instance.fightGodHead > 0 && vo1.godHood.ini_id == GodHeadController.Instance.fightGodHead)
                              {
                                  return -1;
                              }
                              if (GodHeadController.Instance.fightGodHead > 0 && vo2.godHood.ini_id == GodHeadController.Instance.fightGodHead)
                              {
                                  return 1;
                              }
                              if (vo1.godHood.deblockct > 0 && vo2.godHood.deblockct == 0)
                              {
                                  return -1;
                              }
                              if (vo2.godHood.deblockct > 0 && vo1.godHood.deblockct == 0)
                              {
                                  return 1;
                              }

                              if (vo1.Power > vo2.Power)
                              {
                                  return -1;
                              }
                              if (vo1.Power < vo2.Power)
                              {
                                  return 1;
                              }
                              if (vo1.godHood.ini_id > vo2.godHood.ini_id)
                              {
                                  return -1;
                              }
                              if (vo1.godHood.ini_id < vo2.godHood.ini_id)
                              {
                                  return 1;
                              }
                              return 0;
                          });

            foreach (GodHeadVO vo in sortList)
            {
                Debug.Log("ini_id=" + vo.godHood.ini_id);
            }
            return sortList;
        }

        /// <summary>
        /// Leaving the godhead tab also re-shows the power and bottom bars, because the unlock
        /// panel hides them with HidePowerView.
        /// </summary>
        private void HideGodHead()
        {
            Tran_GodHead.gameObject.SetActive(false);
            ShowPowerView();
        }
        private void HidePowerView()
        {
            CachedTransform.Find("Pwoer").gameObject.SetActive(false);
            CachedTransform.Find("Bottom").gameObject.SetActive(false);
        }
        private void ShowPowerView()
        {
            CachedTransform.Find("Pwoer").gameObject.SetActive(true);
            CachedTransform.Find("Bottom").gameObject.SetActive(true);
        }

        /// <summary>
        /// Pages backwards with wrap-around: from index 0 it jumps to the last entry. Passing a
        /// null list keeps the current order and index.
        /// </summary>
        private void GodHeadLeftBtnClick()
        {
            GodHeadViewPageIndex--;
            if (GodHeadViewPageIndex < 0)
            {
                GodHeadViewPageIndex = _godheadList.Count - 1;
            }
            ShowGodHead(_godheadList[GodHeadViewPageIndex], null, 2);
        }

        /// <summary>
        /// Pages forwards and wraps to 0 after the last entry.
        /// </summary>
        private void GodHeadRightBtnClick()
        {
            GodHeadViewPageIndex++;
            if (GodHeadViewPageIndex > _godheadList.Count - 1)
            {
                GodHeadViewPageIndex = 0;
            }
            ShowGodHead(_godheadList[GodHeadViewPageIndex], null, 1);
        }

        /// <summary>
        /// Entry at the current page index; it throws if the list is empty or was never set.
        /// </summary>
        private GodHeadVO GetCurrentGodHead()
        {
            return _godheadList[GodHeadViewPageIndex];
        }

        /// <summary>
        /// 更新神格列表中的神格
        /// </summary>
        /// <param name="updateGodHead"></param>
        public void UpdateGodHeadList(GodHeadVO updateGodHead)
        {
            for (int i = 0; i < _godheadList.Count; i++)
            {
                if (_godheadList[i].godHood.ini_id == updateGodHead.godHood.ini_id)
                {
                    _godheadList[i] = updateGodHead;
                    break;
                }
            }

        }
        /// <summary>
        /// Binds a godhead to the panel and makes it GodHeadController's current godhead, which
        /// UpdateGodHead and GodHeadEquipChange read later. Its ttl decides the panel: above 1
        /// starts the seal countdown, 0 shows the unlock panel with the material count, and any
        /// other value shows the use panel after setting the power baseline.
        /// </summary>
        private void InitGodHeadView(GodHeadVO godHeadInfo)
        {
            GodHeadTipsGO.gameObject.SetActive(false);
            _godHeadInfo = godHeadInfo;
            GodHeadController.Instance.GodHead = _godHeadInfo;
            _cdTime = _godHeadInfo.godHood.ttl;

            Godhead_LeftBtn.onClick.RemoveAllListeners();
            Godhead_LeftBtn.onClick.AddListener(GodHeadLeftBtnClick);

            Godhead_RightBtn.onClick.RemoveAllListeners();
            Godhead_RightBtn.onClick.AddListener(GodHeadRightBtnClick);

            Text topName = CachedTransform.Find("Center/GodHead/AdvanceLevel/name").GetComponent<Text>();
            topName.text = GodHeadController.Instance.GetGodHeadTopName(godHeadInfo.godHood.ini_id, godHeadInfo.godHood.quality);

            UpdateGodheadEvolutionBtn(godHeadInfo);//更新神格的进化按钮

            if (_cdTime > 1)
            {
                SetGodHeadCountDown();
            }
            else if (_cdTime == 0)
            {
                SetUnlockPanel();
                SetStarAndLv();
                int materialNum = 2;
                if (godHeadInfo != null)
                {
                    Galletor.Hunter.Model.Attribute.GodHeadUP godHeadUp = Singleton<StaticHttpData>.Instance.GetGodHeadLvById(godHeadInfo.godHood.ini_id, 0);
                    materialNum = godHeadUp.num;

                    ItemVO itemVO = Singleton<StaticHttpData>.Instance.GetItem(godHeadUp.item_id);
                    int hasItemNum = Singleton<PackageModel>.Instance.GetItemNumById(godHeadUp.item_id);
                    CachedTransform.Find("Center/GodHead/UnlockGO/UnlockItem/Text").GetComponent<Text>().text = itemVO.name;
                    CachedTransform.Find("Center/GodHead/UnlockGO/UnlockItem/Text").GetComponent<Text>().color = TreasureAwardDialog.QualityColor[(itemVO.quality)];
                    // Material count reads "(held/needed)" from the level 0 upgrade config. It
                    // turns red when held is below needed, e.g. 1/2, and green otherwise.
                    CachedTransform.Find("Center/GodHead/UnlockGO/UnlockInfo/materialText").GetComponent<Text>().text = string.Format("{0}({1}/{2})", Singleton<LanguageSystem>.Instance.getReplaceTxt("attribute", "godHeadMaterial"), hasItemNum, materialNum);
                    if (hasItemNum < materialNum)
                        CachedTransform.Find("Center/GodHead/UnlockGO/UnlockInfo/materialText").GetComponent<Text>().color = Color.red;
                    else
                        CachedTransform.Find("Center/GodHead/UnlockGO/UnlockInfo/materialText").GetComponent<Text>().color = Color.green;
                }

                CachedTransform.Find("Center/GodHead/UnlockGO/UnlockInfo/Text").GetComponent<Text>().text =                
                    Singleton<LanguageSystem>.Instance.getReplaceTxt("GodHeadView","unlockInfo");
                return;
            }
            // Storing the current power as the baseline first means SetGodHeadPower, called via
            // ShowUseGodHead, finds a delta of zero and shows no badge when the page is first
            // opened or paged.
            _typeNum[(int)_type] = GodHeadController.Instance.GodHead.Power;
            ShowPowerView();
            ShowUseGodHead();
        }

        /// <summary>
        /// Sets the action button under UseGO. With all six slots filled it advances the godhead
        /// and then calls UpdateGodHead. Otherwise, if any id in the semicolon-separated ItemStr is
        /// in the package, it shows one-key equip; if none is, it hides the button. Each part goes
        /// through int.Parse, so a non-numeric entry throws.
        /// </summary>
        public void UpdateGodheadEvolutionBtn(GodHeadVO godHeadInfo)
        {
            var isEquipAll = CheckGodHeadEquipAll(godHeadInfo);
            transform.Find("Center/GodHead/UseGO/Evolution").GetComponent<Button>().onClick.RemoveAllListeners();
            if (isEquipAll)
            {
                transform.Find("Center/GodHead/UseGO/Evolution").GetComponent<Button>().onClick.AddListener(() =>
                {
                    GodHeadController.Instance.GodHeadAdvance(UpdateGodHead);
                });//添加进阶点击事件
                transform.Find("Center/GodHead/UseGO/Evolution/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("I18N/ZH_CN/Godhead/zi_shengping");
            }
            else
            {
                bool hasItem = false;
                Debug.Log("godHeadInfo.godHood.ItemStr=" + godHeadInfo.godHood.ItemStr);

                List<PackageInfoVO> itemList = new List<PackageInfoVO>();
                if (godHeadInfo.godHood.ItemStr != null)
                {
                    string[] tmpStr = godHeadInfo.godHood.ItemStr.Split(';');
                    for (int i = 0; i < tmpStr.Length; i++)
                    {
                        int itemId = int.Parse(tmpStr[i]);
                        Galletor.Hunter.Model.Package.PackageInfoVO itemInfoVo = Singleton<PackageModel>.Instance.GetItemByItemId(itemId);
                        if (itemInfoVo != null)
                        {
                            hasItem = true;
                            break;
                        }
                    }
                }
                if (hasItem)
                {
                    transform.Find("Center/GodHead/UseGO/Evolution").gameObject.SetActive(true);
                    transform.Find("Center/GodHead/UseGO/Evolution").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        GodHeadController.Instance.OneKeyEquip();
                    });//添加一键穿戴点击事件
                    transform.Find("Center/GodHead/UseGO/Evolution/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("I18N/ZH_CN/Godhead/zi_yjcd");
                }
                else
                {
                    transform.Find("Center/GodHead/UseGO/Evolution").gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// True only when all six godhead slots (clothe, helmet, necklace, ring, shoe, weapon) hold
        /// an item.
        /// </summary>
        private bool CheckGodHeadEquipAll(GodHeadVO godHeadInfo)
        {
            bool equipAll = false;
            if (godHeadInfo.equip.clothe != null && godHeadInfo.equip.helmet != null && godHeadInfo.equip.necklace != null && godHeadInfo.equip.ring != null && godHeadInfo.equip.shoe != null && godHeadInfo.equip.weapon != null)
            {
                equipAll = true;
            }
            return equipAll;
        }

        /// <summary>
        /// Fills the unlock panel with the material for the godhead's current level from
        /// GetGodHeadLvById. An icon value of "0" falls back to the item_1 sprite. When the player
        /// holds at least one of the material, or the view shows another player, the material gets
        /// a quality frame and effect. Otherwise the icon and the unlock button are greyed and the
        /// tip click is removed.
        /// </summary>
        private void SetUnlockPanel()
        {
            HidePowerView();
            UnlockGO.gameObject.SetActive(true);
            UseGO.gameObject.SetActive(false);
            int itemIniId = (_godHeadInfo.godHood.ini_id / 1000 - 1) * 10 + 1;//材料ID
            Debug.Log("_godHeadInfo.godHood.ini_id=" + _godHeadInfo.godHood.ini_id + ",_godHeadInfo.godHood.lv=" + _godHeadInfo.godHood.lv);
            Galletor.Hunter.Model.Attribute.GodHeadUP godHeadUp = Singleton<StaticHttpData>.Instance.GetGodHeadLvById(_godHeadInfo.godHood.ini_id, _godHeadInfo.godHood.lv);
            ItemVO itemInfo = Singleton<StaticHttpData>.Instance.GetItem(godHeadUp.item_id);

            if (itemInfo.icon == "0")
            {
                UnlockItemIcon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;//没有icon使用项链
            }
            else
            {
                UnlockItemIcon.overrideSprite = Resources.Load("icon/" + itemInfo.icon, typeof(Sprite)) as Sprite;
            }
            UnlockItemIcon.SetNativeSize();

            if (Singleton<PackageModel>.Instance.GetItemNumById(godHeadUp.item_id) > 0 || MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                // The effect image is cleared and its old effect destroyed before the quality
                // switch adds a new one, so effects do not pile up across redraws.
                UnlockItemEffect.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                if (UnlockItemEffect != null)
                {
                    UnlockItemEffect.DestoryEffect();
                }
                switch (itemInfo.quality)
                {
                    case 1:
                        UnlockItemEffect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;//绿色特效
                        break;
                    case 2:
                        UnlockItemEffect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;//蓝色特效
                        break;
                    case 3:
                        UnlockItemEffect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;//紫色特效
                        UnlockItemEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                        break;
                    case 4:
                        UnlockItemEffect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;//黄色特效
                        UnlockItemEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                        break;
                    case 5:
                        UnlockItemEffect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;//红色特效
                        UnlockItemEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1, 1, 1), 25, 14);
                        break;
                    default:
                        break;
                }
                // In other-user mode the unlock button is hidden. Otherwise it is ungreyed, made
                // clickable and rebound to UnlockGodHeadBtn, with listeners cleared so only one
                // handler remains.
                if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
                {
                    UnlockButton.gameObject.SetActive(false);
                }
                else
                {
                    UnlockButton.gameObject.SetActive(true);
                    UnlockButton.GetComponent<Image>().material = null;
                    UnlockButton.transform.GetChild(0).GetComponent<Image>().material = null;
                    UnlockButton.interactable = true;
                    UnlockButton.onClick.RemoveAllListeners();
                    UnlockButton.onClick.AddListener(UnlockGodHeadBtn);
                }

                UnlockItemIcon.material = null;
                UnlockItemEffect.GetComponent<Button>().onClick.RemoveAllListeners();
                UnlockItemEffect.GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
                    {
                        return;
                    }
                    DialogSystem.Instance.ShowItemTipsDialog(Singleton<PackageModel>.Instance.GetItemByItemId(godHeadUp.item_id));
                });
            }
            else
            {
                if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
                {
                    UnlockButton.gameObject.SetActive(false);
                }
                else
                {
                    UnlockButton.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                    UnlockButton.transform.GetChild(0).GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                    UnlockButton.interactable = false;
                }

                UnlockItemIcon.material = Resources.Load<Material>("Materials/Grey Material");
                UnlockItemEffect.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;//空白icon
                UnlockItemEffect.DestoryEffect();
                UnlockItemEffect.GetComponent<Button>().onClick.RemoveAllListeners();
            }
        }

        /// <summary>
        /// Sends the unlock request. The reply's "godhead" entry is parsed into the new state,
        /// which becomes the controller's current godhead and sets the seal time. The power bar
        /// comes back through the controller's View. The user data takes this godhead only if it
        /// had none. ShowUseGodHead then swaps to the use panel.
        /// </summary>
        private void UnlockGodHeadBtn()
        {
            Debug.Log("UnlockGodHeadBtn 1");
            AttributeController.Instance.UnlockGodHead(_godHeadInfo.godHood.ini_id, (data) =>
           {
               Debug.Log("UnlockGodHeadBtn 2");
               GodHeadVO vo = GodHeadController.Instance.ParseGodHead(data["godhead"]);
               _cdTime = vo.godHood.ttl;
               GodHeadController.Instance.GodHead = vo;
               AttributeController.Instance.View.ShowPowerView();
               if (this._data.godHoodInfo == null)
               {
                   this._data.godHoodInfo = vo;
               }
               ShowUseGodHead();
           });
        }

        /// <summary>
        /// Redraws the godhead and swaps to the use panel, resetting the level-up button to active
        /// first. In other-user mode the action buttons are hidden. Otherwise level-up opens the
        /// advance dialog and is greyed when no upgrade config exists for the current level. A
        /// godhead with battle == 1 is marked as the fighting one and its equip button greyed.
        /// </summary>
        private void ShowUseGodHead()
        {
            UpdateGodHead();
            UseGO.SetActive(true);
            UnlockGO.SetActive(false);//隐藏未解锁
            StarLevelUpButton.GetComponent<Image>().material = null;
            StarLevelUpButton.transform.GetChild(0).GetComponent<Image>().material = null;
            StarLevelUpButton.interactable = true;
            if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                UnlockButton.gameObject.SetActive(false);
                StarLevelUpButton.gameObject.SetActive(false);
                GodheadEquipBtn.gameObject.SetActive(false);
            }
            else
            {
                StarLevelUpButton.onClick.RemoveAllListeners();
                StarLevelUpButton.onClick.AddListener(() =>
                {
                    AttributeController.Instance.ShowGodHeadAdvance(_godHeadInfo);
                });

                //检查是否是最高级 检查是否能进阶
                var nextGodHeadLv = Singleton<StaticHttpData>.Instance.GetGodHeadLvById(_godHeadInfo.godHood.ini_id, _godHeadInfo.godHood.lv);
                if (nextGodHeadLv == null)
                {
                    var material = Resources.Load<Material>("Materials/Grey Material");
                    StarLevelUpButton.GetComponent<Image>().material = material;
                    StarLevelUpButton.transform.GetChild(0).GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                    StarLevelUpButton.interactable = false;
                }

                if (_godHeadInfo.godHood.battle == 1)
                {
                    GodHeadController.Instance.fightGodHead = _godHeadInfo.godHood.ini_id;
                    GodheadEquipBtn.interactable = false;
                    GodheadEquipBtn.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                    GodheadEquipBtn.transform.GetChild(0).GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                }
                else
                {
                    GodheadEquipBtn.interactable = true;
                    GodheadEquipBtn.GetComponent<Image>().material = null;
                    GodheadEquipBtn.transform.GetChild(0).GetComponent<Image>().material = null;
                    GodheadEquipBtn.onClick.RemoveAllListeners();
                    GodheadEquipBtn.onClick.AddListener(() =>
                    {
                        // After the server confirms the switch, the user data and the controller
                        // both record this godhead as fighting and the equip button is greyed,
                        // with no full redraw.
                        AttributeController.Instance.SwithGodHead(_godHeadInfo.godHood.ini_id, () =>
                        {
                            DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("attribute", "equipGodHead"));
                            this._data.godHoodInfo = _godHeadInfo;
                            GodHeadController.Instance.fightGodHead = _godHeadInfo.godHood.ini_id;
                            GodheadEquipBtn.interactable = false;
                            GodheadEquipBtn.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                            GodheadEquipBtn.transform.GetChild(0).GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                        });
                    });
                }
            }
        }
        /// <summary>
        /// Runs each frame while seal time remains. When server time has moved past _serverTime,
        /// the elapsed amount is subtracted and SetGodHeadCountDown redraws and stores the new
        /// _serverTime. For example, 100 left with server time 1 ahead gives 99.
        /// </summary>
        private void Update()
        {
            if (_cdTime < 1) return;
            if (TimeManager.NowServer - _serverTime > 0)
            {
                _cdTime -= (int)(TimeManager.NowServer - _serverTime);
                SetGodHeadCountDown();
            }
        }

        /// <summary>
        /// Godheads above level 1 skip the seal: the timer is cleared and the tip hidden. At level
        /// 1 the countdown text is redrawn.
        /// </summary>
        private void SetCountDown()
        {
            if (_cdTime > 0)
            {
                if (_godHeadInfo.godHood.lv > 1)
                {
                    _cdTime = 0;
                    GodHeadTipsGO.gameObject.SetActive(false);
                }
                else
                {
                    SetGodHeadCountDown();
                }
            }
        }

        /// <summary>
        /// Writes the remaining time as hours:minutes:seconds with days folded into hours. Example:
        /// 90061 seconds is 1 day 1:01:01, shown as 25, 01, 01. Storing _serverTime here is what
        /// Update measures from. When the time drops below 1 the controller reopens the godhead tab
        /// so the unlocked state loads.
        /// </summary>
        private void SetGodHeadCountDown()
        {
            GodHeadTipsGO.gameObject.SetActive(true);
            TimeSpan st = new TimeSpan(0, 0, _cdTime);
            _serverTime = TimeManager.NowServer;

            GodHeadTipsText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("attribute", "godhead seal", (st.Days * 24 + st.Hours).ToString("D2"), st.Minutes.ToString("D2"), st.Seconds.ToString("D2"));
            if (_cdTime < 1)
            {
                AttributeController.Instance.Show(ArtifactType.godhead);
            }
        }

        /// <summary>
        /// Redraws the use panel from GodHeadController's current godhead. Above level 1 the timer
        /// is set to -1 so Update stops counting. Power, stars and countdown are drawn before the
        /// equipment check, and a godhead without equipment data stops there. Skill icons, the
        /// evolution button and the attribute tip are then set, with listeners cleared each time so
        /// handlers do not stack.
        /// </summary>
        public void UpdateGodHead()
        {
            _godHeadInfo = GodHeadController.Instance.GodHead;
            if (_godHeadInfo.godHood.lv > 1)
            {
                _cdTime = -1;
            }
            SetGodHeadPower();
            SetStarAndLv();
            SetCountDown();
            if (_godHeadInfo == null || _godHeadInfo.equip == null)
            {
                return;
            }
            SetGodHeadEquip(GodhHead_weapon, _godHeadInfo.equip.weapon);
            SetGodHeadEquip(GodHead_clothe, _godHeadInfo.equip.clothe);
            SetGodHeadEquip(GodHead_shoe, _godHeadInfo.equip.shoe);
            SetGodHeadEquip(Godhead_ring, _godHeadInfo.equip.ring);
            SetGodHeadEquip(Godhead_necklace, _godHeadInfo.equip.necklace);
            SetGodHeadEquip(Godhead_helmet, _godHeadInfo.equip.helmet);

            UpdateGodheadEvolutionBtn(_godHeadInfo);//更新神格的进化按钮

            Text topName = CachedTransform.Find("Center/GodHead/AdvanceLevel/name").GetComponent<Text>();
            topName.text = GodHeadController.Instance.GetGodHeadTopName(_godHeadInfo.godHood.ini_id, _godHeadInfo.godHood.quality);

            Image skill1bg = CachedTransform.Find("Center/GodHead/UseGO/skillicon1bg/Image").GetComponent<Image>();
            Image skill2bg = CachedTransform.Find("Center/GodHead/UseGO/skillicon2bg/Image").GetComponent<Image>();
            Button skill1bgButton = CachedTransform.Find("Center/GodHead/UseGO/skillicon1bg").GetComponent<Button>();
            Button skill2bgButton = CachedTransform.Find("Center/GodHead/UseGO/skillicon2bg").GetComponent<Button>();
            skill1bg.SetNativeSize();
            skill2bg.SetNativeSize();

            skill1bgButton.onClick.RemoveAllListeners();
            skill2bgButton.onClick.RemoveAllListeners();

            // A skill id of 0 or less means the skill slot is empty and its icon is hidden.
            if (_godHeadInfo.godHood.skill1 > 0)
            {
                SkillVO skill1VO = Singleton<StaticHttpData>.Instance.GetSkill(_godHeadInfo.godHood.skill1);
                Sprite spr = Resources.Load<Sprite>("icon/Skills/" + skill1VO.icon);
                skill1bg.sprite = spr;
                skill1bg.gameObject.SetActive(true);
            }
            else
            {
                skill1bg.gameObject.SetActive(false);
            }
            if (_godHeadInfo.godHood.skill2 > 0)
            {
                SkillVO skill2VO = Singleton<StaticHttpData>.Instance.GetSkill(_godHeadInfo.godHood.skill2);
                Sprite spr = Resources.Load<Sprite>("icon/Skills/" + skill2VO.icon);
                skill2bg.sprite = spr;
                skill2bg.gameObject.SetActive(true);
            }
            else
            {
                skill2bg.gameObject.SetActive(false);
            }

            skill1bgButton.onClick.AddListener(() =>//技能1浮动按钮
            {
                string text = GodHeadController.Instance.GetGodHeadSkillText(_godHeadInfo.godHood.ini_id, _godHeadInfo.godHood.quality, _godHeadInfo.godHood.skill1, 0);
                DialogSystem.Instance.ShowTipsDialog(text);                
            });

            skill2bgButton.onClick.AddListener(() =>//技能2浮动按钮
            {
                string text = GodHeadController.Instance.GetGodHeadSkillText(_godHeadInfo.godHood.ini_id, _godHeadInfo.godHood.quality, _godHeadInfo.godHood.skill2, 1);
                DialogSystem.Instance.ShowTipsDialog(text);
            });

            Button attrBtn = CachedTransform.Find("Center/GodHead/UseGO/attrBtn").GetComponent<Button>();
            attrBtn.onClick.RemoveAllListeners();
            attrBtn.onClick.AddListener(() =>
            {
                string text = GodHeadController.Instance.GetGodHeadAttrText();
                DialogSystem.Instance.ShowTipsDialog(text);
            });
        }

        /// <summary>
        /// Fills one godhead slot, keyed by the slot GameObject's name (weapon 1, ring 2, necklace
        /// 3, helmet 4, clothe 5, shoe 6 as the package subtype). An empty slot with candidates in
        /// the package shows an add icon that opens the choice list and equips the pick at position
        /// 0. An empty slot with no candidates hides the icon. A filled slot opens tips with
        /// change, unload and forge.
        /// </summary>
        private void SetGodHeadEquip(ItemIconView itemPart, PackageInfoVO showItem)
        {
            int SkillPos = 0;
            _itemPart = itemPart;
            List<PackageInfoVO> ItemList = new List<PackageInfoVO>();
            switch (itemPart.name)
            {
                case "weapon":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 1);//获取权杖
                    weaponList = ItemList;
                    break;
                case "clothe":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 5);//获取衣服
                    clotheList = ItemList;
                    break;
                case "shoe":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 6);//获取靴子
                    shoeList = ItemList;
                    break;
                case "helmet":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 4);//获取帽子
                    helmetList = ItemList;
                    break;
                case "ring":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 2);//获取戒指
                    ringList = ItemList;
                    break;
                case "necklace":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 3);//获取项链
                    necklaceList = ItemList;
                    break;
            }
            if (showItem == null)
            {
                if (ItemList.Count != 0)
                {
                    // The click handler captures this call's ItemList, so the choice list shows
                    // the package contents as of the last redraw.
                    itemPart.InitAddIcon((obj) =>
                    {
                        if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
                        {
                            return;
                        }
                        for (int i = 0; i < ItemList.Count; i++)
                        {
                            Debug.Log("这里会有多少个呢?" + ItemList[i]);
                        }
                        DialogSystem.Instance.ShowAttrWeaponList(ItemList.ToArray(), (equip) =>//神格装备列表
                        {

                            PackageInfoVO[] package = new PackageInfoVO[] { equip };
                            AttributeController.Instance.EquipGodHead(package, SkillPos, _godHeadInfo.godHood.ini_id);
                        });
                    });
                }
                else
                {
                    itemPart.hideGodHeadEquipIcon();
                }
            }
            else
            {
                itemPart.Init(showItem, (equip, obj) =>
                {
                    Debug.Log("itemList:" + ItemList.ToString() + " equip:" + equip + " _godHeadInfo.godHood.ini_id" + _godHeadInfo.godHood.ini_id);
                    if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
                    {
                        return;
                    }
                    // The filled-slot tips always use state 2 and the GodHeadAttrUser button set,
                    // with all three button flags on.
                    int state = 2;
                    PropsController.PropsButton buttonType = MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser ? PropsController.PropsButton.NullBtn : PropsController.PropsButton.GodHeadAttrUser;

                    bool[] boolArr = new bool[3] { true, true, true };
                    DialogSystem.Instance.ShowItemTipsDialog(showItem, (click) =>
                    {
                        switch (click.name)
                        {
                            case "change_Btn":
                                GodHeadEquipChange(itemPart.name, _godHeadInfo.godHood.ini_id);
                                break;
                            case "disboard_Btn":
                                AttributeController.Instance.UnloadEquipGodHead(itemPart.name, _godHeadInfo.godHood.ini_id);
                                break;
                            case "forge_Btn":
                                GodHeadForgeEquip(itemPart.name, _godHeadInfo.godHood.ini_id, showItem);
                                break;
                        }
                    }, PropsController.PropsButton.GodHeadAttrUser, boolArr, state);
                });

            }
        }

        /// <summary>
        /// Reloads the package items for the slot type and opens the choice list. The equip request
        /// uses the controller's current godhead id, not the ini_id argument, which is only logged.
        /// </summary>
        public void GodHeadEquipChange(string sPos, int ini_id)
        {
            Debug.Log(ini_id + " 点击了更换神格装备" + sPos);
            List<PackageInfoVO> ItemList = new List<PackageInfoVO>();
            switch (sPos)
            {
                case "weapon":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 1);//获取权杖
                    weaponList = ItemList;
                    break;
                case "clothe":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 5);//获取衣服
                    clotheList = ItemList;
                    break;
                case "shoe":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 6);//获取靴子
                    shoeList = ItemList;
                    break;
                case "helmet":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 4);//获取帽子
                    helmetList = ItemList;
                    break;
                case "ring":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 2);//获取戒指
                    ringList = ItemList;
                    break;
                case "necklace":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 3);//获取项链
                    necklaceList = ItemList;
                    break;
            }
            DialogSystem.Instance.ShowAttrWeaponList(ItemList.ToArray(), (equip) =>
            {
                PackageInfoVO[] package = new PackageInfoVO[] { equip };
                AttributeController.Instance.EquipGodHead(package, 0, GodHeadController.Instance.GodHead.godHood.ini_id);
            }
            );
        }

        /// <summary>
        /// Level 0 is shown as 1. Stars: the first star children get the lit sprite and the rest up
        /// to index 9 the unlit one, so GO_StarList needs at least ten children. Example: star 3
        /// lights children 0 to 2 and dims 3 to 9.
        /// </summary>
        private void SetStarAndLv()
        {
            int lv = _godHeadInfo.godHood.lv;
            if (lv == 0)//判空
            {
                lv = 1;
            }
            UVI_GodHeadAdvanceLevel.SetCur(lv);
            Txt_Fighting.text = _godHeadInfo.godHood.attack.ToString();
            Txt_Defense.text = _godHeadInfo.godHood.armor.ToString();
            Txt_Life.text = _godHeadInfo.godHood.hp.ToString();


            for (int i = 0; i < _godHeadInfo.godHood.star; i++)//激活星星
            {
                GO_StarList.transform.GetChild(i).GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/icon_star");
            }
            for (int i = _godHeadInfo.godHood.star; i < 10; i++)
            {
                GO_StarList.transform.GetChild(i).GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/icon_noStar");
            }
        }


        /// <summary>
        /// Same badge logic as SetPower, using the godhead's Power and the current type's slot in
        /// _typeNum. It shows for any data owner, and the baseline is updated before the badge so
        /// the same change is not shown twice.
        /// </summary>
        private void SetGodHeadPower()
        {
            Debug.Log("调用了神格战斗力");
            int cur = _typeNum[(int)_type];
            int delta = (_godHeadInfo.Power) - cur;
            Isv_power.SetValue(_godHeadInfo.Power, delta != 0);
            if (delta == 0)
            {
                return;
            }
            _typeNum[(int)_type] = _godHeadInfo.Power;
            PlusNumGO.gameObject.SetActive(true);
            if (delta > 0)
            {
                PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(true);
                PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(false);
            }
            else if (delta < 0)
            {
                PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(false);
                PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(true);
            }
            Isv_addPower.SetValue(Math.Abs(delta));
            M6Main.Instance.DelayExecute(1.0f, () =>
            {
                PlusNumGO.gameObject.SetActive(false);
              
            });
        }
        #endregion
        /// <summary>
        /// Calls the 3D camera's DestoryCallback as the view is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _ui3dCamera.DestoryCallback();
        }
    }
}

/*
 * Drives the forge screen, where five tab buttons (Streng, Advance, Mosaic, Change and Compose)
 * and a god-head advance mode share one bottom panel and one item grid on the bound ForgeView.
 * Each tab entry method picks the first worn item, rebuilds the bottom panel from a Resources
 * prefab and calls InitWeaponList, which fills the grid according to the highlighted button. The
 * choose-end methods switch the selected item, and OnBtnClick acts on it by dispatching on
 * PanelType to a server request. That request's reply updates ChooseEquip in place, plays an
 * effect and rebuilds the panel. isShowEffect stays set while an effect plays and makes OnBtnClick
 * ignore input, and the two bubble-tip validators are re-run after every forge action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Galletor.Hunter.Framework.Language;
using System.Collections.Generic;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Forge;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Controller.HUD;
using LitJson;
using System.Linq;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Controller.WeaponList;
using Galletor.Hunter.Controller.Index;
using Galletor.Hunter.Assets;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.Controller.Forge
{
    public class ForgeController : BasicSceneController<ForgeView>
    {
        /// <summary>
        /// Gems of type 1 followed by gems of type 2, rebuilt in that order by ComposeBtn and by
        /// the compose branch of InitWeaponList; the compose grid tiles follow this list.
        /// </summary>
        private List<PackageInfoVO> GemList;
        /// <summary>
        /// Tab button whose Choose child is currently shown. Every tab switch hides the old
        /// button's Choose child before showing the new one's. InitWeaponList picks the list to
        /// build by comparing this reference with the view's buttons, so while it is still null no
        /// list is built.
        /// </summary>
        private Button currentBtn;
        /// <summary>
        /// Which panel the bottom area shows. OnBtnClick dispatches on this value, and only Streng,
        /// Advance and GodHeadAdvance lead to a server action there.
        /// </summary>
        public enum ForgePanelType
        {
            Streng,
            Advance,
            Mosaic,
            Sophistication,
            Compose,
            GodHeadAdvance,
        }
        public enum ResultType
        {
            StrengSuccess,
            StrengFail,
            WeaponAdvance,
            GoldWeaponAdvance,
        }

        /// <summary>
        /// Item that strengthening, advancing and god-head advancing act on. Server replies change
        /// this object in place (level, star fields, itemId), and the changed object is then handed
        /// to UserModel.SetUserEquipment.
        /// </summary>
        PackageInfoVO ChooseEquip = null;
        /// <summary>
        /// Slot of ChooseEquip; its enum name is sent as the type field of the levelUpInfo, levelUp
        /// and starUp requests.
        /// </summary>
        EquipmentPart ChooseEquipType;


        ServerEquipmentPart GodHeadChooseEquipType;
        /// <summary>
        /// The values 1 and 2 are set explicitly, so an int cast yields 1 and 2 rather than 0 and
        /// 1.
        /// </summary>
        public enum SothisticationType
        {
            SothisticationAttack = 1,
            SothisticationDefence = 2,
        }

        /// <summary>
        /// Created as soon as the class is first used; the constructor runs at that point and
        /// registers the two tip validators before any view is bound.
        /// </summary>
        private static readonly ForgeController mInstance = new ForgeController();

        public static ForgeController Instance { get { return mInstance; } }
        public ForgePanelType PanelType;
        /// <summary>
        /// Cached user attributes. InitForgeWithOutWeapon and ChooseWeapon always refresh the
        /// cache, while StrengChooseEndView and AdvanceChooseEndView fill it only when it is null.
        /// InitWeaponList and MosaicBtn read this cache rather than UserModel, so one of those
        /// methods must have run first.
        /// </summary>
        AttrUserInfoVO User;
        /// <summary>
        /// Set by CreateEffect and cleared when its timer fires. OnBtnClick and the two
        /// Init...WithOutWeapon methods return at once while it is true, so no second request or
        /// panel switch starts during an animation.
        /// </summary>
        public bool isShowEffect = false;
        /// <summary>
        /// Timer of the most recent effect; each CreateEffect call replaces it.
        /// </summary>
        public Timer _Timer;
        private const string LV90 = "LV.90";
        private const string LV100 = "LV.100";
        /// <summary>
        /// Highest strengthen level. It starts at 10 and is overwritten by maxLev from every
        /// levelUpInfo reply. SetItemIcon compares ChooseEquip.level against it to choose between
        /// the +level text and the diamond marker.
        /// </summary>
        public int nMaxLev = 10;
        /// <summary>
        /// Cost item id from the last levelUpInfo reply, copied into StrengInfo as the cost item.
        /// </summary>
        private int nItemID;
        /// <summary>
        /// Position and id of the god-head item, sent as pos and ini_id by AdvanceGodHeadEquip.
        /// Both are read from the singleton, so they must be set before OnBtnClick runs in
        /// GodHeadAdvance mode.
        /// </summary>
        public string sPos;
        public int ini_id;
        /// <summary>
        /// Worn items by slot, rebuilt from getUserEquipList by every tab entry and by
        /// InitWeaponList.
        /// </summary>
        private Dictionary<EquipmentPart, PackageInfoVO> showDictionary;
        /// <summary>
        /// Alarm last registered by registerAlarm, kept so the next call can unregister it first.
        /// </summary>
        private Galletor.Hunter.Framework.GameTime.Alarm _lastAlarm;



        /// <summary>
        /// 专铸成功的类型获取
        /// </summary>
        /// <param name="part"></param>
        /// <returns></returns>
        public SothisticationType GetSothisticationType(EquipmentPart part)
        {
            // Weapon and both rings give the attack type; every other part, such as helmet or
            // jade, falls to defence.
            SothisticationType type = SothisticationType.SothisticationAttack;
            if (part == EquipmentPart.weapon || part == EquipmentPart.ring1 || part == EquipmentPart.ring2)
            {
                type = SothisticationType.SothisticationAttack;
            }
            else
            {
                type = SothisticationType.SothisticationDefence;
            }
            return type;
        }

        /// <summary>
        /// Registers both validators under their button names. StrengEquip, AdvanceEquip and
        /// AdvanceGodHeadEquip later push fresh results to the same names through CallNotice.
        /// </summary>
        public ForgeController()
        {
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Pack_String_Advence.ToString(), ValidateShowBuildAdvance);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Pack_String_String.ToString(), ValidateShowBuildStreng);
        }

        /// <summary>
        /// Empty state of the strengthen tab, which ChooseWeapon uses when the user wears nothing.
        /// It shows the view, highlights the Streng button and replaces the bottom panel with the
        /// ChooseEquip prompt.
        /// </summary>
        public void InitForgeWithOutWeapon()
        {
            if (isShowEffect)
            {
                return;
            }
            User = UserModel.Instance.AttrUserInfoVO;
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom, HUDViewTopsButtonState.None);
            PanelType = ForgePanelType.Streng;
            if (currentBtn != null)
            {
                currentBtn.transform.Find("Choose").gameObject.SetActive(false);
            }
            currentBtn = View.Streng_Btn;
            currentBtn.transform.Find("Choose").gameObject.SetActive(true);
            // Clearing first makes the new prompt child 0 of the bottom panel, which
            // SetStrengChooseView reads by index.
            RemoveAllChild(View.ButtomPanel);
            CreateUi("GUI/Forge/ChooseEquip", View.ButtomPanel);
            SetStrengChooseView();
        }

        /// <summary>
        /// Advance tab entry. With equipment worn it opens the upstar panel for the selected item;
        /// otherwise it shows the ChooseEquip prompt and hides the grid.
        /// </summary>
        public void InitAdvanceWithOutWeapon()
        {
            if (isShowEffect)
            {
                return;
            }
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom, HUDViewTopsButtonState.None);
            PanelType = ForgePanelType.Advance;
            if (currentBtn != null)
            {
                currentBtn.transform.Find("Choose").gameObject.SetActive(false);
            }
            currentBtn = View.Advance_Btn;
            currentBtn.transform.Find("Choose").gameObject.SetActive(true);
            RemoveAllChild(View.ButtomPanel);
            // Reads UserModel directly, so this works even when the User cache is still empty.
            showDictionary = getUserEquipList(UserModel.Instance.AttrUserInfoVO);


            if (showDictionary.ToList().Count > 0)
            {
                // A selection left from an earlier tab is kept. Only when nothing is chosen yet
                // does the first filled slot (weapon first, jade last, see getUserEquipList)
                // become the default.
                if (ChooseEquip == null)
                {
                    ChooseEquipType = showDictionary.ToList()[0].Key;
                    ChooseEquip = showDictionary.ToList()[0].Value;
                }
                View.List.SetActive(true);
                // The panel is built before the grid. InitWeaponList then marks grid child 0 as
                // chosen, whichever item was passed here.
                AdvanceChooseEndView(ChooseEquipType, ChooseEquip);
                InitWeaponList();
            }
            else
            {
                View.List.SetActive(false);
                CreateUi("GUI/Forge/ChooseEquip", View.ButtomPanel);
                SetAdvanceChooseView();
            }
        }

        /// <summary>
        /// 强化提示界面
        /// </summary>
        private void SetStrengChooseView()
        {
            // The prompt is taken from index 0 of the bottom panel, so callers clear the panel and
            // create the ChooseEquip prefab right before this call.
            GameObject chooseView = View.ButtomPanel.transform.GetChild(0).gameObject;
            if (chooseView == null)
            {
                return;
            }
            chooseView.transform.Find("IntroduceTxt").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "streng tips1");
            chooseView.transform.Find("Browse/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "streng tips2");
            // Both preview items get the fixed LV.90 label. Item 1 shows a +9 text in place of the
            // diamond marker, and item 2 gets a fixed icon from Resources.
            chooseView.transform.Find("Browse/BrowsItem1/Level").GetComponent<Text>().text = LV90;
            chooseView.transform.Find("Browse/BrowsItem2/Level").GetComponent<Text>().text = LV90;
            chooseView.transform.Find("Browse/BrowsItem1/Diamond").gameObject.SetActive(false);
            chooseView.transform.Find("Browse/BrowsItem1/Text").gameObject.SetActive(true);
            chooseView.transform.Find("Browse/BrowsItem1/Text").GetComponent<Text>().text = "+9";
            chooseView.transform.Find("Browse/BrowsItem2/icon").gameObject.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/equip_10");
            // Tapping the top item here only plays the click sound; the advance prompt instead
            // opens the full weapon list dialog.
            EventTriggerListener.Get(chooseView.transform.Find("TopItem").gameObject).onClick = (GameObject go) =>
            {
                AudioManager.Instance.PlayClick();
            };
            // The new-hand pointer stays only while the level-up guide flag is set, the Streng
            // button is highlighted and the user has equipment; in every other case it is
            // destroyed.
            if (PackageController.Instance.equip_levelup_guide && currentBtn == View.Streng_Btn && UserModel.Instance.HasEquipments)
            {
            }
            else
            {
                NewHandsController.Instance.DestoryPoint();
            }
        }
        /// <summary>
        /// 进阶提示界面
        /// </summary>
        private void SetAdvanceChooseView()
        {

            // Resets every grid tile through SetButton before the prompt is filled in.
            if (View.Grid.childCount > 0)
            {
                for (int i = 0; i < View.Grid.childCount; i++)
                {
                    View.Grid.GetChild(i).GetComponent<WeaponItem>().SetButton();
                }
            }
            GameObject chooseView = View.ButtomPanel.transform.GetChild(0).gameObject;
            if (chooseView == null)
            {
                return;
            }
            chooseView.transform.Find("IntroduceTxt").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "advance tips1");
            chooseView.transform.Find("Browse/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "advance tips2");
            // Unlike the strengthen prompt, which shows LV.90 on both preview items, this one goes
            // from LV.90 with the diamond marker to LV.100.
            chooseView.transform.Find("Browse/BrowsItem1/Level").GetComponent<Text>().text = LV90;
            chooseView.transform.Find("Browse/BrowsItem2/Level").GetComponent<Text>().text = LV100;
            chooseView.transform.Find("Browse/BrowsItem1/Diamond").gameObject.SetActive(true);
            chooseView.transform.Find("Browse/BrowsItem1/Text").gameObject.SetActive(false);
            chooseView.transform.Find("Browse/BrowsItem2/icon").gameObject.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/equip_11");
            EventTriggerListener.Get(chooseView.transform.Find("TopItem").gameObject).onClick = (GameObject go) =>
            {
                AudioManager.Instance.PlayClick();
                DialogSystem.Instance.ShowAllWeaponList(User, null);
            };
            // The pointer is destroyed only while the guide flag is set, which is the reverse of
            // the condition in SetStrengChooseView.
            if (PackageController.Instance.equip_levelup_guide)
            {
                NewHandsController.Instance.DestoryPoint();
            }
        }
        /// <summary>
        /// 强化  选择后返回界面
        /// </summary>
        /// <param name="type"></param>
        /// <param name="choose"></param>
        public void StrengChooseEndView(EquipmentPart type, PackageInfoVO choose, int h = 0)
        {
            Debug.Log("重新更新了吗  重新更新了吗");
            // Moves the chosen marker: every active marker is turned off, and the tile whose
            // userItemId equals the new choice is turned on. choose must be non-null here and
            // below.
            if (View.Grid.childCount > 0)
            {
                for (int i = 0; i < View.Grid.childCount; i++)
                {
                    if (View.Grid.GetChild(i).Find("WeaponBack/choose").gameObject.activeSelf)
                    {
                        View.Grid.GetChild(i).Find("WeaponBack/choose").gameObject.SetActive(false);
                    }
                    if (View.Grid.GetChild(i).GetComponent<WeaponItem>().WeaponInfo.userItemId == choose.userItemId)
                    {
                        View.Grid.GetChild(i).Find("WeaponBack/choose").gameObject.SetActive(true);
                    }
                }
            }
            // Stored before the request, so the reply handler and the later strengthen action both
            // use this selection.
            ChooseEquip = choose;
            ChooseEquipType = type;
            EquipmentVO equip = new EquipmentVO(choose);
            if (User == null)
            {
                User = UserModel.Instance.AttrUserInfoVO;
            }
            if (!View.IsVisible)
            {
                View.Show();
                HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom, HUDViewTopsButtonState.None);
            }

            PanelType = ForgePanelType.Streng;
            // The highlight is swapped only when another tab was active, so the refresh after each
            // strengthen leaves it as it is.
            if (currentBtn != View.Streng_Btn)
            {
                if (currentBtn != null)
                {
                    currentBtn.transform.Find("Choose").gameObject.SetActive(false);
                }
                currentBtn = View.Streng_Btn;
                currentBtn.transform.Find("Choose").gameObject.SetActive(true);
            }
            // Asks the server for the next-level cost, rate and power of this slot. The bottom
            // panel is rebuilt only inside the reply, so until the reply arrives the previous
            // panel stays on screen.
            WWWForm param = new WWWForm();
            param.AddField("type", ChooseEquipType.ToString());
            HTTP.JsonAct("?act=Equip.levelUpInfo", param,
                (GameResponse ret) =>
                {
                    // nMaxLev is kept on the controller because SetItemIcon reads it later.
                    // nItemID is also copied into StrengInfo as the cost item id.
                    nMaxLev = ret.data["maxLev"].GetType<int>();
                    nItemID = ret.data["itemID"].GetType<int>();
                    StrengInfo strengVO = new StrengInfo();
                    strengVO.nLevel = ret.data["level"].GetType<int>();
                    strengVO.nCostItemId = nItemID;
                    strengVO.nCostItemNum = ret.data["num"].GetType<int>();
                    strengVO.nRate = ret.data["rate"].GetType<int>();
                    strengVO.nPower = ret.data["power"].GetType<int>();
                    strengVO.nNewPower = ret.data["newPower"].GetType<int>();
                    strengVO.nCostMoney = ret.data["money"].GetType<int>();
                    Debug.Log("ssahdliwahdfowaueropwfyhaowhfd");
                    // For example, with maxLev 10 an item at level 10 gets the max view, while an
                    // item at level 9 gets the ShowEquip panel with the costs of level 10.
                    if (ChooseEquip.level >= nMaxLev)
                    {
                        // 强化等级达到上限时，显示上限界面
                        StrengMaxView();
                    }
                    else
                    {
                        RemoveAllChild(View.ButtomPanel);
                        GameObject showEquip = CreateUi("GUI/Forge/ShowEquip", View.ButtomPanel);
                        // h is forwarded unchanged; StrengEquip passes its isPay value here when
                        // it refreshes the panel.
                        showEquip.GetComponent<ShowEquipView>().SetStrengInfo(ChooseEquip, strengVO,h);
                        EventTriggerListener.Get(showEquip.transform.Find("TopView/TopItem").gameObject).onClick = (GameObject go) =>
                        {
                            AudioManager.Instance.PlayClick();
                        };
                    }
                },
                _CheckError: true
            );
        }

        //八神神将武器进阶
        public void GodHeadAdvanceChooseEndView(string sPos, int ini_id, PackageInfoVO choose)
        {
            // Only ChooseEquip is updated. The sPos and ini_id parameters hide the fields of the
            // same names and are only forwarded to the view, so the fields that
            // AdvanceGodHeadEquip sends must be set elsewhere.
            ChooseEquip = choose;

            if (!View.IsVisible)
            {
                View.Show();
                HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom, HUDViewTopsButtonState.None);
            }
            // This mode reuses the Advance button highlight, but OnBtnClick routes it to
            // AdvanceGodHeadEquip.
            PanelType = ForgePanelType.GodHeadAdvance;
            if (currentBtn != View.Advance_Btn)
            {
                if (currentBtn != null)
                {
                    currentBtn.transform.Find("Choose").gameObject.SetActive(false);
                }
                currentBtn = View.Advance_Btn;
                currentBtn.transform.Find("Choose").gameObject.SetActive(true);
            }
            AdvanceVO result = StaticHttpData.Instance.GetAdvance(ChooseEquip.itemId);
            Debug.Log("进阶物品的ID信息:" + ChooseEquip.itemId);
            RemoveAllChild(View.ButtomPanel);
            // Unlike the normal advance path, this builds the ShowEquip prefab and calls its
            // SetAdvanceInfo overload that takes position and id.
            GameObject upgradeView = CreateUi("GUI/Forge/ShowEquip", View.ButtomPanel);
            upgradeView.GetComponent<ShowEquipView>().SetAdvanceInfo(sPos, ini_id, ChooseEquip);
        }



        /// <summary>
        /// 进阶选择之后装备列表
        /// </summary>
        /// <param name="type"></param>
        /// <param name="choose"></param>
        public void AdvanceChooseEndView(EquipmentPart type, PackageInfoVO choose, System.Action<PackageInfoVO> callback = null, int i = 0)
        {
            // With a callback, a null choice returns before any state changes. Otherwise the
            // callback receives the item first, and the panel is rebuilt afterwards.
            if (callback != null)
            {
                if (choose == null)
                {
                    return;
                }
                else
                {
                    callback(choose);
                }
            }

            // Every grid tile is reset through SetButton, as the other choose-end views also do.
            if (View.Grid.childCount > 0)
            {
                for (int j = 0; j < View.Grid.childCount; j++)
                {
                    View.Grid.GetChild(j).GetComponent<WeaponItem>().SetButton();
                }
            }
            

            // Updates the shared selection, so OnBtnClick acts on this item and slot next.
            ChooseEquip = choose;
            ChooseEquipType = type;
            if (User == null)
            {
                User = UserModel.Instance.AttrUserInfoVO;
            }
            
            if (!View.IsVisible)
            {
                View.Show();
                HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom, HUDViewTopsButtonState.None);
            }
            // Sets PanelType to Advance so OnBtnClick sends the next action to AdvanceEquip.
            PanelType = ForgePanelType.Advance;

            if (currentBtn != View.Advance_Btn)
            {
                if (currentBtn != null)
                {
                    currentBtn.transform.Find("Choose").gameObject.SetActive(false);
                }
                currentBtn = View.Advance_Btn;
                currentBtn.transform.Find("Choose").gameObject.SetActive(true);
            }

            AdvanceVO result = StaticHttpData.Instance.GetAdvance(ChooseEquip.itemId);
            RemoveAllChild(View.ButtomPanel);
            // The upstar panel receives the same callback and i. AdvanceEquip passes both back
            // here after every result, so they carry over from one round to the next.
            GameObject advanceView = CreateUi("GUI/Forge/Upstar", View.ButtomPanel);
            advanceView.GetComponent<ShowUpstarView>().SetAdvanceInfo(ChooseEquip,callback,i);
        }

        /// <summary>
        /// Shown when the item has reached the strengthen maximum. The top tile is filled by
        /// SetItemIcon, and the use button switches to the advance panel for the same item and
        /// slot.
        /// </summary>
        private void StrengMaxView()
        {
            RemoveAllChild(View.ButtomPanel);
            GameObject maxView = CreateUi("GUI/Forge/EquipMax", View.ButtomPanel);
            SetItemIcon(maxView.transform.Find("TopItem").gameObject);
            EventTriggerListener.Get(maxView.transform.Find("TopItem").gameObject).onClick = (GameObject go) =>
            {
                AudioManager.Instance.PlayClick();
            };
            // The text gets the item's base level plus 10; for example, a level 90 item shows 100.
            maxView.transform.Find("Info/IntroText").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("forge", "streng max", (ChooseEquip.ItemVO.level + 10));
            maxView.transform.Find("UseBtn/advance").gameObject.SetActive(true);
            EventTriggerListener.Get(maxView.transform.Find("UseBtn").gameObject).onClick = (GameObject go) =>
            {
                AudioManager.Instance.PlayClick();
                AdvanceChooseEndView(ChooseEquipType, ChooseEquip);
            };

        }

        /// <summary>
        /// Advance counterpart of StrengMaxView. It hides the star list, shows the advance-max
        /// text, and its button goes back to the strengthen panel for the same item.
        /// </summary>
        private void AdvanceNoMaxView()
        {
            RemoveAllChild(View.ButtomPanel);
            GameObject maxView = CreateUi("GUI/Forge/EquipMax", View.ButtomPanel);
            SetItemIcon(maxView.transform.Find("TopItem").gameObject);
            EventTriggerListener.Get(maxView.transform.Find("TopItem").gameObject).onClick = (GameObject go) =>
            {
                AudioManager.Instance.PlayClick();
            };
            maxView.transform.Find("Info/starList").gameObject.SetActive(false);
            maxView.transform.Find("Info/IntroText").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "advance max");
            maxView.transform.Find("UseBtn/streng").gameObject.SetActive(true);
            EventTriggerListener.Get(maxView.transform.Find("UseBtn").gameObject).onClick = (GameObject go) =>
            {
                AudioManager.Instance.PlayClick();
                StrengChooseEndView(ChooseEquipType, ChooseEquip);
            };
        }

        /// <summary>
        /// Fills an item tile from ChooseEquip, which must be set. It uses the icon, base level,
        /// name, strengthen level and quality.
        /// </summary>
        private void SetItemIcon(GameObject o)
        {
            Image icon = o.transform.Find("Image").GetComponent<Image>();
            // An icon value of "0" falls back to icon/item_1; any other value is used as a file
            // name under icon/.
            if (ChooseEquip.ItemVO.icon == "0")
            {
                icon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                icon.overrideSprite = Resources.Load("icon/" + ChooseEquip.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            Text lv = o.transform.Find("Level").GetComponent<Text>();
            lv.text = string.Format("LV.{0}", ChooseEquip.ItemVO.level);
            o.transform.Find("Name").GetComponent<Text>().text = ChooseEquip.ItemVO.name;
            // Below nMaxLev the tile shows the strengthen level as text, for example +7; at or
            // above it the diamond marker is shown instead.
            if (ChooseEquip.level < nMaxLev)
            {
                o.transform.Find("Plus").gameObject.SetActive(true);
                o.transform.Find("Diamond").gameObject.SetActive(false);
                o.transform.Find("Plus").GetComponent<Text>().text = string.Format("+{0}", ChooseEquip.level);
            }
            else
            {
                o.transform.Find("Plus").gameObject.SetActive(false);
                o.transform.Find("Diamond").gameObject.SetActive(true);
            }
            // An existing UV effect component is reused after its current effect is destroyed, so
            // repeated calls on the same tile neither stack components nor keep an old effect.
            UIUVEffectItem UIUv = o.GetComponent<UIUVEffectItem>();
            if (UIUv != null)
            {
                UIUv.DestoryEffect();
            }
            else
            {
                UIUv = o.AddComponent<UIUVEffectItem>();
            }
            // Quality picks the frame sprite, and qualities 3 to 5 also start a textured effect. A
            // value outside 0 to 5 changes no frame and starts no effect.
            switch (ChooseEquip.ItemVO.quality)
            {
                case 0:
                    o.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    o.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    o.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    o.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    UIUv.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new UnityEngine.Vector3(1.2f, 1.2f, 1.2f),16,14,true);
                    break;
                case 4:
                    o.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    UIUv.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new UnityEngine.Vector3(1.2f, 1.2f, 1.2f),16,14,true);
                    break;
                case 5:
                    o.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    UIUv.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new UnityEngine.Vector3(1f, 1f, 1f),25,14,true);
                    break;
            }
        }

        /// <summary>
        /// Single action entry for the panels. It is ignored while an effect plays and otherwise
        /// dispatched on PanelType. i is sent as isPay, callback receives the updated item, and
        /// IsOneKey applies only to strengthening; Mosaic, Sophistication and Compose do nothing
        /// here.
        /// </summary>
        public void OnBtnClick(int i = 0, System.Action<PackageInfoVO> callback = null, bool IsOneKey = false)
        {
            if (isShowEffect)
            {
                return;
            }
            if (PanelType == ForgePanelType.Advance)
            {
                AdvanceEquip(i, callback);
            }
            else if (PanelType == ForgePanelType.Streng)
            {
                StrengEquip(i, IsOneKey, callback);
            }
            else if (PanelType == ForgePanelType.GodHeadAdvance)
            {
                AdvanceGodHeadEquip();
            }
        }


        /// <summary>
        /// 装备强化
        /// </summary>
        private void StrengEquip(int i, bool IsOneKey, System.Action<PackageInfoVO> _callback)
        {
            // Sends the slot enum name as type and i as isPay.
            WWWForm param = new WWWForm();
            param.AddField("type", ChooseEquipType.ToString());
            param.AddField("isPay", i);
            Debug.Log("aaaaaaa" + IsOneKey);
            // The oneKey field is added only when set, with the text True; when false the field is
            // left out of the request.
            if (IsOneKey == true)
            {
                Debug.Log("一键强化了吗");
                param.AddField("oneKey", IsOneKey.ToString());
            }
            HTTP.JsonAct("?act=Equip.levelUp", param,
               (GameResponse ret) =>
               {
                   Debug.Log("返回信息hkufdshaliswrfyhasi;fhdkalfhiliseryfeilusfhkizshfkalsyifhiayyfhi" + ret.data.ToJson());
                   // Flag 1 is a success and flag 2 a failure. Any other value changes no level
                   // and plays no effect, but the tip, package and guide steps below still run.
                   int flag = ret.data["flag"].GetType<int>();
                   Debug.Log("最开始等级是多少呢" + ChooseEquip.level);
                   if (flag == 1)
                   {
                       // The level reported by the server is preferred; for example, equip.level 6
                       // sets 6 whatever the local value was. Only when equip or its level is
                       // missing is one level added locally.
                       if (ret.data["equip"] != null)
                       {
                           if (ret.data["equip"]["level"] != null)
                           {
                               ChooseEquip.level = (int)ret.data["equip"]["level"];
                           }
                           else
                           {
                               ChooseEquip.level += 1;
                           }
                       }
                       else
                       {
                           ChooseEquip.level += 1;
                       }

                       AudioManager.Instance.PlayStWin();
                       // The effect callback runs after the particle duration. It gives the
                       // caller's callback the updated item, then refreshes the panel through
                       // StrengChooseEndView, which sends a new levelUpInfo request.
                       CreateEffect("VFX/u_qjc", View.ButtomPanel,
                       delegate()
                       {
                           if (_callback != null)
                           {
                               Debug.Log("我们来看看等级加了没吧" + ChooseEquip.level);
                               _callback(ChooseEquip);
                           }
                           StrengChooseEndView(ChooseEquipType, ChooseEquip, i);
                       });
                       EquipmentVO vo = new EquipmentVO(ChooseEquip);
                       // These run at once, before the effect ends, so the user model and the grid
                       // already show the new level during the animation.
                       UserModel.Instance.SetUserEquipment(ChooseEquipType, ChooseEquip);
                       InitWeaponList();
                   }
                   else if (flag == 2)
                   {
                       AudioManager.Instance.PlayStLose();
                       // The failure effect has no callback: the caller's callback and the panel
                       // refresh run immediately, while isShowEffect still blocks input until the
                       // effect ends.
                       CreateEffect("VFX/u_qjs", View.ButtomPanel);
                       if (_callback != null)
                       {
                           _callback(ChooseEquip);
                       }
                       StrengChooseEndView(ChooseEquipType, ChooseEquip, i);
                   }
                   //添加装备之后刷新
                   ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_String_Advence.ToString(), ValidateShowBuildAdvance(null));
                   ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_String_String.ToString(), ValidateShowBuildStreng(null));

                   // Applied only when the reply contains packageChange.
                   if (ret.Data.Contains("packageChange"))
                   {
                       PackageModel.Instance.ModifyPackage(ret.Data["packageChange"].GetType<PackageChangeVO>());
                   }
                   // The first strengthen during the level-up guide reports the guide step to the
                   // server. The flag is cleared and the pointer and tips removed only inside that
                   // reply, so the guide stays active until the server answers.
                   if (PackageController.Instance.equip_levelup_guide)
                   {
                       WWWForm param1 = new WWWForm();
                       param1.AddField("type", "equip_levelup");
                       HTTP.JsonAct("?act=User.updateGuide", param1,
                    (GameResponse retdate) =>
                    {
                        PackageController.Instance.equip_levelup_guide = false;
                        NewHandsController.Instance.DestoryPoint();
                        NewHandsController.Instance.DestoryTips();
                    }, _CheckError: true);
                   }

               }, _CheckError: true);
        }

        /// <summary>
        /// Star-up request built like StrengEquip, with no one-key or guide handling. Here the
        /// package change is applied before the flag is checked.
        /// </summary>
        private void AdvanceEquip(int i, System.Action<PackageInfoVO> _callback)
        {
            WWWForm param = new WWWForm();
            param.AddField("type", ChooseEquipType.ToString());
            param.AddField("isPay", i);
            Debug.Log("type:"+ChooseEquipType.ToString());
            HTTP.JsonAct("?act=Equip.starUp", param,
                (GameResponse ret) =>
                {
                    int flag = ret.data["flag"].GetType<int>();
                    if (ret.Data.Contains("packageChange"))
                    {
                        PackageModel.Instance.ModifyPackage(ret.Data["packageChange"].GetType<PackageChangeVO>());
                    }
                    if (flag == 1)
                    {
                        Debug.Log("result:" + ret.data.ToJson());
                        AudioManager.Instance.PlayStWin();

                        // Each star field is copied only when present, so missing fields keep
                        // their previous values on ChooseEquip.
                        if (ret.data["star"] != null)
                        {
                            if (ret.data["star"]["nextPercentage"] != null)
                            {
                                ChooseEquip.nextPercentage = (int)ret.data["star"]["nextPercentage"];
                            }
                            if (ret.data["star"]["currentStar"] != null)
                            {
                                ChooseEquip.currentStar = (int)ret.data["star"]["currentStar"];
                            }
                            if (ret.data["star"]["currentPercentage"] != null)
                            {
                                ChooseEquip.currentPercentage = (int)ret.data["star"]["currentPercentage"];
                            }
                            if (ret.data["star"]["maxStar"] != null)
                            {
                                ChooseEquip.maxStar = (int)ret.data["star"]["maxStar"];
                            }
                        }

                        // Both success and failure rebuild the advance panel only after the
                        // effect, passing callback and i through. On success the user model and
                        // grid are also updated at once.
                        CreateEffect("VFX/u_jinjiechenggong", View.ButtomPanel,
                            delegate()
                            {
                                AdvanceChooseEndView(ChooseEquipType, ChooseEquip, _callback, i);
                            });
                        EquipmentVO vo = new EquipmentVO(ChooseEquip);
                        UserModel.Instance.SetUserEquipment(ChooseEquipType, ChooseEquip);
                        InitWeaponList();
                    }
                    else if (flag == 2)
                    {
                        Debug.Log("result:" + ret.data.ToJson());
                        Debug.Log("result:"+2);
                        AudioManager.Instance.PlayStLose();
                        CreateEffect("VFX/u_sjs", View.ButtomPanel,
                            delegate()
                            {
                                AdvanceChooseEndView(ChooseEquipType, ChooseEquip, _callback, i);
                            });
                    }
                    //添加装备之后刷新
                    ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_String_Advence.ToString(), ValidateShowBuildAdvance(null));
                    ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_String_String.ToString(), ValidateShowBuildStreng(null));
                }, _CheckError: true);
        }



        /// <summary>
        /// 八神神将武器进阶一次
        /// </summary>
        private void AdvanceGodHeadEquip()
        {

            // Instance is this singleton, so these are the object's own sPos and ini_id fields,
            // not values passed to GodHeadAdvanceChooseEndView.
            WWWForm param = new WWWForm();
            param.AddField("ini_id", Instance.ini_id);
            param.AddField("pos", Instance.sPos);
            HTTP.JsonAct("?act=Godhood.GodHeadEquipAdvance", param,
               (GameResponse ret) =>
               {
                   int flag = ret.data["flag"].GetType<int>();
                   if (flag == 1)
                   {
                       // On success the item moves to the next entry of the advance table: itemId
                       // is replaced by that entry's next_id, and no level or star field changes.
                       ChooseEquip.itemId = StaticHttpData.Instance.GetAdvance(ChooseEquip.itemId).next_id;
                       AudioManager.Instance.PlayStWin();
                       CreateEffect("VFX/u_jinjiechenggong", View.ButtomPanel,
                           delegate ()
                           {
                               GodHeadAdvanceChooseEndView(Instance.sPos, Instance.ini_id, ChooseEquip);
                           });
                       EquipmentVO vo = new EquipmentVO(ChooseEquip);
                   }
                   else if (flag == 2)
                   {
                       AudioManager.Instance.PlayStLose();
                       // The failure effect has no callback, so the god-head panel is not rebuilt;
                       // isShowEffect only blocks input until the effect ends.
                       CreateEffect("VFX/u_sjs", View.ButtomPanel, null);
                   }
                   //添加装备之后刷新
                   ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_String_Advence.ToString(), ValidateShowBuildAdvance(null));
                   ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_String_String.ToString(), ValidateShowBuildStreng(null));
                   if (ret.Data.Contains("packageChange"))
                   {
                       PackageModel.Instance.ModifyPackage(ret.Data["packageChange"].GetType<PackageChangeVO>());
                   }
               }, _CheckError: true);

        }

        /// <summary>
        /// Keeps at most one alarm from this controller registered with TimeManager by
        /// unregistering the previous alarm first.
        /// </summary>
        private void registerAlarm(long time)
        {
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, delegate()
            {
            });
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }

        public void ChangeBtn()
        {
            // Level gate: below the reforge unlock level, a confirm dialog shows the system name
            // and the required level, and the tab does not change.
            UnlockSystemVO system = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Reforge);
            if (UserModel.Instance.Level < system.unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(string.Format("{0}功能Lv{1}开启！", system.system, system.unlock_lv), null, null);
                return;
            }
            PanelType = ForgePanelType.Sophistication;
            if (currentBtn != null)
            {
                currentBtn.transform.Find("Choose").gameObject.SetActive(false);
            }
            currentBtn = View.Change_Btn;
            currentBtn.transform.Find("Choose").gameObject.SetActive(true);
            RemoveAllChild(View.ButtomPanel);
            GameObject soph = CreateUi("GUI/Forge/Sophistication", View.ButtomPanel);

            // Unlike the advance tab, this always selects the first filled slot and drops any
            // earlier selection.
            showDictionary = getUserEquipList(UserModel.Instance.AttrUserInfoVO);
            if (showDictionary.ToList().Count > 0)
            {
                View.List.gameObject.SetActive(true);
                ChooseEquipType = showDictionary.ToList()[0].Key;
                ChooseEquip = showDictionary.ToList()[0].Value;
                soph.GetComponent<SophisticationView>().ChooseItem(ChooseEquipType, ChooseEquip);
                InitWeaponList();
            }
            else
            {
                soph.GetComponent<SophisticationView>().Init();
                View.List.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// Switches the Sophistication panel to the given item by rebuilding only the bottom panel;
        /// the grid and its chosen marker are left as they are.
        /// </summary>
        public void SophisticationEndChooseView(EquipmentPart type, PackageInfoVO choose)
        {
            PanelType = ForgePanelType.Sophistication;
            if (currentBtn != null)
            {
                currentBtn.transform.Find("Choose").gameObject.SetActive(false);
            }
            currentBtn = View.Change_Btn;
            currentBtn.transform.Find("Choose").gameObject.SetActive(true);
            RemoveAllChild(View.ButtomPanel);
            GameObject soph = CreateUi("GUI/Forge/Sophistication", View.ButtomPanel);
            soph.GetComponent<SophisticationView>().ChooseItem(type, choose);
        }

        public void MosaicBtn()
        {
            // Same level gate as ChangeBtn, using the Mosaic module's unlock level.
            UnlockSystemVO system = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mosaic);
            if (UserModel.Instance.Level < system.unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(string.Format("{0}功能Lv{1}开启！", system.system, system.unlock_lv), null, null);
                return;
            }
            PanelType = ForgePanelType.Mosaic;
            if (currentBtn != null)
            {
                currentBtn.transform.Find("Choose").gameObject.SetActive(false);
            }
            currentBtn = View.Mosaic_Btn;
            currentBtn.transform.Find("Choose").gameObject.SetActive(true);
            RemoveAllChild(View.ButtomPanel);
            GameObject mosaic = CreateUi("GUI/Forge/MosaicView", View.ButtomPanel);

            // Reads the cached User, so ChooseWeapon or another method that fills User must have
            // run first.
            showDictionary = getUserEquipList(User);
            if (showDictionary.ToList().Count > 0)
            {
                View.List.gameObject.SetActive(true);
                ChooseEquipType = showDictionary.ToList()[0].Key;
                ChooseEquip = showDictionary.ToList()[0].Value;
                mosaic.GetComponent<MosaicView>().ChooseItem(ChooseEquipType, ChooseEquip);
                InitWeaponList();
            }
            else
            {
                View.List.gameObject.SetActive(false);
                mosaic.GetComponent<MosaicView>().Init();
            }
        }
        /// <summary>
        /// Rebuilds only the mosaic panel for the given item; the grid is left as it is.
        /// </summary>
        public void MosaicChooseEndView(EquipmentPart type, PackageInfoVO choose)
        {
            PanelType = ForgePanelType.Mosaic;
            if (currentBtn != null)
            {
                currentBtn.transform.Find("Choose").gameObject.SetActive(false);
            }
            currentBtn = View.Mosaic_Btn;
            currentBtn.transform.Find("Choose").gameObject.SetActive(true);
            RemoveAllChild(View.ButtomPanel);
            GameObject mosaic = CreateUi("GUI/Forge/MosaicView", View.ButtomPanel);
            mosaic.GetComponent<MosaicView>().ChooseItem(type, choose);
        }

        //宝石合成
        public void ComposeBtn()
        {
            // Compose tab entry. It does not check an unlock level and lists gems instead of worn
            // equipment.
            PanelType = ForgePanelType.Compose;
            if (currentBtn != null)
            {
                currentBtn.transform.Find("Choose").gameObject.SetActive(false);
            }
            currentBtn = View.Compose_Btn;
            currentBtn.transform.Find("Choose").gameObject.SetActive(true);
            RemoveAllChild(View.ButtomPanel);
            GameObject compose = CreateUi("GUI/Forge/CompoundView", View.ButtomPanel);
            // Gems of type 1 and then type 2 form one list, and the first gem becomes the default
            // choice. InitWeaponList later rebuilds the same list for the grid.
            GemList = PackageModel.Instance.GetItemsByType(ItemType.Gem, 1);

            List<PackageInfoVO> GemList2 = PackageModel.Instance.GetItemsByType(ItemType.Gem, 2);

            GemList.AddRange(GemList2);

            if (GemList.Count > 0)
            {
                View.List.gameObject.SetActive(true);
                PackageInfoVO chooseGem = GemList[0];
                compose.GetComponent<ComposeView>().ChooseItemEnd(chooseGem);
                InitWeaponList();
            }
            else
            {
                View.List.gameObject.SetActive(false);
                compose.GetComponent<ComposeView>().InitChooseView();
            }
        }

        // 宝石合成  界面返回
        public void ComposeChooseEndView(PackageInfoVO choose, System.Action<PackageInfoVO> _callback)
        {

            // Resets the grid tiles through SetButton, then rebuilds the compose panel with the
            // chosen gem and callback.
            if (View.Grid.childCount > 0)
            {
                for (int i = 0; i < View.Grid.childCount; i++)
                {
                    View.Grid.GetChild(i).GetComponent<WeaponItem>().SetButton();
                }
            }
            PanelType = ForgePanelType.Compose;
            if (currentBtn != null)
            {
                currentBtn.transform.Find("Choose").gameObject.SetActive(false);
            }
            currentBtn = View.Compose_Btn;
            currentBtn.transform.Find("Choose").gameObject.SetActive(true);
            RemoveAllChild(View.ButtomPanel);
            GameObject compose = CreateUi("GUI/Forge/CompoundView", View.ButtomPanel);
            compose.GetComponent<ComposeView>().ChooseGemItemEnd(choose, _callback);

        }
        /// <summary>
        /// Runs when the view is bound. It builds the grid once; before any tab is highlighted this
        /// only sets the spacing. It then wires each tab button to its entry method, and the back
        /// button shows the index screen.
        /// </summary>
        protected override void OnBind(ForgeView view)
        {
            base.OnBind(view);
            InitWeaponList();
            //强化
            view.Streng_Btn.onClick.AddListener(() =>
            {
                ChooseWeapon();
            });
            //进阶
            view.Advance_Btn.onClick.AddListener(() =>
            {
                InitAdvanceWithOutWeapon();
            });
            //宝石
            view.Mosaic_Btn.onClick.AddListener(() =>
            {
                MosaicBtn();
            });
            //专铸
            view.Change_Btn.onClick.AddListener(() =>
            {
                ChangeBtn();
            });
            //宝石合成
            view.Compose_Btn.onClick.AddListener(ComposeBtn);

            view.back_Btn.onClick.AddListener(() =>
            {
                IndexController.Instance.Show();
            });
        }

        /// <summary>
        /// 装备列表
        /// </summary>
        public void InitWeaponList()
        {
            // Default spacing for equipment tiles; the compose branch widens it to 50.
            View.Grid.GetComponent<GridLayoutGroup>().spacing = new Vector2(30, 0);
            // The branch follows the highlighted button, not PanelType, so GodHeadAdvance, which
            // highlights the Advance button, gets the advance list.
            if (currentBtn == View.Streng_Btn)
            {
                showDictionary = getUserEquipList(User);

                // With no equipment this branch keeps the old tiles; the advance branch instead
                // clears the grid whenever the dictionary exists, even when it is empty.
                if (showDictionary.ToList().Count > 0)
                {
                    DisplayUtils.DestoryAllChildren(View.Grid);
                    for (int i = 0; i < showDictionary.Count; i++)
                    {
                        GameObject WeaponItem = DisplayUtils.CreateUiToParent("GUI/WeaponList/WeaponItem", View.Grid);
                        // Each tile stores the item, its slot and the panel it belongs to.
                        WeaponItem.GetComponent<WeaponItem>().SetWeapon(showDictionary.ToList()[i].Value);
                        WeaponItem.GetComponent<WeaponItem>().type = showDictionary.ToList()[i].Key;
                        WeaponItem.GetComponent<WeaponItem>().ForgrType = ForgePanelType.Streng;
                        Debug.Log("itemid=" + showDictionary.ToList()[i].Value.itemId);
                    }
                }
            }
            else if (currentBtn == View.Advance_Btn)
            {
                showDictionary = getUserEquipList(User);
                if (showDictionary != null)
                {
                    DisplayUtils.DestoryAllChildren(View.Grid);
                    for (int i = 0; i < showDictionary.Count; i++)
                    {
                        GameObject WeaponItem = DisplayUtils.CreateUiToParent("GUI/WeaponList/WeaponItem", View.Grid);
                        WeaponItem.GetComponent<WeaponItem>().ForgrType = ForgePanelType.Advance;
                        WeaponItem.GetComponent<WeaponItem>().SetWeapon(showDictionary.ToList()[i].Value);
                        WeaponItem.GetComponent<WeaponItem>().type = showDictionary.ToList()[i].Key;
                    }
                }
            }
            else if (currentBtn == View.Mosaic_Btn)
            {
                showDictionary = getUserEquipList(User);
                if (showDictionary.ToList().Count > 0)
                {
                    DisplayUtils.DestoryAllChildren(View.Grid);
                    for (int i = 0; i < showDictionary.Count; i++)
                    {
                        GameObject WeaponItem = DisplayUtils.CreateUiToParent("GUI/WeaponList/WeaponItem", View.Grid);
                        WeaponItem.GetComponent<WeaponItem>().ForgrType = ForgePanelType.Mosaic;
                        WeaponItem.GetComponent<WeaponItem>().SetWeapon(showDictionary.ToList()[i].Value);
                        WeaponItem.GetComponent<WeaponItem>().type = showDictionary.ToList()[i].Key;
                    }
                }
            }
            else if (currentBtn == View.Change_Btn)
            {
                showDictionary = getUserEquipList(User);
                if (showDictionary.ToList().Count > 0)
                {
                    DisplayUtils.DestoryAllChildren(View.Grid);
                    for (int i = 0; i < showDictionary.Count; i++)
                    {
                        GameObject WeaponItem = DisplayUtils.CreateUiToParent("GUI/WeaponList/WeaponItem", View.Grid);
                        WeaponItem.GetComponent<WeaponItem>().ForgrType = ForgePanelType.Sophistication;
                        WeaponItem.GetComponent<WeaponItem>().SetWeapon(showDictionary.ToList()[i].Value);
                        WeaponItem.GetComponent<WeaponItem>().type = showDictionary.ToList()[i].Key;
                    }
                }
            }
            else if (currentBtn == View.Compose_Btn)
            {
                GemList = PackageModel.Instance.GetItemsByType(ItemType.Gem, 1);
                List<PackageInfoVO> GemList2 = PackageModel.Instance.GetItemsByType(ItemType.Gem, 2);
                GemList.AddRange(GemList2);
                View.Grid.GetComponent<GridLayoutGroup>().spacing = new Vector2(50, 0);
                // With no gems the previous tiles stay in the grid.
                if (GemList.Count > 0)
                {
                    DisplayUtils.DestoryAllChildren(View.Grid);
                    for (int i = 0; i < GemList.Count; i++)
                    {

                        GameObject WeaponItem = DisplayUtils.CreateUiToParent("GUI/WeaponList/WeaponItem", View.Grid);
                        WeaponItem.GetComponent<WeaponItem>().ForgrType = ForgePanelType.Compose;
                        WeaponItem.GetComponent<WeaponItem>().SetWeapon(GemList[i]);
                    }
                }
            }

            // After a rebuild, the first tile is marked chosen, which matches the default of
            // taking the first filled slot or first gem.
            if (View.Grid.childCount == 0)
            {

            }
            else if (View.Grid.childCount > 0)
            {
                View.Grid.GetChild(0).Find("WeaponBack/choose").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Hides the chosen marker on every grid tile; an empty grid needs no work.
        /// </summary>
        public void CloseChoose()
        {
            if (View.Grid.childCount == 0)
            {

            }
            else
            {
                for (int i = 0; i < View.Grid.childCount; i++)
                {
                    View.Grid.GetChild(i).Find("WeaponBack/choose").gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// 开始
        /// </summary>
        public void ChooseWeapon()
        {

            // Strengthen tab entry. It refreshes the User cache, then opens either the first
            // filled slot or the empty prompt.
            User = UserModel.Instance.AttrUserInfoVO;

            showDictionary = getUserEquipList(User);

            Debug.Log("HIKKADHSKHF" + showDictionary);
            if (showDictionary.ToList().Count > 0)
            {
                View.List.gameObject.SetActive(true);
                ChooseEquipType = showDictionary.ToList()[0].Key;
                ChooseEquip = showDictionary.ToList()[0].Value;
                // StrengChooseEndView runs first because it highlights the Streng button, which
                // InitWeaponList needs in order to pick the strengthen list. The panel itself
                // fills in later, when the server replies.
                StrengChooseEndView(ChooseEquipType, ChooseEquip);
                InitWeaponList();
            }
            else
            {
                View.List.gameObject.SetActive(false);
                InitForgeWithOutWeapon();
            }
        }
        /// <summary>
        /// 字典重排
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        private Dictionary<EquipmentPart, PackageInfoVO> getUserEquipList(AttrUserInfoVO user)
        {
            // Adds only non-null slots, in the fixed order weapon, helmet, clothe, pant, shoe,
            // belt, necklace, ring1, ring2, jade. Callers use entry 0 as the default, so a worn
            // weapon always comes first. With nothing worn the result is an empty dictionary, not
            // null.
            Dictionary<EquipmentPart, PackageInfoVO> _EquipmentDictionary = new Dictionary<EquipmentPart, PackageInfoVO>();
            if (user.equip.weapon != null)
            {
                _EquipmentDictionary.Add(EquipmentPart.weapon, user.equip.weapon);
            }
            if (user.equip.helmet != null)
            {
                _EquipmentDictionary.Add(EquipmentPart.helmet, user.equip.helmet);
            }
            if (user.equip.clothe != null)
            {
                _EquipmentDictionary.Add(EquipmentPart.clothe, user.equip.clothe);
            }
            if (user.equip.pant != null)
            {
                _EquipmentDictionary.Add(EquipmentPart.pant, user.equip.pant);
            }
            if (user.equip.shoe != null)
            {
                _EquipmentDictionary.Add(EquipmentPart.shoe, user.equip.shoe);
            }
            if (user.equip.belt != null)
            {
                _EquipmentDictionary.Add(EquipmentPart.belt, user.equip.belt);
            }
            if (user.equip.necklace != null)
            {
                _EquipmentDictionary.Add(EquipmentPart.necklace, user.equip.necklace);
            }
            if (user.equip.ring1 != null)
            {
                _EquipmentDictionary.Add(EquipmentPart.ring1, user.equip.ring1);
            }
            if (user.equip.ring2 != null)
            {
                _EquipmentDictionary.Add(EquipmentPart.ring2, user.equip.ring2);
            }
            if (user.equip.jade != null)
            {
                _EquipmentDictionary.Add(EquipmentPart.jade, user.equip.jade);
            }
            return _EquipmentDictionary;

        }

        #region 强化成功动画
        /// <summary>
        /// VFXPath  强化特效资源路径
        /// parent  特效的父节点
        /// CallBack  动画结束回调
        /// </summary>
        private void CreateEffect(string VFXPath, GameObject parent, System.Action CallBack = null)
        {
            // Set before the prefab loads so input is blocked at once; only the timer callback
            // below clears it.
            isShowEffect = true;
            UnityEngine.Object o = Resources.Load(VFXPath);
            GameObject go = UnityEngine.Object.Instantiate(o) as GameObject;
            if (parent != null)
            {
                go.transform.SetParent(parent.transform);
            }
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;

            // The delay comes from the particle system's duration, so the effect prefab root must
            // carry a ParticleSystem.
            float Time = go.GetComponent<ParticleSystem>().duration;

            // When the timer fires, it stops itself, destroys the effect, clears isShowEffect and
            // only then runs CallBack, so CallBack is free to start another effect.
            _Timer = new Timer(Time, (Timer T) =>
            {
                T.Stop();
                UnityEngine.Object.Destroy(go);
                isShowEffect = false;
                if (CallBack != null)
                {
                    CallBack();
                }
            }, 1);
            _Timer.Start();
        }
        #endregion

        #region 装备强化 进阶 气泡提示方法
        public bool ValidateShowBuildStreng(JsonData jd)
        {
            // Walks slots 0 to 9 through EquipmentModel; empty slots are skipped.
            for (int i = 0; i < 10; i++)
            {
                EquipmentPart type = (EquipmentPart)i;
                EquipmentVO vo = EquipmentModel.Instance.EquipmentByPart(type);
                if (vo != null)
                {
                    // The unlock level is checked at the first worn slot; below it the result is
                    // false without checking the rest.
                    int needLevel = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Streng).unlock_lv;
                    if (UserModel.Instance.Level < needLevel)
                    {
                        return false;
                    }
                    // Items of quality below 3 never raise the tip.
                    if (vo.Quality < 3)
                    {
                        continue;
                    }
                    // Needs strictly more strengthen gems than (level + 1) * 3 and a level under
                    // 10; for example, at level 4, 15 gems are not enough but 16 are.
                    if (PackageModel.Instance.GetItemNumById(ItemIdEnum.StrengGem, true) > (vo.Level + 1) * 3 && vo.Level < 10)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool ValidateShowBuildAdvance(JsonData jd)
        {
            for (int i = 0; i < 10; i++)
            {
                EquipmentPart type = (EquipmentPart)i;
                EquipmentVO vo = EquipmentModel.Instance.EquipmentByPart(type);
                if (vo != null)
                {
                    // Only items at level 10 or above whose advance entry has a non-zero next_id
                    // are considered.
                    if (vo.Level >= 10)
                    {
                        AdvanceVO _result = StaticHttpData.Instance.GetAdvance(vo.ItemId);
                        if (_result.next_id != 0)
                        {
                            // The user must be at least 10 levels above the item's base level; for
                            // example, a level 90 item needs user level 100, and otherwise the
                            // slot is skipped.
                            if (UserModel.Instance.Level < StaticHttpData.Instance.GetItem(vo.ItemId).level + 10)
                            {
                                continue;
                            }
                            // At least item_num of the required item must be in the package for
                            // the tip to show.
                            if (PackageModel.Instance.GetItemNumById(_result.item_id, true) >= _result.item_num)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        #endregion
        #region  UI  生成   Move   Remove
        /// <summary>
        /// Loads a prefab from Resources, parents it and resets its local scale, position and
        /// rotation. A zero sizeDelta makes a RectTransform stretched to its anchors fill the
        /// parent.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            UnityEngine.Object prefab = Resources.Load(prefabPath);
            GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
            if (parent != null)
            {
                go.transform.SetParent(parent.transform);
            }
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            go.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return go;
        }
        /// <summary>
        /// Each child is detached before Destroy, and that is what ends the loop: Destroy only
        /// takes effect at the end of the frame, so without SetParent(null) childCount would not
        /// drop. It also makes the next prefab created under this parent child 0.
        /// </summary>
        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                Transform child = parentGameObject.transform.GetChild(0);
                child.SetParent(null);
                GameObject.Destroy(child.gameObject);
            }
        }
        #endregion



    }
}

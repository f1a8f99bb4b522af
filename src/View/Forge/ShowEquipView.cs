/*
 * Fills a forge panel that previews either strengthening or advancing one piece of equipment, then
 * checks the player's button press and passes it on to ForgeController. A caller first runs
 * SetStrengInfo or SetAdvanceInfo. Each one sets the selected item, writes before and after level
 * and power, the success rate and the costs into ChangeInfo and UseInfo, draws item icons through
 * SetIconInfo and SetStroneInfo, and wires the visible buttons. Those setup calls store the
 * material and gold costs in materialNum and priceNum. The click handlers read them later to check
 * gold and, when auto-buy is off, material stock before calling
 * ForgeController.Instance.OnBtnClick.
 */
using UnityEngine;
using UnityEngine.UI;
using  System;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;

using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.GameCommon;
using Galletor.Hunter.Config;
using Galletor.Hunter.GameCommon.Data;
using DG.Tweening;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.Shop;


namespace Galletor.Hunter.View.Forge
{
    /// <summary>
    /// MonoBehaviour whose public fields are bound to child objects of the panel. The setup methods
    /// find further children by fixed path names such as "plusNum/plusBefore", so renaming those
    /// objects in the hierarchy breaks the Find calls.
    /// </summary>
    public class ShowEquipView : MonoBehaviour
    {
        public GameObject TopView;
        public GameObject ChangeInfo;
        public GameObject UseInfo;
        public Transform Grid;
        public Button UseBtn;
        public Button StrengBtn;
        public Button OneKeyStengthBtn;
        public Toggle Toggle_AutoBuy;

        /// <summary>
        /// Item being strengthened or advanced. Both public setup paths assign it first, and the
        /// private info builders and ClickAdvanceBtn read it, so those must not run before a setup
        /// call.
        /// </summary>
        private PackageInfoVO ChooseItem;
        public GameObject Strone;
        /// <summary>
        /// Written by SetStrengInfo(StrengInfo) or SetAdvanceInfo(). The click handlers compare
        /// stock against it only when auto-buy is off.
        /// </summary>
        private int materialNum;//所需材料数
        /// <summary>
        /// Completion callback that the strengthen and advance handlers hand to
        /// ForgeController.OnBtnClick. Only SetAdvanceInfo assigns it, so the strengthen path
        /// passes whatever value it last held.
        /// </summary>
        private Action<PackageInfoVO> _callback;
        /// <summary>
        /// Each click handler refuses the action and offers the gold shop when UserModel.Gold is
        /// below this value.
        /// </summary>
        private int priceNum; //所需铜板数
        /// <summary>
        /// Advance table row for ChooseItem.itemId, fetched in SetAdvanceInfo. It supplies next_id,
        /// chance, item_id, item_num and cop_num to the advance preview and to the material check
        /// in ClickAdvanceBtn.
        /// </summary>
        private AdvanceVO itemAd;

        void Awake()
        {
            // Swaps the streng and advance label images on UseBtn for sprites whose paths come
            // from ResourceManager.GetPath, once when the component wakes.
            string path = ResourceManager.GetPath(false, true, "Forge/zi-qianghua-red");
            transform.Find("UseBtn/streng").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Forge/zi-jinjie-red");
            transform.Find("UseBtn/advance").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

        }

        /// <summary>
        /// Prepares the panel for strengthening. An i of 1 turns auto-buy on and any other value
        /// turns it off. Labels are refreshed from LanguageSystem on every call, then the preview
        /// is filled from info, and only the strengthen and one-key buttons stay visible, with
        /// their click handlers replaced.
        /// </summary>
        public void SetStrengInfo(PackageInfoVO Item,StrengInfo info,int i)
        {
            if (i == 1)
            {
                Toggle_AutoBuy.isOn = true;
            }
            else
            {
                Toggle_AutoBuy.isOn = false;
            }
            // Must be set before the SetStrengInfo(info) overload below, which wraps ChooseItem in
            // an EquipmentVO.
            ChooseItem = Item;
            ChangeInfo.transform.Find("plusNum/TextBefore").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "intensify");
            ChangeInfo.transform.Find("plusNum/TextAfter").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "intensify");
            ChangeInfo.transform.Find("BattleNum/TextBefore").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "fighting");
            ChangeInfo.transform.Find("BattleNum/TextAfter").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "fighting");
            UseInfo.transform.Find("probability").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "intensify_probability");
            UseInfo.transform.Find("material").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "consumable_material");
            UseInfo.transform.Find("price").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "consumable_coin");
            TopView.transform.Find("TopItem").gameObject.SetActive(true);
            SetIconInfo(TopView.transform.Find("TopItem").gameObject, ChooseItem);

            SetStrengInfo(info);

            UseBtn.gameObject.SetActive(false);
            StrengBtn.gameObject.SetActive(true);
            OneKeyStengthBtn.gameObject.SetActive(true);
            // Assigning onClick instead of adding to it leaves one handler even when the panel is
            // set up many times.
            EventTriggerListener.Get(StrengBtn.gameObject).onClick = ClickStrengBtn;
            EventTriggerListener.Get(OneKeyStengthBtn.gameObject).onClick = OnButtonOneKeyStength;
        }



        #region Icon信息
        /// <summary>
        /// Draws one equipment slot: icon sprite, item level text, a +level or max-level diamond,
        /// the name in its quality color, and a quality frame with an animated effect for quality 3
        /// and above.
        /// </summary>
        void SetIconInfo(GameObject IconGO, PackageInfoVO Info)
        {
            Debug.Log("怎么会没加呢" + Info.level);
            Image icon = IconGO.transform.Find("Image").GetComponent<Image>();

            // An icon value of "0" falls back to the icon/item_1 sprite.
            if (Info.ItemVO.icon == "0")
                icon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            else
                icon.overrideSprite = Resources.Load("icon/" + Info.ItemVO.icon, typeof(Sprite)) as Sprite;
            // SetNativeSize sizes the image from its sprite, and centering both anchors keeps it
            // in the middle of the slot whatever the sprite size.
            icon.SetNativeSize();
            icon.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            icon.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
            Text level = IconGO.transform.Find("Level").GetComponent<Text>();
       
                level.text = string.Format("{0}级",Info.ItemVO.level);
            // Diamond is hidden only if that child exists, while Plus is always shown first. The
            // max-level check below can reverse both.
            if (IconGO.transform.Find("Diamond") != null)
            {
                IconGO.transform.Find("Diamond").gameObject.SetActive(false);
            }

            IconGO.transform.Find("Plus").gameObject.SetActive(true);
            // Integer division on itemId: for example 60015 / 10000 is 6, so that item shows no
            // +level text, while 50015 shows "+" followed by Info.level.
            if (Info.itemId / 10000 == 6)
                IconGO.transform.Find("Plus").GetComponent<Text>().text = string.Empty;
            else
                IconGO.transform.Find("Plus").GetComponent<Text>().text = string.Format("+{0}", Info.level);

            IconGO.transform.Find("Name").GetComponent<Text>().text = Info.ItemVO.name;
            // Info.ItemVO.quality indexes QualityColor, so it must be 0 to 5.
            IconGO.transform.Find("Name").GetComponent<Text>().color = QualityColor[Info.ItemVO.quality];

            // At or above ForgeController.Instance.nMaxLev the +level text is replaced by the
            // Diamond marker. For example, with nMaxLev 10 a +10 item shows the diamond.
            if (Info.level >= ForgeController.Instance.nMaxLev)
            {
                IconGO.transform.Find("Plus").gameObject.SetActive(false);
                IconGO.transform.Find("Diamond").gameObject.SetActive(true);
            }

            // An existing UIUVEffectItem is reused after its effect is cleared, so drawing the
            // same slot again does not stack components. Otherwise a new one is added.
            UIUVEffectItem effect = IconGO.GetComponent<UIUVEffectItem>();
            if (effect != null)
            {
                effect.DestoryEffect();
            }
            else
            {
                effect = IconGO.AddComponent<UIUVEffectItem>();
            }

            // Qualities 0 to 2 set only a frame sprite, and 3 to 5 also configure the effect with
            // their own texture and parameters. Any other quality leaves the old frame in place
            // and configures no effect.
            switch (Info.ItemVO.quality)
            {
                case 0:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(0.8f, 0.8f, 0.8f), 16, 14, true, false);
                    break;
                case 4:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(0.8f, 0.8f, 0.8f), 16, 14, true, false);
                    break;
                case 5:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(0.6f, 0.6f, 0.6f), 25, 14, true, false);
                    break;
            }
           
            
        }
        /// <summary>
        /// 修改道具展示
        /// </summary>
        void SetStroneInfo(GameObject IconGO, ItemVO Info, int num)
        {
            // Same drawing as SetIconInfo but for a plain ItemVO cost item. It sets no name, plus
            // or diamond, and the Level text shows the required count, so num 3 gives "x3".
            Image icon = IconGO.transform.Find("Image").GetComponent<Image>();
            if (Info.icon == "0")
                icon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            else
                icon.overrideSprite = Resources.Load("icon/" + Info.icon, typeof(Sprite)) as Sprite;
            icon.SetNativeSize();
            icon.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            icon.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);

            Text level = IconGO.transform.Find("Level").GetComponent<Text>();
            level.text = string.Format("x{0}", num);


            UIUVEffectItem effect = IconGO.GetComponent<UIUVEffectItem>();
            if (effect != null)
            {
                effect.DestoryEffect();
            }
            else
            {
                effect = IconGO.AddComponent<UIUVEffectItem>();
            }

            // Frame sprite and effect follow the same quality mapping as in SetIconInfo.
            switch (Info.quality)
            {
                case 0:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(0.8f, 0.8f, 0.8f), 16, 14, true, false);
                    break;
                case 4:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(0.8f, 0.8f, 0.8f), 16, 14, true, false);
                    break;
                case 5:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(0.6f, 0.6f, 0.6f), 25, 14, true, false);
                    break;
            }

        }
        #endregion

        #region 信息
        /// <summary>
        /// Fills the strengthen preview from a StrengInfo: current level and the next one, old and
        /// new power, success rate, material stock against the requirement, and the gold cost. It
        /// then draws the cost item in Strone and stores materialNum and priceNum for the click
        /// handlers.
        /// </summary>
        void SetStrengInfo(StrengInfo data)
        {
           
            EquipmentVO itembefore = new EquipmentVO(ChooseItem);
            ChangeInfo.transform.Find("plusNum/plusBefore").GetComponent<Text>().text = string.Format("+{0}", data.nLevel);

            // The next level is always nLevel + 1, so nLevel 7 shows +7 before and +8 after.
            ChangeInfo.transform.Find("plusNum/plusAfter").GetComponent<Text>().text = string.Format("+{0}", data.nLevel+1);

            ChangeInfo.transform.Find("BattleNum/battleBefore").GetComponent<Text>().text = data.nPower.ToString();
            ChangeInfo.transform.Find("BattleNum/battleAfter").GetComponent<Text>().text = data.nNewPower.ToString();
            int nRate = data.nRate;
            // nRate is shown as a whole percent, so 35 becomes "35%".
            UseInfo.transform.Find("probability/probabilityText").GetComponent<Text>().text = nRate + "%";
            materialNum = data.nCostItemNum;
            ItemVO itemStone = Singleton<StaticHttpData>.Instance.GetItem(data.nCostItemId);
            // Counts the owned units of this cost item through PackageModel.
            int nize = Singleton<PackageModel>.Instance.GetItemNumById(data.nCostItemId, true);
            string itemStoneInfoColor = "";
            // Green when stock covers the requirement and red otherwise. With 12 owned and 10
            // needed, the text reads the item name, a tab, then 12/10 in green.
            if (nize >= materialNum)
            {
              
                itemStoneInfoColor = "#57F10B";
            }
            else
            {
               
                itemStoneInfoColor = "#E41401";
            }

            // Uses Unity UI rich-text color tags, so the Text component needs rich text enabled,
            // or the tags show up as raw characters.
            UseInfo.transform.Find("material/materialText").GetComponent<Text>().text = string.Format("{0}\t<color={1}>{2}/{3}</color>", Singleton<StaticHttpData>.Instance.GetItem(data.nCostItemId).name, itemStoneInfoColor, nize, materialNum);
            long tongban = Singleton<UserModel>.Instance.Gold;
            priceNum = data.nCostMoney;
            string priceNumInfoColor = "";
            // Orange only when gold is strictly greater than the cost, so gold exactly equal to
            // priceNum is shown in red.
            if (priceNum < tongban)
            {
               
                priceNumInfoColor = "#FF7800";
            }
            else
            {
               
                priceNumInfoColor = "#E41401";
            }

            UseInfo.transform.Find("price/priceText").GetComponent<Text>().text = string.Format("<color={0}>{1}</color>", priceNumInfoColor, priceNum);
            SetStroneInfo(Strone, Singleton<StaticHttpData>.Instance.GetItem(data.nCostItemId), data.nCostItemNum);
        }

        /// <summary>
        /// Strengthen button handler. It checks, in order: an effect playing; gold below priceNum,
        /// which plays the error sound and shows a dialog whose confirm opens the gold shop; then,
        /// with auto-buy off, gem stock below materialNum. Only when all pass does it call
        /// OnBtnClick, with nType 1 for auto-buy or 0.
        /// </summary>
        void ClickStrengBtn(GameObject o)
        {
            if (ForgeController.Instance.isShowEffect)
            {
                return;
            }
            if (Singleton<UserModel>.Instance.Gold < priceNum)
            {
                AudioManager.Instance.PlayError();
                string dscj = LanguageSystem.Instance.getText("ShowEquipView", "dscj");
                string jbbz = LanguageSystem.Instance.getText("ShowEquipView", "jbbz");
                DialogSystem.Instance.ShowAffirmDialog(dscj, jbbz, () =>
                    {
                        ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.BuyGold);
                    }, null);
                return;
            }
            int nType = Toggle_AutoBuy.isOn ? 1 : 0;
            if (nType == 0)
            {
                // Stock is read for ItemIdEnum.StrengGem and compared with materialNum from the
                // last preview. The hard-coded dialog text is not taken from LanguageSystem.
                int nize = Singleton<PackageModel>.Instance.GetItemNumById(ItemIdEnum.StrengGem, true);
                if (nize < materialNum)
                {
                    AudioManager.Instance.PlayError();
                    DialogSystem.Instance.ShowConfirmDialog("主宰，强化宝石不够啊！");

                    return;
                }
            }

            ForgeController.Instance.OnBtnClick(nType, _callback);
        }

        /// <summary>
        /// 一键强化
        /// </summary>
        public void OnButtonOneKeyStength(GameObject o)
        {
            // Runs the same checks as ClickStrengBtn against the same priceNum and materialNum.
            if (ForgeController.Instance.isShowEffect)
            {
                return;
            }
            if (Singleton<UserModel>.Instance.Gold < priceNum)
            {
                AudioManager.Instance.PlayError();
                string dscj = LanguageSystem.Instance.getText("ShowEquipView", "dscj");
                string jbbz = LanguageSystem.Instance.getText("ShowEquipView", "jbbz");
                DialogSystem.Instance.ShowAffirmDialog(dscj, jbbz, () =>
                {
                    ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.BuyGold);
                }, null);
                return;
            }
            int nType = Toggle_AutoBuy.isOn ? 1 : 0;
            if (nType == 0)
            {
                int nize = Singleton<PackageModel>.Instance.GetItemNumById(ItemIdEnum.StrengGem, true);
                if (nize < materialNum)
                {
                    AudioManager.Instance.PlayError();
                    DialogSystem.Instance.ShowConfirmDialog("主宰，强化宝石不够啊！");

                    return;
                }
            }

            // Differs from ClickStrengBtn only in the trailing true argument to OnBtnClick.
            ForgeController.Instance.OnBtnClick(nType, _callback, true);
        }
        #endregion
        /// <summary>
        /// 进阶设置
        /// </summary>

        public void SetAdvanceInfo(PackageInfoVO Item, Action<PackageInfoVO> callback, int i)
        {
            // Prepares the panel for advancing. It stores callback, sets auto-buy from i (1 on,
            // anything else off), loads the advance row, and previews the current item beside a
            // next item. It then shows only UseBtn with its advance image and routes its click to
            // ClickAdvanceBtn.
            _callback = callback;
            if (i == 1)
            {
                Toggle_AutoBuy.isOn = true;
            }
            else
            {
                Toggle_AutoBuy.isOn = false;
            }
            ChooseItem = Item;
            // itemAd must be loaded before SetAdvanceInfo() and ClickAdvanceBtn run, since both
            // dereference it.
            itemAd = Singleton<StaticHttpData>.Instance.GetAdvance(ChooseItem.itemId);
            // New PackageInfoVO for the advanced result. Only itemId and level are copied, so a +5
            // item whose row has next_id N is previewed as item N at +5.
            PackageInfoVO Itemnext = new PackageInfoVO();
            Itemnext.itemId = itemAd.next_id;
            Itemnext.level = ChooseItem.level;
            ChangeInfo.transform.Find("plusNum/TextBefore").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "level");
            ChangeInfo.transform.Find("plusNum/TextAfter").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "level");
            ChangeInfo.transform.Find("BattleNum/TextBefore").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "fighting");
            ChangeInfo.transform.Find("BattleNum/TextAfter").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "fighting");
            UseInfo.transform.Find("probability").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "advanced_probability");
            UseInfo.transform.Find("material").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "consumable_material");
            UseInfo.transform.Find("price").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "consumable_coin");
            TopView.transform.Find("AdvanceItem").gameObject.SetActive(true);
            SetIconInfo(TopView.transform.Find("AdvanceItem/TopItemBefore").gameObject, ChooseItem);
         
            
                SetIconInfo(TopView.transform.Find("AdvanceItem/TopItemAfter").gameObject, Itemnext);
            
            
            // Hiding the strengthen buttons and showing UseBtn leaves only the advance action
            // reachable. The streng image under UseBtn is not changed here.
            StrengBtn.gameObject.SetActive(false);
            OneKeyStengthBtn.gameObject.SetActive(false);
            UseBtn.gameObject.SetActive(true);
            UseBtn.transform.Find("advance").gameObject.SetActive(true);
            SetAdvanceInfo();
            EventTriggerListener.Get(UseBtn.gameObject).onClick = ClickAdvanceBtn;

            
            // When PackageController's equip_levelup_guide flag is set, the beginner pointer is
            // removed once this panel is shown.
            if (PackageController.Instance.equip_levelup_guide)
            {
                NewHandsController.Instance.DestoryPoint();
            }
            
        }

        public void SetAdvanceInfo(string sPos, int ini_id, PackageInfoVO Item)
        {
            // Stores sPos and ini_id on ForgeController before the usual setup. That setup then
            // runs with a null callback and auto-buy off.
            ForgeController.Instance.sPos = sPos;
            ForgeController.Instance.ini_id = ini_id;
            SetAdvanceInfo(Item, null, 0);


        }

            /// <summary>
            /// Fills the advance preview. It shows the item levels of the current and next item
            /// with the 级 suffix, each one's power through EquipmentVO, itemAd.chance as the rate,
            /// and the cost item, stock and gold in the same colored format as SetStrengInfo. It
            /// sets materialNum to item_num and priceNum to cop_num for ClickAdvanceBtn.
            /// </summary>
            void SetAdvanceInfo()
        {
           
            // Builds the next item again from itemAd.next_id and the current level, the same way
            // as the public overload.
            PackageInfoVO Itemnext = new PackageInfoVO();
            Itemnext.itemId = itemAd.next_id;
            Itemnext.level = ChooseItem.level;

            EquipmentVO itembefore = new EquipmentVO(ChooseItem);
            EquipmentVO itemafter = new EquipmentVO(Itemnext);
            ChangeInfo.transform.Find("plusNum/plusBefore").GetComponent<Text>().text = string.Format("{0}级", ChooseItem.ItemVO.level);

            ChangeInfo.transform.Find("plusNum/plusAfter").GetComponent<Text>().text = string.Format("{0}级", Itemnext.ItemVO.level);

            ChangeInfo.transform.Find("BattleNum/battleBefore").GetComponent<Text>().text = itembefore.Power.ToString();
            ChangeInfo.transform.Find("BattleNum/battleAfter").GetComponent<Text>().text = itemafter.Power.ToString();
            int nRate = itemAd.chance;
            UseInfo.transform.Find("probability/probabilityText").GetComponent<Text>().text = nRate+ "%";
            materialNum = itemAd.item_num;
            // The cost item icon shows item_num, the same count stored in materialNum just above.
            SetStroneInfo(Strone, Singleton<StaticHttpData>.Instance.GetItem(itemAd.item_id), itemAd.item_num);
            int nize = Singleton<PackageModel>.Instance.GetItemNumById(itemAd.item_id, true);
            string itemStoneInfoColor = "";
            if (nize >= materialNum)
            {
               
                itemStoneInfoColor = "#57F10B";
            }
            else
            {
                
                itemStoneInfoColor = "#E41401";
            }
            UseInfo.transform.Find("material/materialText").GetComponent<Text>().text = string.Format("{0}\t<color={1}>{2}/{3}</color>", Singleton<StaticHttpData>.Instance.GetItem(itemAd.item_id).name, itemStoneInfoColor, nize, materialNum);
            long tongban = Singleton<UserModel>.Instance.Gold;
            priceNum = itemAd.cop_num;
            string priceNumInfoColor = "";
            // Same strict comparison as in SetStrengInfo: gold equal to the cost is colored red.
            if (priceNum < tongban)
            {
              
                priceNumInfoColor = "#FF7800";
            }
            else
            {
               
                priceNumInfoColor = "#E41401";
            }

            UseInfo.transform.Find("price/priceText").GetComponent<Text>().text = string.Format("<color={0}>{1}</color>", priceNumInfoColor, priceNum);

        }


        /// <summary>
        /// 显示帅仚神兵角色进阶
        /// </summary>
        void GodHeadClickAdvanceBtn(GameObject o)
        {
            // Checks only the effect flag and gold, with no level or material check, then calls
            // OnBtnClick with the single argument 0.
            if (ForgeController.Instance.isShowEffect)
            {
                Debug.Log("特效:" + ForgeController.Instance.isShowEffect);
                return;
            }
            if (Singleton<UserModel>.Instance.Gold < priceNum)
            {
                AudioManager.Instance.PlayError();
                string dscj = LanguageSystem.Instance.getText("ShowEquipView", "dscj");
                string jbbz = LanguageSystem.Instance.getText("ShowEquipView", "jbbz");
                DialogSystem.Instance.ShowAffirmDialog(dscj, jbbz, () =>
                {
                    ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.BuyGold);
                }, null);
                return;
            }
        

            ForgeController.Instance.OnBtnClick(0);

        }

        /// <summary>
        /// Advance button handler. It checks, in order: an effect playing, player level below item
        /// level plus 10, gold below priceNum, and, with auto-buy off, stock of itemAd.item_id
        /// below materialNum. Each failure except the effect check plays the error sound and shows
        /// a dialog.
        /// </summary>
        void ClickAdvanceBtn(GameObject o)
        {
            if (ForgeController.Instance.isShowEffect)
            {
                Debug.Log("特效:" + ForgeController.Instance.isShowEffect);
                return;
            }
            // Player level must reach item level + 10. An item of level 40 needs player level 50,
            // so at 49 the dialog shows 50 between the qhmz and qhsx texts.
            if (Singleton<UserModel>.Instance.Level < ChooseItem.ItemVO.level + 10)
            {
                AudioManager.Instance.PlayError();
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("ShowEquipView", "qhmz")
                    + (ChooseItem.ItemVO.level + 10) + LanguageSystem.Instance.getText("ShowEquipView", "qhsx"));

                return;
            }


            if (Singleton<UserModel>.Instance.Gold < priceNum)
            {
                AudioManager.Instance.PlayError();
                string dscj=LanguageSystem.Instance.getText("ShowEquipView", "dscj");
                string jbbz=LanguageSystem.Instance.getText("ShowEquipView", "jbbz");
                DialogSystem.Instance.ShowAffirmDialog(dscj, jbbz, () =>
                    {
                        ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.BuyGold);
                    }, null);
                return;
            }
            int nType = Toggle_AutoBuy.isOn ? 1 : 0;
            if (nType == 0)
            {
                int nize = Singleton<PackageModel>.Instance.GetItemNumById(itemAd.item_id, true);
                if (nize < materialNum)
                {
                    AudioManager.Instance.PlayError();
                    DialogSystem.Instance.ShowConfirmDialog("主宰，进阶宝石不够啊！");

                    return;
                }
            }

            // Passes nType and _callback. The callback is the one given to SetAdvanceInfo, which
            // is null when entered through the sPos overload.
            ForgeController.Instance.OnBtnClick(nType, _callback);

        }





        /// <summary>
        /// True when info is the material this advance consumes. It reads itemAd, so SetAdvanceInfo
        /// must have run first.
        /// </summary>
        private bool isAdvanceMarterial(PackageInfoVO info)
        {
            if (info.itemId == itemAd.item_id)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Indexed by quality 0 to 5. Index 4 is the halfway blend of red and yellow, an orange.
        /// </summary>
        public static Color[] QualityColor = { Color.white, Color.green, Color.blue, Color.magenta, Color.Lerp(Color.red, Color.yellow, 0.5f), Color.red };
    }
}

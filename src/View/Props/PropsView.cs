/*
 * Builds the tooltip dialog for one package entry and wires up its action buttons. Awake fills
 * static, localized lookup tables for career, sub-type and quality labels, and sets fixed
 * captions. Init stores the entry and routes by item type to one of three panels: ItemTips for
 * types 1, 3 and 4, WeaponTips for type 2, and GodHeadWeaponTips for type 5. Each panel fills its
 * icon, quality frame and glow, stats, expiry text through SetDesc, and sale price. SetButton must
 * run after Init, because it reads the stored entry to pick a button group and hooks those buttons
 * so a click runs the stored callback and then closes the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.WeaponList;
using Galletor.Hunter.Model.Equipment;

namespace Galletor.Hunter.View.Props
{
    [RequirePrefab("GUI/Props/PropsView")]
    public class PropsView : DialogBase
    {
        /// <summary>
        /// The entry passed to Init. All three fill methods, SetDesc and SetButton read it without
        /// a null check, so Init must succeed first.
        /// </summary>
        private PackageInfoVO _ItemInfo;
        /// <summary>
        /// Set by SetButton and invoked by ClickBtns with the clicked GameObject. If it is left
        /// null, a click only closes the dialog.
        /// </summary>
        private Action<GameObject> callback;
        /// <summary>
        /// Static, so every PropsView shares it. Awake rebuilds it with five localized labels, and
        /// InitWeaponView indexes it by the parsed career_type string, so valid values are 0 to 4.
        /// </summary>
        public static string[] career_type;
        /// <summary>
        /// Six entries: index 0 is empty and 1 to 5 hold localized labels. The weapon attribute
        /// rows index it by each attribute's own quality value.
        /// </summary>
        public static string[] Quality;
        /// <summary>
        /// Jagged table indexed as [item type][sub_type]. Row 0 is a placeholder, and row lengths
        /// are 7, 11, 4, 3 and 7 for types 1 to 5. For example, type 4 accepts sub_type 0 to 2
        /// only. Unlike the other rows, row 3 has a real label at column 0.
        /// </summary>
        public static string[][] SubType;
        private int _cdTime;
        private long _serverTime;

        public PropsView()
        {
        }

        /// <summary>
        /// Entry point after the view exists. It relies on Awake having filled the static tables,
        /// because the fill methods index SubType and career_type.
        /// </summary>
        public void Init(PackageInfoVO item)
        {
            // A null entry returns at once, so no panel is activated and _ItemInfo keeps any
            // earlier value.
            if (item == null)
            {
                return;
            }
            _ItemInfo = item;
            // Types 1, 3 and 4 share the ItemTips panel, and InitItemView branches again on type
            // for its bottom block. Type 2 uses WeaponTips and type 5 uses GodHeadWeaponTips.
            switch (_ItemInfo.ItemVO.type)
            {
                case 1:
                    InitItemView();//Init消耗品的信息
                    break;
                case 2:
                    InitWeaponView();//初始化装备的信息
                    break;
                case 3:
                    InitItemView();//对Init其他道具的信息
                    break;
                case 4:
                    InitItemView();//消除证卡的信息
                    break;
                case 5:
                    InitGodHeadWeaponView();//初始神话武器的信息
                    break;
                // Any other type is only logged, and no panel is switched on.
                default:
                    MLogger.Log(_ItemInfo.ItemVO.type);
                    break;
            }
        }

        //初始化用于显示道具信息的界面
        private void InitItemView()
        {
            // Activates the item panel. The weapon panels are never touched here, so only one
            // panel is shown per Init.
            CachedTransform.Find("ItemTips").gameObject.SetActive(true);
            Image itemImage = CachedTransform.Find("ItemTips/TopInfo/ItemBack/Image").GetComponent<Image>();
            // An icon value of "0" falls back to the generic icon/item_1 sprite; any other value
            // is used as a file name under icon/.
            if (_ItemInfo.ItemVO.icon == "0")
            {
                itemImage.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                itemImage.overrideSprite = Resources.Load("icon/" + _ItemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            
            //要获得装备的特效
            UIUVEffectItem itemUVEffect = CachedTransform.Find("ItemTips/TopInfo/ItemBack").GetComponent<UIUVEffectItem>();
            //将其销毁
            if (itemUVEffect!=null)
            {
                // A glow component left from an earlier fill is cleared and reused, and one is
                // added only when the frame has none. Either way itemUVEffect is non-null for the
                // quality switch below.
                itemUVEffect.DestoryEffect();             
            }
            else
            {//如果没有
                itemUVEffect = CachedTransform.Find("ItemTips/TopInfo/ItemBack").gameObject.AddComponent<UIUVEffectItem>();                
            }

            // Quality 0 to 5 picks the frame sprite, and any other value leaves the frame as it
            // was.
            switch (_ItemInfo.ItemVO.quality)//设置装备的特效
            {
                case 0:
                    CachedTransform.Find("ItemTips/TopInfo/ItemBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    CachedTransform.Find("ItemTips/TopInfo/ItemBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite; 
                    break;
                case 2:
                    CachedTransform.Find("ItemTips/TopInfo/ItemBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    CachedTransform.Find("ItemTips/TopInfo/ItemBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    // Only qualities 3, 4 and 5 configure the glow. Quality 5 uses a different
                    // texture, grid and scale from 3 and 4, and lower qualities leave the effect
                    // cleared.
                    itemUVEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);                   
                    break;
                case 4:
                    CachedTransform.Find("ItemTips/TopInfo/ItemBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    itemUVEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4,4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 5:
                    CachedTransform.Find("ItemTips/TopInfo/ItemBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    itemUVEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25, 14, true, false);
                    break;
            }
            //在这里有一个记录
            Debug.Log("上一个" + _ItemInfo.ItemVO.type + "下一个" + _ItemInfo.ItemVO.sub_type);
            // Both indexes must fall inside the SubType row bounds, or the lookup throws. The top
            // name shows the sub-type label, and the line below sets the ItemType text to the
            // item's own name.
            CachedTransform.Find("ItemTips/TopName/name").GetComponent<Text>().text = SubType[_ItemInfo.ItemVO.type][_ItemInfo.ItemVO.sub_type];
            CachedTransform.Find("ItemTips/TopInfo/ItemType").GetComponent<Text>().text = _ItemInfo.ItemVO.name ;
            Debug.Log("为什么就是打印不出来" + PropsView.SubType[1][1]);
            Debug.Log(LanguageSystem.Instance.getText("PropsView", "SubType_1_1"));
                // Shows the stacked count of this entry, not a price.
                CachedTransform.Find("ItemTips/TopInfo/ItemNum").GetComponent<Text>().text = _ItemInfo.num.ToString();
            //获取装备信息
            switch (_ItemInfo.ItemVO.type)
            {
                case 1://主要是道具的显示
                    CachedTransform.Find("ItemTips/ButtomInfo/UseItem").gameObject.SetActive(true);
                    // Green when the player's level meets the requirement, otherwise red. For
                    // example, player level 10 against item level 12 gives red, and against 10
                    // gives green.
                    Color color = UserModel.Instance.Level >= _ItemInfo.ItemVO.level ? Color.green : Color.red;
                    CachedTransform.Find("ItemTips/ButtomInfo/UseItem/NeedLevelNum").GetComponent<Text>().text = _ItemInfo.ItemVO.level.ToString();
                    CachedTransform.Find("ItemTips/ButtomInfo/UseItem/NeedLevelNum").GetComponent<Text>().color = color;                    
                    CachedTransform.Find("ItemTips/ButtomInfo/UseItem/InfoDetail").GetComponent<Text>().text = _ItemInfo.ItemVO.desc;
                    SetDesc("ItemTips/ButtomInfo/UseItem/LimitText");
                    break;
                case 3://对应的是其他武器
                case 4://对应的是消除徽章
                    CachedTransform.Find("ItemTips/ButtomInfo/InfoDetail").gameObject.SetActive(true);
                    CachedTransform.Find("ItemTips/ButtomInfo/InfoDetail").GetComponent<Text>().text = _ItemInfo.ItemVO.desc;
                    SetDesc("ItemTips/ButtomInfo/LimitText");  
                    break;
            }
            // A positive et marks a time-limited entry. The badge only turns on here; SetDesc
            // writes the actual date or the expired state.
            if (_ItemInfo.et > 0)//不为0则表示这个物品有有效期
            {
                CachedTransform.Find("ItemTips/TopInfo/ItemBack/Limit").gameObject.SetActive(true);
            }
            // sale_price is a string parsed with int.Parse, so it must be numeric or this throws.
            // A value of 0 leaves the sale panel hidden.
            if (int.Parse(_ItemInfo.ItemVO.sale_price) != 0)
            {//当这个出售值不为0的时候就可以回购
                CachedTransform.Find("ItemTips/SaleInfo").gameObject.SetActive(true);
                CachedTransform.Find("ItemTips/SaleInfo/SaleItem/price").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "saleprice");
                // Shows the total for the whole stack. For example, a sale_price of "50" with num
                // 3 displays 150.
                CachedTransform.Find("ItemTips/SaleInfo/SaleItem/Sale").GetComponent<Text>().text = (int.Parse(_ItemInfo.ItemVO.sale_price) * _ItemInfo.num).ToString();
            }
        }

        //初始化手持武器的信息
        private void InitWeaponView()
        {
            // Activates the weapon panel. The steps below follow the panel from top to bottom:
            // name, icon, frame, level, power, stars, base stats, bonus rows, gems and
            // description.
            CachedTransform.Find("WeaponTips").gameObject.SetActive(true);
            // Wraps the entry so the panel can read Power for the battle number and ItemId for the
            // static equip lookup.
            EquipmentVO equip = new EquipmentVO(_ItemInfo);            

            // Builds the title as the career label in corner brackets followed by the sub-type
            // label. For example, career_type "2" and sub_type 3 give "【career_type_2
            // text】SubType_2_3 text". career_type must parse to 0 to 4.
            CachedTransform.Find("WeaponTips/TopName/name").GetComponent<Text>().text = "【" + PropsView.career_type[int.Parse(_ItemInfo.ItemVO.career_type)] + "】" + PropsView.SubType[_ItemInfo.ItemVO.type][_ItemInfo.ItemVO.sub_type];
            Image WeaponImage = CachedTransform.Find("WeaponTips/TopInfo/WeaponBack/Image").GetComponent<Image>();
            // Same icon fallback as the item panel: "0" maps to icon/item_1.
            if (_ItemInfo.ItemVO.icon=="0")
            {
                WeaponImage.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                WeaponImage.overrideSprite =  Resources.Load("icon/" + _ItemInfo.ItemVO.icon, typeof(Sprite)) as Sprite; 
            }
            
              //要获得装备的特效
            UIUVEffectItem Weapon_UVEffect = CachedTransform.Find("WeaponTips/TopInfo/WeaponBack").GetComponent<UIUVEffectItem>();

            // Same reuse-or-add pattern for the glow component as in InitItemView, so repeated
            // fills do not stack components.
            if (Weapon_UVEffect != null)
            {
                Weapon_UVEffect.DestoryEffect();             
            }
            else
            {
                Weapon_UVEffect = CachedTransform.Find("WeaponTips/TopInfo/WeaponBack").gameObject.AddComponent<UIUVEffectItem>();                
            }
           
            // Same quality-to-frame mapping as the item panel; only 3 to 5 configure a glow.
            switch (_ItemInfo.ItemVO.quality)//设置装备的特效
            {
                case 0:
                    CachedTransform.Find("WeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    CachedTransform.Find("WeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    CachedTransform.Find("WeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    CachedTransform.Find("WeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    Weapon_UVEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);       
                    break;
                case 4:
                    CachedTransform.Find("WeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    Weapon_UVEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);       
                    break;
                case 5:
                    CachedTransform.Find("WeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    Weapon_UVEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25, 14, true, false);       
                    break;
            }
            

            Text levelText = CachedTransform.Find("WeaponTips/TopInfo/WeaponBack/Text").GetComponent<Text>();
            // Reddish when the player's level is below the requirement and green otherwise, which
            // is the same test as the item panel with custom RGB values.
            Color levelColor = UserModel.Instance.Level < _ItemInfo.ItemVO.level ? new Color(0.9f, 0.08f, 0f) : new Color(0.34f, 0.95f, 0.04f);
            levelText.color = levelColor;
            // The level label carries the 级 suffix, while the type-5 panel uses 阶.
            levelText.text = string.Format("{0}级", _ItemInfo.ItemVO.level);
            CachedTransform.Find("WeaponTips/TopInfo/BattleNum").GetComponent<Text>().text = equip.Power.ToString();
            CachedTransform.Find("WeaponTips/TopInfo/type").GetComponent<Text>().text = _ItemInfo.ItemVO.name;
            Debug.Log("装备的品质的问题在哪里"+_ItemInfo.ItemVO.quality);
            //将其颜色进行设置，
            CachedTransform.Find("WeaponTips/TopInfo/type").GetComponent<Text>().color =WeaponItem.QualityColor[_ItemInfo.ItemVO.quality];
            // Enhancement level 0 leaves the "+N" label untouched. For example, level 3 shows "+3"
            // in the quality color.
            if (_ItemInfo.level > 0)//如果这件装备被强化过
            {
                CachedTransform.Find("WeaponTips/TopInfo/plus").GetComponent<Text>().text = string.Format("+{0}", _ItemInfo.level);
                CachedTransform.Find("WeaponTips/TopInfo/plus").GetComponent<Text>().color = WeaponItem.QualityColor[_ItemInfo.ItemVO.quality];
            }

            // Lights the first currentStar children of the star list. The list needs at least that
            // many children, or GetChild throws.
            Transform starList = CachedTransform.Find("WeaponTips/MiddleInfo/starList");//找到你的星星列表
            int current = _ItemInfo.currentStar;
            for (int i = 0; i < current; i++)
            {//我们把这些星星亮起来
                starList.GetChild(i).GetComponent<Image>().overrideSprite = Resources.Load("icon/icon_star",typeof(Sprite)) as Sprite;    
            }

            // The base stat line comes from the static equip record with the ten-percent-per-level
            // bonus applied; see GetEquipInfo.
            CachedTransform.Find("WeaponTips/MiddleInfo/WeaponInfo").GetComponent<Text>().text = GetEquipInfo(StaticHttpData.Instance.GetEquip(equip.ItemId), _ItemInfo.level);

            // Counts how many bonus rows have been filled. Each present attribute uses the next
            // child of AddTips and StarAward, and the final count drives the layout shift below.
            int astrictIndex = 0;
            // Attributes are checked in a fixed order: hp, attack, armor, hit, dodge, crit,
            // uncrit, holyAttack, holyArmor, skill_level. Absent ones are skipped without leaving
            // a gap, so rows stay packed from the top.
            if (_ItemInfo.attribute != null)//如果装备强化的属性不为空
            {
                if (_ItemInfo.attribute.hp != null)
                {//这个是根据startList这些静态数据设置这件装备的属性的
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).gameObject.SetActive(true);
                    // The row text is the localized stat name, "+num", and the quality label from
                    // Quality. That lookup needs the attribute's quality to be 0 to 5.
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "hp") + string.Format("+{0}", _ItemInfo.attribute.hp.num) + Quality[_ItemInfo.attribute.hp.quality];
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).gameObject.SetActive(true);
                    // The star bonus is currentPercentage percent of the attribute value,
                    // truncated. For example, hp num 200 at 15 percent shows "+15%(+30)".
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).GetComponent<Text>().text = "+" + _ItemInfo.currentPercentage + "%" + "(+" + (int)(_ItemInfo.attribute.hp.num * _ItemInfo.currentPercentage * 0.01) + ")";
                    astrictIndex += 1;
                }
                if (_ItemInfo.attribute.attack != null)
                {
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "attack") + string.Format(" +{0}", _ItemInfo.attribute.attack.num) + Quality[_ItemInfo.attribute.attack.quality];
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).GetComponent<Text>().text = "+" + _ItemInfo.currentPercentage + "%" + "(+" + (int)(_ItemInfo.attribute.attack.num * _ItemInfo.currentPercentage * 0.01) + ")";
                    astrictIndex += 1;
                }
                if (_ItemInfo.attribute.armor != null)
                {
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "armor") + string.Format(" +{0}", _ItemInfo.attribute.armor.num) + Quality[_ItemInfo.attribute.armor.quality];
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).GetComponent<Text>().text = "+" + _ItemInfo.currentPercentage + "%" + "(+" + (int)(_ItemInfo.attribute.armor.num * _ItemInfo.currentPercentage * 0.01) + ")";
                    astrictIndex += 1;
                }
                if (_ItemInfo.attribute.hit != null)
                {
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "hit") + string.Format(" +{0}", _ItemInfo.attribute.hit.num) + Quality[_ItemInfo.attribute.hit.quality];
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).GetComponent<Text>().text = "+" + _ItemInfo.currentPercentage + "%" + "(+" + (int)(_ItemInfo.attribute.hit.num * _ItemInfo.currentPercentage * 0.01) + ")";
                    astrictIndex += 1;
                }
                if (_ItemInfo.attribute.dodge != null)
                {
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "dodge") + string.Format(" +{0}", _ItemInfo.attribute.dodge.num) + Quality[_ItemInfo.attribute.dodge.quality];
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).GetComponent<Text>().text = "+" + _ItemInfo.currentPercentage + "%" + "(+" + (int)(_ItemInfo.attribute.dodge.num * _ItemInfo.currentPercentage * 0.01) + ")";
                    astrictIndex += 1;
                }
                if (_ItemInfo.attribute.crit != null)
                {
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "crit") + string.Format("+{0}", _ItemInfo.attribute.crit.num) + Quality[_ItemInfo.attribute.crit.quality];
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).GetComponent<Text>().text = "+" + _ItemInfo.currentPercentage + "%" + "(+" + (int)(_ItemInfo.attribute.crit.num * _ItemInfo.currentPercentage * 0.01) + ")";
                    astrictIndex += 1;
                }
                if (_ItemInfo.attribute.uncrit != null)
                {
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "uncrit") + string.Format(" +{0}", _ItemInfo.attribute.uncrit.num) + Quality[_ItemInfo.attribute.uncrit.quality];
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).GetComponent<Text>().text = "+" + _ItemInfo.currentPercentage + "%" + "(+" + (int)(_ItemInfo.attribute.uncrit.num * _ItemInfo.currentPercentage * 0.01) + ")";
                    astrictIndex += 1;
                }
                if (_ItemInfo.attribute.holyAttack != null)
                {
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "holyAttack") + string.Format("+{0}", _ItemInfo.attribute.holyAttack.num) + Quality[_ItemInfo.attribute.holyAttack.quality];
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).GetComponent<Text>().text = "+" + _ItemInfo.currentPercentage + "%" + "(+" + (int)(_ItemInfo.attribute.holyAttack.num * _ItemInfo.currentPercentage * 0.01) + ")";
                    astrictIndex += 1;
                }
                if (_ItemInfo.attribute.holyArmor != null)
                {
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "holyArmor") + string.Format("+{0}", _ItemInfo.attribute.holyArmor.num) + Quality[_ItemInfo.attribute.holyArmor.quality];
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).GetComponent<Text>().text = "+" + _ItemInfo.currentPercentage + "%" + "(+" + (int)(_ItemInfo.attribute.holyArmor.num * _ItemInfo.currentPercentage * 0.01) + ")";
                    astrictIndex += 1;
                }
                if (_ItemInfo.attribute.skill_level != null)
                {
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(astrictIndex).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "skill_level") + string.Format("+{0}", _ItemInfo.attribute.skill_level.num) + Quality[_ItemInfo.attribute.skill_level.quality];
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).gameObject.SetActive(true);
                    CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").GetChild(astrictIndex).GetComponent<Text>().text = "+" + _ItemInfo.currentPercentage + "%" + "(+" + (int)(_ItemInfo.attribute.skill_level.num * _ItemInfo.currentPercentage * 0.01) + ")";
                    astrictIndex += 1;
                }
            }
            else
            {
                // With no attribute block, the whole AddTips column is hidden and the count stays
                // 0, so the layout moves up by the full four rows.
                Debug.Log("反正做不出来我们就来看看吧" + _ItemInfo.attribute);
                CachedTransform.Find("WeaponTips/MiddleInfo/AddTips").gameObject.SetActive(false);
                astrictIndex = 0;
            }
           
            // Caps the count at 4, so the shift below is never negative even when more than four
            // attributes were filled.
            if (astrictIndex >= 4)//最多的只有4个
            {
                astrictIndex = 4;
            }
            // With no stars, the StarAward column is hidden, even if bonus rows were filled.
            if (_ItemInfo.currentStar == 0)
            {
                CachedTransform.Find("WeaponTips/MiddleInfo/StarAward").gameObject.SetActive(false);
            }
            Debug.Log("反正做不出来我们就来看看吧" +_ItemInfo.attribute);
            Debug.Log(astrictIndex);
            // Moves the lower sections up by 38 units for each of the four row slots left unused.
            // For example, two filled rows give (4 - 2) * 38 = 76 units. The offset is added to
            // the current position, not set absolutely.
            CachedTransform.Find("WeaponTips/InlayList").gameObject.GetComponent<RectTransform>().position += new Vector3(0, (4 - astrictIndex) * 38);
            CachedTransform.Find("WeaponTips/ButtomInfo").gameObject.GetComponent<RectTransform>().position += new Vector3(0, (4 - astrictIndex) * 38);
            CachedTransform.Find("WeaponTips/btns").gameObject.GetComponent<RectTransform>().position += new Vector3(0, (4 - astrictIndex) * 38);
            CachedTransform.Find("WeaponTips/backGround/buttom").gameObject.GetComponent<RectTransform>().position += new Vector3(0, (4 - astrictIndex) * 38);
            // One gem slot opens per quality step, so quality 3 shows inlay0 to inlay2. Awake
            // labels five slots, which covers the highest quality of 5.
            for (int i = 0; i < _ItemInfo.ItemVO.quality; ++i)//这个是设置镶嵌石
            {
                CachedTransform.Find("WeaponTips/InlayList").GetChild(i).gameObject.SetActive(true);
                CachedTransform.Find("WeaponTips/InlayList").GetChild(i).Find("EffectText").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "no_inset" + (i + 1));
                // A slot holding 0, or a null gem array, keeps the "no inset" caption. When gem is
                // non-null it must have at least quality elements.
                if (_ItemInfo.gem != null && _ItemInfo.gem[i] != 0)
                {
                    ItemVO item = StaticHttpData.Instance.GetItem(_ItemInfo.gem[i]);
                    Image image = CachedTransform.Find("WeaponTips/InlayList").GetChild(i).Find("Image").GetComponent<Image>();
                    image.gameObject.SetActive(true);
                    image.overrideSprite = Resources.Load<Sprite>("icon/" + item.icon);                    
                    
                    // A filled slot shows its gem icon and green description, and turns on the
                    // outline for that text.
                    CachedTransform.Find("WeaponTips/InlayList").GetChild(i).Find("EffectText").GetComponent<Text>().text = string.Format("<color=#57F10B>{0}</color>", item.desc);
                    CachedTransform.Find("WeaponTips/InlayList").GetChild(i).Find("EffectText").GetComponent<Outline>().enabled = true;
                }
            }
            // Expiry text for weapons. In SetDesc, the WeaponTips prefix makes an expired weapon's
            // icon grey.
            SetDesc("WeaponTips/ButtomInfo/LimitText");
            CachedTransform.Find("WeaponTips/ButtomInfo/InfoDetail").GetComponent<Text>().text = _ItemInfo.ItemVO.desc;
        }

        //神话装备的信息
        private void InitGodHeadWeaponView()
        {
            // Activates the type-5 panel. This mirrors InitWeaponView but has no stars, bonus
            // rows, gems or layout shift, and it does have a sale block.
            CachedTransform.Find("GodHeadWeaponTips").gameObject.SetActive(true);
            // Used only for Power and ItemId, as in the weapon panel.
            EquipmentVO equip = new EquipmentVO(_ItemInfo);

            // Here the title is the item's own name, and the sub-type label goes into the type
            // field further down, the reverse of the weapon panel.
            CachedTransform.Find("GodHeadWeaponTips/TopName/name").GetComponent<Text>().text = _ItemInfo.ItemVO.name;
            Image WeaponImage = CachedTransform.Find("GodHeadWeaponTips/TopInfo/WeaponBack/Image").GetComponent<Image>();
            // Same "0" icon fallback as the other panels.
            if (_ItemInfo.ItemVO.icon=="0")
            {
                WeaponImage.overrideSprite= Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                WeaponImage.overrideSprite = Resources.Load("icon/" + _ItemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            
            
            //要获得装备的特效
            UIUVEffectItem Weapon_UVEffect = CachedTransform.Find("GodHeadWeaponTips/TopInfo/WeaponBack").GetComponent<UIUVEffectItem>();

            // Same reuse-or-add handling for the glow component.
            if (Weapon_UVEffect != null)
            {
                Weapon_UVEffect.DestoryEffect();
            }
            else
            {
                Weapon_UVEffect = CachedTransform.Find("GodHeadWeaponTips/TopInfo/WeaponBack").gameObject.AddComponent<UIUVEffectItem>();
            }

            // Same quality-to-frame and glow mapping as the other two panels.
            switch (_ItemInfo.ItemVO.quality)//设置装备的特效
            {
                case 0:
                    CachedTransform.Find("GodHeadWeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    CachedTransform.Find("GodHeadWeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    CachedTransform.Find("GodHeadWeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    CachedTransform.Find("GodHeadWeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    Weapon_UVEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 4:
                    CachedTransform.Find("GodHeadWeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    Weapon_UVEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 5:
                    CachedTransform.Find("GodHeadWeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    Weapon_UVEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25, 14, true, false);
                    break;
            }
            
            Text levelText = CachedTransform.Find("GodHeadWeaponTips/TopInfo/WeaponBack/Text").GetComponent<Text>();
            // Same threshold as the weapon panel: reddish below the required level, green at or
            // above it.
            Color levelColor = UserModel.Instance.Level < _ItemInfo.ItemVO.level ? new Color(0.9f, 0.08f, 0f) : new Color(0.34f, 0.95f, 0.04f);
            levelText.color = levelColor;
            // Shows the level with the 阶 suffix instead of 级.
            levelText.text = string.Format("{0}阶", _ItemInfo.ItemVO.level);

            CachedTransform.Find("GodHeadWeaponTips/TopInfo/BattleNum").GetComponent<Text>().text = equip.Power.ToString();
            // Needs sub_type within 0 to 6 for row 5 of SubType.
            CachedTransform.Find("GodHeadWeaponTips/TopInfo/type").GetComponent<Text>().text = PropsView.SubType[_ItemInfo.ItemVO.type][_ItemInfo.ItemVO.sub_type];
            // The profession line is a fixed localized caption rather than a career lookup.
            CachedTransform.Find("GodHeadWeaponTips/TopInfo/profession").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "GodHeadPro");
            // Uses the type-5 stat builder, which lists final values one per line and gives attack
            // a double per-level bonus.
            CachedTransform.Find("GodHeadWeaponTips/MiddleInfo/WeaponInfo").GetComponent<Text>().text = GetGodHeadEquipInfo(StaticHttpData.Instance.GetEquip(equip.ItemId), _ItemInfo.level);
            // SetDesc has no greying branch for the GodHeadWeaponTips prefix, so an expired type-5
            // item only changes its text.
            SetDesc("GodHeadWeaponTips/ButtomInfo/LimitText");
            CachedTransform.Find("GodHeadWeaponTips/ButtomInfo/InfoDetail").GetComponent<Text>().text = _ItemInfo.ItemVO.desc;

            // Same rule as the item panel: a numeric sale_price other than 0 shows the panel with
            // price times count.
            if (int.Parse(_ItemInfo.ItemVO.sale_price) != 0)
            {//当这个出售值不为0的时候就可以回购
                CachedTransform.Find("GodHeadWeaponTips/SaleInfo").gameObject.SetActive(true);
                CachedTransform.Find("GodHeadWeaponTips/SaleInfo/SaleItem/price").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "saleprice");
                CachedTransform.Find("GodHeadWeaponTips/SaleInfo/SaleItem/Sale").GetComponent<Text>().text = (int.Parse(_ItemInfo.ItemVO.sale_price) * _ItemInfo.num).ToString();
            }
        }

        //假如说这个物品还拥有有效期的话
        private void SetDesc(string path)
        {
            // Writes the expiry line at the given Text path, and greys the icon when the entry has
            // run out. The caller must pass a path that exists under the active panel.
            Text limitText = CachedTransform.Find(path).GetComponent<Text>();//得到限定的text
            // A non-positive et means no time limit, so the text at the path is left as the prefab
            // has it.
            if (_ItemInfo.et > 0)
            {
                // et is compared directly with TimeManager.NowServer, so both must use the same
                // unit. The date conversion below treats et as seconds.
                if (_ItemInfo.et > TimeManager.NowServer)
                {//假如说这个物品目前还能继续使用的话
                    //就让文字显示为可以使用的时间
                    DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                    // Appending seven zeros multiplies by ten million, turning seconds into
                    // 100-nanosecond ticks for TimeSpan. For example, et 86400 becomes
                    // 864000000000 ticks, which is one day.
                    long lordServer = long.Parse(_ItemInfo.et + "0000000");
                    TimeSpan toNow = new TimeSpan(lordServer);
                    // Adds the span to the Unix epoch as shifted by the local time zone. With the
                    // example above, the result is one day after that start, and year, month, day,
                    // hour and minute feed the localized template.
                    DateTime limitTime = startTime.Add(toNow);
                    limitText.text = LanguageSystem.Instance.getReplaceTxt("common", "time limit", limitTime.Year, limitTime.Month, limitTime.Day, limitTime.Hour, limitTime.Minute); 
                }
                else
                {//假如说这个物品已经过期的话，
                    //文字显示为已经过期
                    limitText.text = LanguageSystem.Instance.getText("common", "limit overdue");
                    // Both greying branches share this material.
                    Material grey = Resources.Load<Material>("Materials/Grey Material");//将其设置为灰色
                    // Picks what to grey by the path prefix. ItemTips greys the icon, replaces the
                    // frame's Text with the overdue caption and shows the overdue stamp;
                    // WeaponTips only greys the icon; any other prefix changes nothing visual.
                    if (path.StartsWith("ItemTips"))
                    {
                        Image itemImage = CachedTransform.Find("ItemTips/TopInfo/ItemBack/Image").GetComponent<Image>();
                        itemImage.material = grey;
                        itemImage.transform.parent.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "overdue");
                        CachedTransform.Find("ItemTips/TopInfo/overDueImage").gameObject.SetActive(true);
                    }
                    else if (path.StartsWith("WeaponTips"))
                    {
                        Image Weaponimage = CachedTransform.Find("WeaponTips/TopInfo/WeaponBack/Image").GetComponent<Image>();
                        Weaponimage.material = grey;
                        
                    }
                }
            }
        }

        /// <summary>
        /// Shows one button group and hooks its clicks. extraNum means a price for the buy cases
        /// and a child index for the AttrUser cases. BtnCanUse enables buttons by child position,
        /// and IsSale false shows a sale price panel in ItemTips.
        /// </summary>
        public void SetButton(Action<GameObject> onclick, PropsController.PropsButton button, bool[] BtnCanUse = null, int extraNum = 0, string icon = null, bool IsSale = true)
        {
            // This block runs before the switch and always targets ItemTips/SaleInfo, whatever the
            // item type.
            if (!IsSale)
            {
                // Without both a non-zero extraNum and an icon, this only logs, and the panel
                // stays hidden.
                if (extraNum == 0 || icon == null)
                {
                    MLogger.Log("未设置价格！");
                }
                else
                {
                    Debug.Log("ljljljljlj");
                    // Overwrites whatever the sale panel showed from InitItemView with the passed
                    // icon and extraNum.
                    CachedTransform.Find("ItemTips/SaleInfo").gameObject.SetActive(true);
                    CachedTransform.Find("ItemTips/SaleInfo/SaleItem/Image").GetComponent<Image>().overrideSprite = Resources.Load(icon, typeof(Sprite)) as Sprite;
                    CachedTransform.Find("ItemTips/SaleInfo/SaleItem/price").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "saleprice");
                    CachedTransform.Find("ItemTips/SaleInfo/SaleItem/Sale").GetComponent<Text>().text = extraNum.ToString();
                }
            }
            Debug.Log("button:" + button);
            // The callback is stored before any group is hooked, so the ClickBtns handlers see it.
            // A second call replaces it.
            callback = onclick;
            // Each case checks that the item type matches the panel that owns the group. On a
            // mismatch it only logs, and no button is shown or hooked.
            switch (button)
            {
                case PropsController.PropsButton.EquipBuy:
                    Debug.Log("PropsController.PropsButton.EquipBuy:" + PropsController.PropsButton.EquipBuy);
                    // Equipment purchase applies only to type 2, and the price is written onto the
                    // Buy group's own price child.
                    if (_ItemInfo.ItemVO.type != 2)
                    {
                        MLogger.Log("Type!=2");
                    }
                    else
                    {
                        GameObject wpbtn = CachedTransform.Find("WeaponTips/btns/Buy").gameObject;
                        SetPropBtns(wpbtn, BtnCanUse);
                        // The group is shown and hooked even when the price is missing; only the
                        // price display is skipped.
                        if (extraNum == 0 || icon == null)
                        {
                            MLogger.Log("未设置价格！");
                        }
                        else
                        {
                            SetPrice(wpbtn, extraNum, icon);
                        }
                    }
                    break;
                case PropsController.PropsButton.Package:
                    Debug.Log("PropsController.PropsButton.Package:" + PropsController.PropsButton.Package);
                    // Accepts type 2 or 5, but both show the Package group under WeaponTips.
                    if (_ItemInfo.ItemVO.type != 2 && _ItemInfo.ItemVO.type !=5)
                    {
                        MLogger.Log("Type!=2");
                    }
                    else
                    {
                        GameObject wpbtn = CachedTransform.Find("WeaponTips/btns/Package").gameObject;
                        SetPropBtns(wpbtn,BtnCanUse);
                    }
                    break;
                case PropsController.PropsButton.AttrUser:
                    Debug.Log("PropsController.PropsButton.AttrUser:" + PropsController.PropsButton.AttrUser);
                    if (_ItemInfo.ItemVO.type != 2 && _ItemInfo.ItemVO.type != 5)
                    {
                        MLogger.Log("Type!=2");
                    }
                    else
                    {
                        GameObject wpbtn = CachedTransform.Find("WeaponTips/btns/AttrUser").gameObject;
                        SetPropBtns(wpbtn, BtnCanUse);
                        // extraNum selects which child of the group gets the highlight glow. For
                        // example, 2 with three children lights child 2, while 0, or a value at or
                        // above the child count, lights nothing.
                        if (extraNum != 0 && extraNum < wpbtn.transform.childCount)
                        {
                            // The chosen child must already carry a UIUVEffectItem, because this
                            // line fetches one and does not add it.
                            UIUVEffectItem itemUVEffect = wpbtn.transform.GetChild(extraNum).GetComponent<UIUVEffectItem>();
                            Texture2D texture2d = Resources.Load<Texture2D>("VFX/Textures/u_bt_7");
                            itemUVEffect.SetConfig(texture2d, 4, 4, new Vector3(2f, 2f, 2f), 16, 15, true, false);
                            itemUVEffect.Show();
                        }
                    }
                    break;
                case PropsController.PropsButton.material:
                    Debug.Log("PropsController.PropsButton.material:" + PropsController.PropsButton.material);
                    // The material group is shown only for types 3 and 4, which use ItemTips.
                    if (_ItemInfo.ItemVO.type != 3 && _ItemInfo.ItemVO.type != 4)
                    {
                        MLogger.Log("Type!=3&&Type!=4");
                    }
                    else
                    {
                        GameObject wpbtn = CachedTransform.Find("ItemTips/btns/material").gameObject;
                        SetPropBtns(wpbtn, BtnCanUse);
                    }
                    break;
                case PropsController.PropsButton.useItem:
                    Debug.Log("PropsController.PropsButton.useItem:" + PropsController.PropsButton.useItem);
                    // The use group is shown only for consumables of type 1.
                    if (_ItemInfo.ItemVO.type != 1)
                    {
                        MLogger.Log("Type!=1");
                    }
                    else
                    {
                        GameObject wpbtn = CachedTransform.Find("ItemTips/btns/useItem").gameObject;
                        SetPropBtns(wpbtn, BtnCanUse);
                    }
                    break;
                // This group and useandbuy below have no type check, so they are shown for any
                // item type.
                case PropsController.PropsButton.alluseItem:
                    {
                        GameObject wpbtn = CachedTransform.Find("ItemTips/btns/alluseItem").gameObject;
                        SetPropBtns(wpbtn, BtnCanUse);
                        break;
                    }
                case PropsController.PropsButton.useandbuy:
                   {
                     GameObject wpbtn = CachedTransform.Find("ItemTips/btns/useandbuy").gameObject;
                     SetPropBtns(wpbtn, BtnCanUse);
                     break;
                   }
                case PropsController.PropsButton.ItemBuy:
                    Debug.Log("PropsController.PropsButton.ItemBuy:" + PropsController.PropsButton.ItemBuy);
                    // Item purchase accepts types 1, 3 and 4, the same types that fill ItemTips.
                    if (_ItemInfo.ItemVO.type != 1 && _ItemInfo.ItemVO.type != 3 && _ItemInfo.ItemVO.type !=4)
                    {
                        MLogger.Log("Type!=1&&Type!=3");
                    }
                    else
                    {
                        GameObject wpbtn = CachedTransform.Find("ItemTips/btns/Buy").gameObject;
                        SetPropBtns(wpbtn, BtnCanUse);
                        if (extraNum == 0 || icon == null)
                        {
                            MLogger.Log("未设置价格！");
                        }
                        else
                        {
                            // Passes IsSale, so when IsSale is false the price child on the Buy
                            // group is hidden; that price appears in the sale panel above instead.
                            SetPrice(wpbtn, extraNum, icon,IsSale);
                        }
                    }
                    break;
                case PropsController.PropsButton.GodHeadAttrUser:
                    Debug.Log("PropsController.PropsButton.GodHeadAttrUser:" + PropsController.PropsButton.GodHeadAttrUser);
                    // Same as AttrUser but uses the GodHeadWeaponTips group, and only for type 5.
                    if (_ItemInfo.ItemVO.type != 5)
                    {
                        MLogger.Log("Type!=5");
                    }
                    else
                    {
                        GameObject wpbtn = CachedTransform.Find("GodHeadWeaponTips/btns/AttrUser").gameObject;
                        SetPropBtns(wpbtn, BtnCanUse);
                        if (extraNum != 0 && extraNum < wpbtn.transform.childCount)
                        {
                            UIUVEffectItem itemUVEffect = wpbtn.transform.GetChild(extraNum).GetComponent<UIUVEffectItem>();
                            Texture2D texture2d = Resources.Load<Texture2D>("VFX/Textures/u_bt_7");
                            itemUVEffect.SetConfig(texture2d, 4, 4, new Vector3(2f, 2f, 2f), 16, 15, true, false);
                            itemUVEffect.Show();
                        }
                    }
                    break;
                case PropsController.PropsButton.GodHeadPackage:
                    Debug.Log("PropsController.PropsButton.GodHeadPackage:" + PropsController.PropsButton.GodHeadPackage);
                    // Accepts type 2 or 5, but always shows the GodHeadWeaponTips Package group.
                    if (_ItemInfo.ItemVO.type != 2 && _ItemInfo.ItemVO.type != 5)
                    {
                        MLogger.Log("Type!=2");
                    }
                    else
                    {
                        GameObject wpbtn = CachedTransform.Find("GodHeadWeaponTips/btns/Package").gameObject;
                        SetPropBtns(wpbtn, BtnCanUse);
                    }
                    break;
            }
        }

        /// <summary>
        /// Activates a button group, applies per-button enabled flags, then hooks clicks. Hooking
        /// comes last because AddButtonEvent reads interactable to decide which buttons get a
        /// handler.
        /// </summary>
        private void SetPropBtns(GameObject GO,bool[] BtnCanUse)
        {
            GO.SetActive(true);
            if (BtnCanUse != null)
            {
                // BtnCanUse[i] governs child i. The array must not be longer than the group's
                // child count, and each of those children needs a Button, an Image and a child
                // named "Image". With a null array every button keeps its prefab state.
                for (int i = 0; i < BtnCanUse.Length; ++i)
                {
                    GO.transform.GetChild(i).GetComponent<Button>().interactable = BtnCanUse[i];
                    if (BtnCanUse[i] == false)
                    {
                        // A disabled button is greyed on both its own Image and its inner icon.
                        Material grey = Resources.Load<Material>("Materials/Grey Material");
                        GO.transform.GetChild(i).GetComponent<Image>().material = grey;
                        GO.transform.GetChild(i).Find("Image").GetComponent<Image>().material = grey;
                    }
                }
            }
            // Only buttons left interactable after this loop receive the click handler.
            AddButtonEvent(GO.gameObject);
        }

        /// <summary>
        /// Fills the price child of a button group. IsSale only controls visibility; the sprite and
        /// number are still written when it is false.
        /// </summary>
        private void SetPrice(GameObject GO,int price,string icon,bool IsSale=true)
        {
            GO.transform.Find("price").gameObject.SetActive(IsSale);
            GO.transform.Find("price").GetComponent<Image>().overrideSprite= Resources.Load(icon,typeof(Sprite)) as Sprite; 
            GO.transform.Find("price/Price_Text").GetComponent<Text>().text = price.ToString();
        }

        private void AddButtonEvent(GameObject parent)
        {
            // The true argument includes inactive children. GetComponentsInChildren also returns
            // components on the parent itself.
            Button[] buttons = parent.transform.GetComponentsInChildren<Button>(true);//获取子和子之类的所有button
            foreach (Button btn in buttons)
            {
                // Disabled buttons get no handler, so clicking them neither runs the callback nor
                // closes the dialog.
                if (btn.interactable)
                {
                    // The handler is assigned, not added, so hooking the same button twice leaves
                    // one handler.
                    EventTriggerListener.Get(btn.gameObject).onClick = ClickBtns;
                }
            }
            // Covers a Button sitting on the group object itself. Because of the assignment above,
            // repeating the hook on such a button does no harm.
            buttons = parent.transform.GetComponents<Button>();
            foreach(Button button in buttons)
            {
                if(button.interactable)
                {
                    EventTriggerListener.Get(button.gameObject).onClick = ClickBtns;
                }
            }
        }
       
        //回调函数，点击完button的时候关闭面板
        public void ClickBtns(GameObject o)
        {
            // Runs the stored callback, if there is one, with the clicked object, then closes the
            // dialog whatever the callback did.
            if (callback != null)
            {
                callback(o);
            }
            close();
        }

        //计算装备的战斗力的值
        public int BattleNum(EquipVO info,int level)
        {
            // Each stat gains ten percent per level, truncated. For example, attack 20 at level 3
            // gives 20 + (int)(60 * 0.10) = 26, and armor 10 gives 13.
            int hp = info.hp + ((int)(info.hp * level * 0.10));
            int mp = info.mp + ((int)(info.mp * level * 0.10));
            int attack = info.attack + ((int)(info.attack * level * 0.10));
            int armor = info.armor + ((int)(info.armor * level * 0.10));
            int hit = info.hit + ((int)(info.hit * level * 0.10));
            int dodge = info.dodge + ((int)(info.dodge * level * 0.10));
            int crit = info.crit + ((int)(info.crit * level * 0.10));
            int uncrit = info.uncrit + ((int)(info.uncrit * level * 0.10));
            // Weights each scaled stat, with hp at 0.3 and attack, armor and uncrit weighted
            // heavily. Continuing the example with every other stat at 0 gives 26 * 15 + 13 * 15 =
            // 585.
            return (int)(hp * 0.3 + mp + attack * 15 + armor * 15 + hit + dodge * 10 + crit * 2 + uncrit * 25);
        }

        /// <summary>
        /// Lists each stat above 0 as its final value followed by the bonus in green, with entries
        /// separated by tabs. Stats at 0 or below are omitted.
        /// </summary>
        private string GetEquipInfo(EquipVO info, int level)
        {
            string itemInfo = string.Empty;
            if (info.hp > 0)
            {
                // The bonus is ten percent per level, truncated. For example, hp 150 at level 3
                // gives plus 45, shown as "+195" and then "（+45）".
                int plus = (int)(info.hp * level * 0.10);
                itemInfo += LanguageSystem.Instance.getText("common", "hp") + " +" + (info.hp + plus) + string.Format("<color=#57F10B> （+{0}）</color>", plus) + "\t";
            }
            if (info.mp > 0)
            {
                int plus = (int)(info.mp * level * 0.10);
                itemInfo += LanguageSystem.Instance.getText("common", "mp") + " +" + (info.mp + plus) + string.Format("<color=#57F10B> （+{0}）</color>", plus) + "\t";
            }
            if (info.attack > 0)
            {
                int plus = (int)(info.attack * level * 0.10);
                itemInfo += LanguageSystem.Instance.getText("common", "attack") + " +" + (info.attack + plus) + string.Format("<color=#57F10B> （+{0}）</color>", plus) + "\t";
            }
            if (info.armor > 0)
            {
                int plus = (int)(info.armor * level * 0.10);
                itemInfo += LanguageSystem.Instance.getText("common", "armor") + " +" + (info.armor + plus) + string.Format("<color=#57F10B> （+{0}）</color>", plus) + "\t";
            }
            if (info.hit > 0)
            {
                int plus = (int)(info.hit * level * 0.10);
                itemInfo += LanguageSystem.Instance.getText("common", "hit") + " +" + (info.hit + plus) + string.Format("<color=#57F10B> （+{0}）</color>", plus) + "\t";
            }
            if (info.dodge > 0)
            {
                int plus = (int)(info.dodge * level * 0.10);
                itemInfo += LanguageSystem.Instance.getText("common", "dodge") + " +" + (info.dodge + plus) + string.Format("<color=#57F10B> （+{0}）</color>", plus) + "\t";
            }
            if (info.crit > 0)
            {
                int plus = (int)(info.crit * level * 0.10);
                itemInfo += LanguageSystem.Instance.getText("common", "crit") + " +" + (info.crit + plus) + string.Format("<color=#57F10B> （+{0}）</color>", plus) + "\t";
            }
            if (info.uncrit > 0)
            {
                int plus = (int)(info.uncrit * level * 0.10);
                itemInfo += LanguageSystem.Instance.getText("common", "uncrit") + " +" + (info.uncrit + plus) + string.Format("<color=#57F10B> （+{0}）</color>", plus) + "\t";
            }
            // Drops the trailing tab left by the last entry. If every stat is 0 or below, an empty
            // string is returned.
            if (itemInfo.Length > 0)
            {
                itemInfo = itemInfo.Substring(0, itemInfo.Length - 1);
            }
            return itemInfo;
        }
        
        /// <summary>
        /// Same stat order as GetEquipInfo, but it shows only final values, separates them with
        /// newlines, and scales attack at twenty percent per level.
        /// </summary>
        private string GetGodHeadEquipInfo(EquipVO info, int level)
        {
            string itemInfo = string.Empty;
            if (info.hp > 0)
            {
                int plus = (int)(info.hp * level * 0.10);
                itemInfo += LanguageSystem.Instance.getText("common", "hp") + " +" + (info.hp + plus) + "\n";
            }
            if (info.mp > 0)
            {
                int plus = (int)(info.mp * level * 0.10);
                itemInfo += LanguageSystem.Instance.getText("common", "mp") + " +" + (info.mp + plus) + "\n";
            }
            if (info.attack > 0)
            {
                // Attack gets double the bonus rate here. For example, attack 100 at level 2 gives
                // plus 40, shown as "+140".
                int plus = (int)(info.attack * level * 0.20);
                itemInfo += LanguageSystem.Instance.getText("common", "attack") + " +" + (info.attack + plus) + "\n";
            }
            if (info.armor > 0)
            {
                int plus = (int)(info.armor * level * 0.10);
                itemInfo += LanguageSystem.Instance.getText("common", "armor") + " +" + (info.armor + plus) + "\n";
            }
            if (info.hit > 0)
            {
                int plus = (int)(info.hit * level * 0.10);
                itemInfo += LanguageSystem.Instance.getText("common", "hit") + " +" + (info.hit + plus) + "\n";
            }
            if (info.dodge > 0)
            {
                int plus = (int)(info.dodge * level * 0.10);
                itemInfo += LanguageSystem.Instance.getText("common", "dodge") + " +" + (info.dodge + plus) + "\n";
            }
            if (info.crit > 0)
            {
                int plus = (int)(info.crit * level * 0.10);
                itemInfo += LanguageSystem.Instance.getText("common", "crit") + " +" + (info.crit + plus) + "\n";
            }
            if (info.uncrit > 0)
            {
                int plus = (int)(info.uncrit * level * 0.10);
                itemInfo += LanguageSystem.Instance.getText("common", "uncrit") + " +" + (info.uncrit + plus) + "\n";
            }
            if (itemInfo.Length > 0)
            {
                // Removes the final newline, so the text does not end with an empty line.
                itemInfo = itemInfo.Substring(0, itemInfo.Length - 1);
            }
            return itemInfo;
        }
        /// <summary>
        /// Runs when Unity wakes the view, which is before Init is possible. It fills the static
        /// tables that the fill methods index and sets the fixed captions.
        /// </summary>
        protected override void Awake()
        {
            // Set before base.Awake() runs, so the base dialog already sees it during its own
            // setup.
            isClickMaskClose = true;
            base.Awake();

            #region 文本
            // The five career labels are in index order, so the parsed career_type maps directly
            // to its text.
            career_type = new string[] { LanguageSystem.Instance.getText("PropsView", "career_type_0"), LanguageSystem.Instance.getText("PropsView", "career_type_1"),
            LanguageSystem.Instance.getText("PropsView", "career_type_2"), LanguageSystem.Instance.getText("PropsView", "career_type_3"), LanguageSystem.Instance.getText("PropsView", "career_type_4")};
            Debug.Log("PropsView Awake career_type[0]=" + career_type[0]);
            // The rows are ordered by item type. Column 0 of each row stays empty except in row 3,
            // which keeps sub_type equal to the table column.
            SubType = new string[][]{
            new string[]{string.Empty},//none
				new string[]{string.Empty,LanguageSystem.Instance.getText("PropsView", "SubType_1_1"),LanguageSystem.Instance.getText("PropsView", "SubType_1_2"), LanguageSystem.Instance.getText("PropsView", "SubType_1_3"),
                LanguageSystem.Instance.getText("PropsView", "SubType_1_4"),LanguageSystem.Instance.getText("PropsView", "SubType_1_5"), LanguageSystem.Instance.getText("PropsView", "SubType_1_6")},//type 1
            new string[]{string.Empty, LanguageSystem.Instance.getText("PropsView", "SubType_2_1"),LanguageSystem.Instance.getText("PropsView", "SubType_2_2"), LanguageSystem.Instance.getText("PropsView", "SubType_2_3"),
                LanguageSystem.Instance.getText("PropsView", "SubType_2_4"), LanguageSystem.Instance.getText("PropsView", "SubType_2_5"), LanguageSystem.Instance.getText("PropsView", "SubType_2_6"), LanguageSystem.Instance.getText("PropsView", "SubType_2_7"), LanguageSystem.Instance.getText("PropsView", "SubType_2_8"), LanguageSystem.Instance.getText("PropsView", "SubType_2_9"), LanguageSystem.Instance.getText("PropsView", "SubType_2_10")},//type 2
            new string[]{LanguageSystem.Instance.getText("PropsView", "SubType_3_0"), LanguageSystem.Instance.getText("PropsView", "SubType_3_1"),LanguageSystem.Instance.getText("PropsView", "SubType_3_2"), LanguageSystem.Instance.getText("PropsView", "SubType_3_3")},//type 3
            new string[]{string.Empty,LanguageSystem.Instance.getText("PropsView", "SubType_4_1"),LanguageSystem.Instance.getText("PropsView", "SubType_4_2")},//type 4
            new string[]{string.Empty,LanguageSystem.Instance.getText("PropsView", "SubType_5_1"),LanguageSystem.Instance.getText("PropsView", "SubType_5_2"), LanguageSystem.Instance.getText("PropsView", "SubType_5_3"),
                LanguageSystem.Instance.getText("PropsView", "SubType_5_4"),LanguageSystem.Instance.getText("PropsView", "SubType_5_5"), LanguageSystem.Instance.getText("PropsView", "SubType_5_6")}//type 5
            };

            // Quality labels start at index 1, so an attribute quality of 0 adds no suffix to its
            // row.
            Quality = new string[]{string.Empty, LanguageSystem.Instance.getText("PropsView", "quality_1"),LanguageSystem.Instance.getText("PropsView", "quality_2"),LanguageSystem.Instance.getText("PropsView", "quality_3"),
            LanguageSystem.Instance.getText("PropsView", "quality_4"),LanguageSystem.Instance.getText("PropsView", "quality_5")};
            CachedTransform.Find("WeaponTips/TopInfo/Battle").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "battleNum");
            // Labels all five inlay slots, inlay0 to inlay4, with "no_inset" captions numbered 1
            // to 5. InitWeaponView later reopens the first quality-many of them.
            for (int index = 0; index < 5; ++index)
            {
                CachedTransform.Find("WeaponTips/InlayList/inlay" + index + "/EffectText").GetComponent<Text>().text= LanguageSystem.Instance.getText("PropsView", "no_inset" + (index + 1));
            }
            CachedTransform.Find("ItemTips/TopInfo/ItemNumText").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "itemNum");
            CachedTransform.Find("ItemTips/ButtomInfo/UseItem/NeedLevel").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "needLv");
            string path = ResourceManager.GetPath(false, true, "Package/zi_xianshi");
            path = ResourceManager.GetPath(false, true, "Props/icon_yiguoqi");
            // Loads the overdue stamp sprite that SetDesc switches on for expired items.
            CachedTransform.Find("ItemTips/TopInfo/overDueImage").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            CachedTransform.Find("GodHeadWeaponTips/TopInfo/Battle").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "battleNum");
            #endregion
        }
        /// <summary>
        /// Makes a new PropsView through MonoView.Create and shows it at once. The returned request
        /// exposes the view as request.View for the caller's Init and SetButton calls.
        /// </summary>
        public MonoView.CreateViewRequest<PropsView> Create()
        {
            LanguageSystem.Instance.getText("PropsView", "SubType_5_1");
            MonoView.CreateViewRequest<PropsView> request = MonoView.Create<PropsView>();
            request.View.Show();
            return request;
        }

        /// <summary>
        /// Four colors, so valid indexes are 0 to 3. The panels in this class color their text with
        /// WeaponItem.QualityColor, not this array.
        /// </summary>
        public static Color[] QualityColor = new Color[]{//各个颜色类型
            new Color(255f,255f,255f,255f),//白色
            new Color(255f,255f,204f,255f),//白黄色
            new Color(255f,255f,0f,255f),//黄色
            new Color(255f,223f,0f,255f)//金色
        };
    }
}

/*
 * Fills one row of the weapon list with a package item's icon, quality frame and effect, level
 * text, enhancement marker, name, battle score and a choose or equipped icon. SetWeapon must run
 * first: it stores the item in WeaponInfo, and ShowRecommendIcon compares that item with another
 * one. Both go through BattleNum, which reads base stats from StaticHttpData's equip table, scales
 * them by the enhancement level and sums them with fixed weights into one score.
 */
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using UnityConsoleLog;
using DarkTonic.MasterAudio;
using Galletor.Hunter.Model.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Navigation;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Simulator;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.CoreMap;
using Galletor.Hunter.Controller.Scene.Process;
using Galletor.Hunter.Controller.Scene.Location;
using Galletor.Hunter.Model.Scene.Location;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.Controller.WeaponList
{
    /// <summary>
    /// 显示详细信息
    /// </summary>
    public class WeaponListDetail:MonoBehaviour
    {
        /// <summary>
        /// Set only by SetWeapon; ShowRecommendIcon reads it and so depends on SetWeapon having
        /// run.
        /// </summary>
        public PackageInfoVO WeaponInfo;    //当前装备属性
        public Controller.Equipment.EquipmentPart type; //当前装备类别        

        /// <summary>
        /// 唯一初始化装备函数
        /// </summary>
        /// <param name="info"></param>
        public void SetWeapon(PackageInfoVO info,bool isEquip)
        {
            WeaponInfo = info;
            // An icon value of "0" falls back to the item_1 sprite, and any other value is loaded
            // from the icon folder by name.
            Image image = transform.Find("WeaponBack/Image").GetComponent<Image>();
            if(WeaponInfo.ItemVO.icon == "0")
                image.overrideSprite = Resources.Load("icon/item_1",typeof(Sprite)) as Sprite;
            else
                image.overrideSprite = Resources.Load("icon/"+WeaponInfo.ItemVO.icon,typeof(Sprite)) as Sprite;

            // An effect component left over from earlier use of this row is cleared with
            // DestoryEffect and reused, and otherwise one is added, so an effect from an earlier
            // item is not carried over. Only qualities 3 to 5 configure a new effect below.
            UIUVEffectItem effectItem = transform.Find("WeaponBack").GetComponent<UIUVEffectItem>();
            if(effectItem != null)
            {
                effectItem.DestoryEffect();
            }
            else
            {
                effectItem = transform.Find("WeaponBack").gameObject.AddComponent<UIUVEffectItem>();
            }

            // A quality outside 0 to 5 matches no case and leaves the background sprite as it was.
            switch(WeaponInfo.ItemVO.quality)
            {
                case 0:         transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/0",typeof(Sprite)) as Sprite;break; //白色
                case 1:         transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Green",typeof(Sprite)) as Sprite;break; //绿色
                case 2:         transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue",typeof(Sprite)) as Sprite;break; //蓝色
                case 3:         transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple",typeof(Sprite)) as Sprite;
                                effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"),4,4,new Vector3(1.2f,1.2f,1.2f),16,14,true,false);break; //紫色
                case 4:         transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow",typeof(Sprite)) as Sprite;
                                effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"),4,4,new Vector3(1.2f,1.2f,1.2f),16,14,true,false);break; //金色
                case 5:         transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Red",typeof(Sprite)) as Sprite;
                                effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"),5,5,new Vector3(1f,1f,1f),25,14,true,false);break; //红色                                						
            }

            UnityEngine.UI.Text text = transform.Find("WeaponBack/Text").GetComponent<UnityEngine.UI.Text>();
            // Item type 5 shows the level with the 阶 suffix, and every other type uses 级.
            if(WeaponInfo.ItemVO.type == 5)
            {
                text.text = string.Format("{0}阶",WeaponInfo.ItemVO.level);
            }
            else
            {
                text.text = string.Format("{0}级",WeaponInfo.ItemVO.level);
            }

            // An enhancement level between 1 and nMaxLev - 1 shows "+level". A level at or above
            // nMaxLev shows the Diamond marker instead. Level 0 or below turns neither on.
            if(WeaponInfo.level < ForgeController.Instance.nMaxLev&&WeaponInfo.level >0)
            {
                transform.Find("WeaponBack/Streng").gameObject.SetActive(true);
                transform.Find("WeaponBack/Streng").GetComponent<UnityEngine.UI.Text>().text = string.Format("+{0}",WeaponInfo.level);
            }
            else if(WeaponInfo.level >= ForgeController.Instance.nMaxLev)
            {
                transform.Find("WeaponBack/Diamond").gameObject.SetActive(true);
            }

            transform.Find("WeaponName").GetComponent<UnityEngine.UI.Text>().text = WeaponInfo.ItemVO.name+" +"+WeaponInfo.level;
            //battle
            if(WeaponInfo.ItemVO.type == 2||WeaponInfo.ItemVO.type == 5)
            {
                // Only types 2 and 5 look up an equip entry and get a computed score. Every other
                // type shows 0.
                EquipVO equipVO = StaticHttpData.Instance.GetEquip(WeaponInfo.itemId);
                transform.Find("Battle/BattleNum").GetComponent<UnityEngine.UI.Text>().text = BattleNum(equipVO,WeaponInfo.level).ToString();
            }
            else
            {
                transform.Find("Battle/BattleNum").GetComponent<UnityEngine.UI.Text>().text = "0";
            }

            // isEquip picks which of the two child icons under chooseBtn is turned on.
            if(isEquip)
            {
                transform.Find("chooseBtn/equipIcon").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("chooseBtn/ChooseIcon").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Shows RecommendIcon only when this row's score is strictly greater than the score of
        /// equipNow at its own level. A tie leaves the icon as it was.
        /// </summary>
        public void ShowRecommendIcon(PackageInfoVO equipNow)
        {
            int nowBattle = BattleNum(StaticHttpData.Instance.GetEquip(equipNow.itemId),equipNow.level);
            EquipVO equipVO = StaticHttpData.Instance.GetEquip(WeaponInfo.itemId);
            if(BattleNum(equipVO,WeaponInfo.level)>nowBattle)
            {
                transform.Find("RecommendIcon").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Each stat gains 10% of its base value per enhancement level, truncated by the int cast.
        /// For example, hp 15 at level 1 gives 15 + (int)1.5 = 16. The weighted sum is also
        /// truncated: attack 10 at level 2 gives 12, which contributes 12 * 15 = 180, while hp 130
        /// contributes (int)(130 * 0.3) = 39.
        /// </summary>
        public int BattleNum(EquipVO info,int level)
        {
			int hp = info.hp + (int)(info.hp * level * 0.1);//生命值
			int mp = info.mp + (int)(info.mp * level * 0.1);//魔法值
			int attack = info.attack + (int)(info.attack * level * 0.1);//攻击
			int armor = info.armor + (int)(info.armor * level * 0.1);//防御
			int hit = info.hit + (int)(info.hit * level * 0.1);//命中
			int dodge = info.dodge + (int)(info.dodge * level * 0.1);//躲避
			int crit = info.crit + (int)(info.crit * level * 0.1);//暴击
			int uncrit = info.uncrit + (int)(info.uncrit * level * 0.1);//免爆
            return (int)(hp*0.3+mp+attack*15+armor*15+hit+dodge*10+crit*2+uncrit);
        }
    }
}

/*
 * Models a GodHead unit as a GodHeadInfo stat block plus a GodHeadEquips set of equipped
 * PackageInfoVO slots, and derives a combined power number from both. GodHeadInfo.MilitaryPower
 * turns the raw stats into a weighted score, and GodHeadVO.Power adds the Power of the items in
 * three equipment slots on top of it. The remaining classes are plain field containers for star,
 * upgrade, configuration and quality rows, with no behaviour of their own.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Attribute
{
    /// <summary>
    /// The constructor fills godHood and equip with empty instances, so Power can be read right
    /// after construction and yields 0 until stats or equipment are assigned.
    /// </summary>
    public class GodHeadVO
    {
        public GodHeadInfo godHood;

        /// <summary>
        /// Sums the base stat score with the Power of each equipped item, counting only the clothe,
        /// shoe and weapon slots. Example: base 1350 plus a weapon of 200 and a shoe of 50 gives
        /// 1600.
        /// </summary>
        public int Power
        {
            get
            {
                int power = godHood.MilitaryPower;
                // equip is a public field and can be replaced with null, so it is checked before
                // any slot is read.
                if (equip != null)
                {
                    if (equip.clothe != null)
                    {
                        power += equip.clothe.EquipmentVO.Power;
                    }
                    if (equip.shoe != null)
                    {
                        power += equip.shoe.EquipmentVO.Power;
                    }
                    if (equip.weapon != null)
                    {
                        power += equip.weapon.EquipmentVO.Power;
                    }
                }
                return power;
            }
        }
        /// <summary>
        /// 装备信息
        /// </summary>
        public GodHeadEquips equip;

        public GodHeadVO()
        {
            godHood = new GodHeadInfo();
            equip = new GodHeadEquips();
        }


        /// <summary>
        /// Each slot holds null when nothing is equipped there; the getters in this file skip null
        /// slots.
        /// </summary>
        public class GodHeadEquips
        {
            /// <summary>
            /// 武器
            /// </summary>
            public PackageInfoVO weapon;

            /// <summary>
            /// 衣服
            /// </summary>
            public PackageInfoVO clothe;

            /// <summary>
            /// 鞋子
            /// </summary>
            public PackageInfoVO shoe;

            /// <summary>
            /// 头盔
            /// </summary>
            public PackageInfoVO helmet;

          
            /// <summary>
            /// 配饰
            /// </summary>
            public PackageInfoVO ring;
           
           
            /// <summary>
            /// 项链
            /// </summary>
            public PackageInfoVO necklace;
            /// <summary>
            ///  获取重铸次数
            /// </summary>
            public int reforgeNum
            {
                // Adds the reforge counts of the same three slots that Power uses. Example: clothe
                // 2, weapon 1 and an empty shoe slot give 3.
                get
                {
                    int num = 0;
                    if (clothe != null)
                        num += clothe.reforge;
                    if (shoe != null)
                        num += shoe.reforge;
                    if (weapon != null)
                        num += weapon.reforge;
                    return num;
                }
            }
        }
    }

    /// <summary>
    /// Stat record for one unit; only MilitaryPower computes anything from it.
    /// </summary>
    public class GodHeadInfo
    {
        //配置表id
        public int ini_id;
        /// <summary>
        /// NPC Id
        /// </summary>
        public long uid;

        /// <summary>
        /// 等级
        /// </summary>
        public int lv;
        /// <summary>
        /// 星级
        /// </summary>
        public int star;
        /// <summary>
        /// 突破次数
        /// </summary>
        public int maxstar;
        //经验
        public int exp;
        /// <summary>
        /// 性别
        /// </summary>
        public int sex;

        /// <summary>
        /// 气血
        /// </summary>
        public int hp;

        /// <summary>
        /// 内气
        /// </summary>
        public int mp;

        /// <summary>
        /// 攻击
        /// </summary>
        public int attack;

        /// <summary>
        /// 防御
        /// </summary>
        public int armor;

        /// <summary>
        /// 命中
        /// </summary>
        public int hit;

        /// <summary>
        /// 闪避
        /// </summary>
        public int dodge;

        /// <summary>
        /// 暴击
        /// </summary>
        public int crit;

        /// <summary>
        /// 抗暴
        /// </summary>
        public int uncrit;

        //突破消耗
        public int deblockct;
        //神将升级
        public int ttl;
        //神将升级
        public int quality;
        //战斗力
        public int battle;
        //使用物品
        public string ItemStr;

        //技能1
        public int skill1;

        //技能2
        public int skill2;

        /// <summary>
        /// Weighted score: hp at 0.3, mp, hit and uncrit at 1, crit at 2, dodge at 10, attack and
        /// armor at 15. It is computed in float and truncated toward zero by the int cast. Example:
        /// hp 1001, attack 50 and armor 20 give 300.3 + 750 + 300 = 1350.3, returned as 1350.
        /// </summary>
        public int MilitaryPower
        {
            get
            {
                float power = hp*0.3f + mp + attack*15 + armor*15 + hit + dodge*10 + crit*2 + uncrit;
                return (int)power;
            }
        }
    }

    /// <summary>
    /// Star row holding the level and star it applies to, the item and count it consumes, and the
    /// stat values it carries.
    /// </summary>
    public class GodHeadStar
    {
        public int id;
        //配置表id
        public int ini_id;

        /// <summary>
        /// 等级
        /// </summary>
        public int lv;
        //星级
        public int star;
        //突破值;
        public int star_exp;
        //消耗道具
        public int item_id;
        //消耗数量
        public int num;
        //气血
        public int hp;
        //内力
        public int mp;
        public int attack;
        public int armor;
        public int hit;
        public int dodge;
        public int crit;
        public int uncrit;
    }
    /// <summary>
    /// Upgrade row linking a level to next_lv with a chance and an item cost.
    /// </summary>
    public class GodHeadUP
    {
        public int id;
        //配置表id
        public int ini_id;
        //等级
        public int lv;
        //下个等级
        public int next_lv;
        //星级
        public int star;
        //概率
        public int chance;
        public int item_id;
        public int num;
    }
    /// <summary>
    /// 神将配置表数据
    /// </summary>
    public class GodHeadConfVO
    {
        public int id; 
        public int ini_id;
        public string model;
        public string name;
        public int hp;
        public int attack;
        public int armor;
        public int hit;
        public int dodge;
        public int crit;
        public int uncrit;
    }

    /// <summary>
    /// 请求神将升级控制
    /// </summary>
    public class GodHeadQuality
    {
        public int id;
        public int ini_id;
        public int quality;
        public int next_quality;
        /// <summary>
        /// The skill and item ids here are strings, unlike the int skill fields on GodHeadInfo.
        /// </summary>
        public string skill1_id;
        public string skill2_id;

        public string item_id;
        //气血
        public int hp;
        //内力
        public int mp;
        public int attack;
        public int armor;
        public int hit;
        public int dodge;
        public int crit;
        public int uncrit;
    }
}

/*
 * Wraps a package item as equipment. Simple properties read the item record or its item config,
 * and Part maps the sub-type to a wearing slot, checking the user's worn rings. Power and gemPower
 * compute strength from the static equipment and gem tables. CompareTo sorts by Power from high to
 * low, recomputing Power on every comparison.
 */
using System;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Equipment
{
    /// <summary>
    /// 背包里的一件装备: 物品数据加上装备配置, 按战斗力排序(高的在前)
    /// </summary>
    public class EquipmentVO : IComparable<EquipmentVO>
    {
        private readonly PackageInfoVO _info;

        public EquipmentVO(PackageInfoVO info)
        {
            _info = info;
        }

        public int UserItemId
        {
            get { return _info.userItemId; }
        }

        public int ItemId
        {
            get { return _info.itemId; }
        }

        /// <summary>强化等级</summary>
        public int Level
        {
            get { return _info.level; }
        }

        /// <summary>穿戴需要的人物等级</summary>
        public int RequireLevel
        {
            get { return _info.ItemVO.level; }
        }

        public int Quality
        {
            get { return _info.ItemVO.quality; }
        }

        public string Name
        {
            get { return _info.ItemVO.name; }
        }

        public string Icon
        {
            get { return _info.ItemVO.icon; }
        }

        /// <summary>洗练属性</summary>
        public attribute attribute
        {
            get { return _info.attribute; }
        }

        /// <summary>
        /// 穿戴的位置: 戒指在戒指1已有而戒指2空着时戴到戒指2
        /// </summary>
        public EquipmentPart Part
        {
            get
            {
                // Any sub-type not listed, including unknown values, falls through to weapon.
                switch ((EquipmentSubType)_info.ItemVO.sub_type)
                {
                    case EquipmentSubType.Helmet:
                        return EquipmentPart.helmet;
                    case EquipmentSubType.Clothe:
                        return EquipmentPart.clothe;
                    case EquipmentSubType.Pant:
                        return EquipmentPart.pant;
                    case EquipmentSubType.Shoe:
                        return EquipmentPart.shoe;
                    case EquipmentSubType.Belt:
                        return EquipmentPart.belt;
                    case EquipmentSubType.Necklace:
                        return EquipmentPart.necklace;
                    case EquipmentSubType.Jade:
                        return EquipmentPart.jade;
                    case EquipmentSubType.Ring:
                        UserModel user = Singleton<UserModel>.Instance;
                        // A ring goes to ring2 only when ring1 is filled and ring2 is empty; in
                        // every other case, including both slots filled, it targets ring1.
                        if (user.GetUserEquipment(EquipmentPart.ring1) != null && user.GetUserEquipment(EquipmentPart.ring2) == null)
                        {
                            return EquipmentPart.ring2;
                        }
                        return EquipmentPart.ring1;
                    default:
                        return EquipmentPart.weapon;
                }
            }
        }

        /// <summary>
        /// 战斗力: 装备属性按强化等级每级加10%
        /// 战斗力 = 生命*0.3 + 魔法值 + 攻击*15 + 防御*15 + 命中 + 闪避*10 + 暴击*2 + 抗暴
        /// </summary>
        public int Power
        {
            get
            {
                EquipVO info = Singleton<StaticHttpData>.Instance.GetEquip(_info.itemId);
                if (info == null)
                {
                    // An item missing from the equip table scores 0 instead of failing.
                    return 0;
                }
                int level = _info.level;
                // Each stat gains 10% per level with the bonus truncated: hp 105 at level 3 gives
                // 105 + (int)31.5 = 136.
                int hp = info.hp + (int)(info.hp * level * 0.1);
                int mp = info.mp + (int)(info.mp * level * 0.1);
                int attack = info.attack + (int)(info.attack * level * 0.1);
                int armor = info.armor + (int)(info.armor * level * 0.1);
                int hit = info.hit + (int)(info.hit * level * 0.1);
                int dodge = info.dodge + (int)(info.dodge * level * 0.1);
                int crit = info.crit + (int)(info.crit * level * 0.1);
                int uncrit = info.uncrit + (int)(info.uncrit * level * 0.1);
                // Only the final sum is truncated: boosted hp 136 and attack 20 give 40.8 + 300 =
                // 340.8, which becomes 340.
                return (int)(hp * 0.3 + mp + attack * 15 + armor * 15 + hit + dodge * 10 + crit * 2 + uncrit);
            }
        }

        /// <summary>镶嵌宝石的战斗力之和</summary>
        public int gemPower
        {
            get
            {
                int power = 0;
                // A null gem array gives 0; entries of 0 are skipped without a lookup, as are ids
                // that are not in the gem table.
                if (_info.gem == null)
                {
                    return power;
                }
                foreach (int gemId in _info.gem)
                {
                    GemVO gem = gemId == 0 ? null : Singleton<StaticHttpData>.Instance.GetGemBySid(gemId);
                    if (gem != null)
                    {
                        power += gem.power;
                    }
                }
                return power;
            }
        }

        public int CompareTo(EquipmentVO other)
        {
            // Subtracting this item's Power from other's puts higher Power first: 500 against 300
            // gives -200, so the 500 item comes earlier. other must not be null.
            return other.Power - Power;
        }
    }
}

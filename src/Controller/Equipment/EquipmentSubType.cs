namespace Galletor.Hunter.Controller.Equipment
{
    /// <summary>
    /// 装备物品的 sub_type (物品 type 为 ItemType.Equipment)
    /// </summary>
    public enum EquipmentSubType
    {
        /// <summary>
        /// Values are explicit from 1, so reordering members doesn't change them.
        /// </summary>
        Knife = 1,
        Ring = 2,
        Necklace = 3,
        Helmet = 4,
        Clothe = 5,
        Shoe = 6,
        Pant = 7,
        Belt = 8,
        Jade = 9,
        Sword = 10
    }
}

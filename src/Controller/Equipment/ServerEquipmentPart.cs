namespace Galletor.Hunter.Controller.Equipment
{
    /// <summary>
    /// 神格装备位置, 与服务器的 sub_type 相同(1权杖 2戒指 3项链 4帽子 5衣服 6靴子)
    /// </summary>
    public enum ServerEquipmentPart
    {
        /// <summary>
        /// Numbers 1-6 match EquipmentSubType's first six, not EquipmentPart's order.
        /// </summary>
        weapon = 1,
        ring = 2,
        necklace = 3,
        helmet = 4,
        clothe = 5,
        shoe = 6
    }
}

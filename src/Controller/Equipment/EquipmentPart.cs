namespace Galletor.Hunter.Controller.Equipment
{
    /// <summary>
    /// 装备位置(0-9), 名字即服务器的部位名(Equip.fitup 的 type)
    /// </summary>
    public enum EquipmentPart
    {
        /// <summary>
        /// Order sets values 0-9, which callers cast back from ints.
        /// </summary>
        weapon,
        helmet,
        clothe,
        pant,
        shoe,
        belt,
        necklace,
        ring1,
        ring2,
        jade
    }
}

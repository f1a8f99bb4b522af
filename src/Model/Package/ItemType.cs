namespace Galletor.Hunter.Model.Package
{
    /// <summary>
    /// 物品表的 type: 1宝盒 2装备 3材料 4宝石 5神格 6阵容
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// Values mirror the item table type column, so they must not be renumbered.
        /// </summary>
        Equipment = 2,
        Gem = 4,
        GodHead = 5
    }
}

namespace Galletor.Hunter.View.Equipment
{
    /// <summary>
    /// 装备选择框的用途
    /// </summary>
    public enum EquipmentDialogType
    {
        /// <summary>
        /// This is the only value defined; a switch over this type sees only Equip.
        /// </summary>
        Equip
    }
}

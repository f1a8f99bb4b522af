namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// Each row pairs a chest type with one item string and its chance.
    /// </summary>
    public class DestinyChestVO
    {
        /// <summary>
        /// 宝箱ID
        /// </summary>
        public int sid;
        /// <summary>
        /// 宝箱ID
        /// </summary>
        public int type;
        /// <summary>
        /// 物品ID
        /// </summary>
        public string item;
        /// <summary>
        /// 几率
        /// </summary>
        public int chance;
    }
}

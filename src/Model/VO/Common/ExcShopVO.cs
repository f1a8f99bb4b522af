namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// One exchange-shop row. All fields are ints, including discount, whose scale comes from the
    /// config.
    /// </summary>
    public class ExcShopVO
    {
        /// <summary>
        /// 配置ID
        /// </summary>
        public int id;
        /// <summary>
        /// 分类
        /// </summary>
        public int type;
        /// <summary>
        /// 物品ID
        /// </summary>
        public int item_id;
        /// <summary>
        /// 兑换数量
        /// </summary>
        public int limit_num;
        /// <summary>
        /// 价格
        /// </summary>
        public int price;
        /// <summary>
        /// 兑换门槛
        /// </summary>
        public int gulid_lv;
        /// <summary>
        /// 折扣
        /// </summary>
        public int discount;
        /// <summary>
        /// 刷新项
        /// </summary>
        public int refresh;
    }
}

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// One advancement step. next_id holds the equipment id of the next tier, so steps link through
    /// equip_id and next_id.
    /// </summary>
    public class AdvanceVO
    {
        /// <summary>
        /// 当前装备ID
        /// </summary>
        public int equip_id;
        /// <summary>
        /// 下一品阶装备ID
        /// </summary>
        public int next_id;
        /// <summary>
        /// 消耗强化等级
        /// </summary>
        public int intensify_lv;
        /// <summary>
        /// 消耗虚灵ID
        /// </summary>
        public int item_id;
        /// <summary>
        /// 消耗虚灵数量
        /// </summary>
        public int item_num;
        /// <summary>
        /// 消耗铜币
        /// </summary>
        public int cop_num;
        /// <summary>
        /// 成功几率
        /// </summary>
        public int chance;
    }
}

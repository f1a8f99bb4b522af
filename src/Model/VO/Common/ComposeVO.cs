namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// Material and product ids are strings, while sid, type, chance and gold are ints.
    /// </summary>
    public class ComposeVO
    {
        /// <summary>
        /// 配置ID
        /// </summary>
        public int sid;
        /// <summary>
        /// 合成分类
        /// </summary>
        public int type;
        /// <summary>
        /// 消耗材料1
        /// </summary>
        public string item1_id;
        /// <summary>
        /// 消耗材料2
        /// </summary>
        public string item2_id;
        /// <summary>
        /// 消耗材料3
        /// </summary>
        public string item3_id;
        /// <summary>
        /// 消耗材料4
        /// </summary>
        public string item4_id;
        /// <summary>
        /// 消耗材料5
        /// </summary>
        public string item5_id;
        /// <summary>
        /// 合成成品ID
        /// </summary>
        public string com_item_id;
        /// <summary>
        /// 合成几率
        /// </summary>
        public int chance;
        /// <summary>
        /// 消耗金币
        /// </summary>
        public int gold;
    }
}

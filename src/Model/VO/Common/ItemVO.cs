namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 物品配置VO
    /// </summary>
    public class ItemVO
    {
        /// <summary>
        /// The raw id. itemId parses it on every access and throws if sid is null or not an
        /// integer.
        /// </summary>
        public string sid;

        /// <summary>
        /// 物品ID
        /// </summary>
        public int itemId
        {
            get
            {
                return int.Parse(this.sid);
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string name;

        /// <summary>
        /// 说明
        /// </summary>
        public string desc;

        /// <summary>
        /// 图标
        /// </summary>
        public string icon;

        /// <summary>
        /// 类型
        /// </summary>
        public int type;
        public int sub_type;

        /// <summary>
        /// 等级
        /// </summary>
        public int level;

        /// <summary>
        /// 品质
        /// </summary>
        public int quality;

        /// <summary>
        /// 购买价格
        /// </summary>
        public string buy_price;

        /// <summary>
        /// 出售价格
        /// </summary>
        public string sale_price;

        /// <summary>
        /// 规定职业
        /// </summary>
        public string career_type;

        public string need_broadcast;

        /// <summary>
        /// 掉落几率
        /// </summary>
        public string dorp;

        /// <summary>
        /// 包裹中存在的最大数量
        /// </summary>
        public string max_lapnum;

        /// <summary>
        /// 可使用的最大数量
        /// </summary>
        public string max_usenum;

        /// <summary>
        /// 触发参数
        /// </summary>
        public string trigger_id;

        /// <summary>
        /// 获得的经验值
        /// </summary>
        public string exp_num;

        /// <summary>
        /// 获得的金币
        /// </summary>
        public string glod_num;

        /// <summary>
        /// 技能参数
        /// </summary>
        public string skill_id;
        /// <summary>
        ///  万宝楼引路
        /// </summary>
        public string ob_road;
    }
}

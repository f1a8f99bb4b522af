namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// gold is a double, while the num_ counts are ints.
    /// </summary>
    public class GulidVO
    {

        /// <summary>
        /// 配置ID
        /// </summary>
        public int sid;
        /// <summary>
        /// 需求等级
        /// </summary>
        public int level;
        /// <summary>
        /// 升级奉献度
        /// </summary>
        public int contribution;
        /// <summary>
        /// 升级物品1
        /// </summary>
        public double gold;
        /// <summary>
        /// 升级消耗物品1数量
        /// </summary>
        public int num_39001;
        /// <summary>
        /// 升级物品2
        /// </summary>
        public int num_39002;
        /// <summary>
        /// 升级消耗物品2数量
        /// </summary>
        public int num_39003;
        /// <summary>
        /// 升级消耗物品3数量
        /// </summary>
        public int num_39004;

        /// <summary>
        /// 描述
        /// </summary>
        public string desc;

    }
}

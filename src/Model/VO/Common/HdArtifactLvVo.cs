namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 装备进阶
    /// </summary>
    public class HdArtifactLvVo
    {
        /// <summary>
        /// 装备类型
        /// </summary>
        public int type;
        /// <summary>
        /// 装备等级
        /// </summary>
        public int lv;
        /// <summary>
        /// 开始时间
        /// </summary>
        public string start_time;
        /// <summary>
        /// 结束时间
        /// </summary>
        public string end_time;

        /// <summary>
        /// 活动说明
        /// </summary>
        public string desc;
    }


}

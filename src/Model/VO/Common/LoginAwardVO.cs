namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 礼包配置数据
    /// </summary>
    public class LoginAwardVO
    {
        /// <summary>
        /// 配置ID
        /// </summary>
        public int sid;
        /// <summary>
        /// VIP类型
        /// </summary>
        public int type;
        /// <summary>
        /// 第几天
        /// </summary>
        public int date;
        /// <summary>
        /// 页签内容内容2
        /// </summary>
        public string item;
        /// <summary>
        /// 礼数1-2数量
        /// </summary>
        public int gold;
        /// <summary>
        /// 钻石
        /// </summary>
        public int diamond;
        /// <summary>
        /// 经验
        /// </summary>
        public int exp;
        /// <summary>
        /// 背景描述
        /// </summary>
        public string desc;
        /// <summary>
        /// 状态
        /// </summary>
        public int status;
    }
}

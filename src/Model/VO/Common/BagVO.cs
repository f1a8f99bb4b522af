namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 礼包配置数据
    /// </summary>
    public class BagVO
    {
        /// <summary>
        /// 道具ID
        /// </summary>
        public string id;

        /// <summary>
        /// 开启类型 Normal为普通礼包，需要额外开启道具开启。Target为定时礼包，达到某个且到时间后自动开启。
        /// </summary>
        public string opentype;

        /// <summary>
        /// 开箱费用
        /// </summary>
        public string diamond;

        /// <summary>
        /// 每日开启次数
        /// </summary>
        public string times;

        public int Id
        {
            // Parsed on every access. It throws if id is null or not an integer.
            get { return int.Parse(id); }
        }
    }
}

using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// ranking is a string, so callers parse it before comparing it with a numeric rank.
    /// </summary>
    public class PvpVo
    {
        /// <summary>
        /// 配置ID
        /// </summary>
        public int sid;
        /// <summary>
        /// 排名区间
        /// </summary>
        public string ranking;
        /// <summary>
        /// 声望
        /// </summary>
        public int prestige;
        /// <summary>
        /// 钻石
        /// </summary>
        public int diamonds;
        /// <summary>
        /// 金币
        /// </summary>
        public int gold;
    }
}

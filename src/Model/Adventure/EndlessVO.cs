/*
 * Server snapshot of Endless progress; Config looks up the static floor entry for currFloor.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// 无尽模式的进度(Endless.main)
    /// </summary>
    public class EndlessVO
    {
        /// <summary>当前层, 小于0表示已全部通关</summary>
        public int currFloor;
        /// <summary>今天剩余的免费重置次数(每天3次), 用完后重置要花钻石</summary>
        public int remainNum;
        /// <summary>重置需要的钻石</summary>
        public int resetDiamond;
        /// <summary>今天已用的扫荡次数</summary>
        public int userd_unlimited_quick_num;

        /// <summary>当前层的配置</summary>
        public EndlessConfig Config
        {
            // currFloor is passed unchanged, so a negative all-cleared value also goes to
            // GetEndless; EndlessModel.CurConfig handles that case separately.
            get { return Singleton<StaticHttpData>.Instance.GetEndless(currFloor); }
        }
    }
}

/*
 * Lists one dungeon entry: its sid and today's challenge count. Config looks up the dungeon's
 * static data on each access.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure.SenceCopy
{
    /// <summary>
    /// 副本列表的一项: 副本ID和今天已挑战的次数
    /// </summary>
    public class SenceCopyItemVO
    {
        public int sid;
        /// <summary>今天已挑战的次数</summary>
        public int num;

        public SenceCopyConfig Config
        {
            get { return Singleton<StaticHttpData>.Instance.GetSenceCopy(sid); }
        }
    }
}

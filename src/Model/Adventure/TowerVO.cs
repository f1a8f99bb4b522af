/*
 * One tower floor returned by the server, with its damage ranking; TowerConfig looks up the static
 * config on every access instead of storing it.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// 试炼塔的一层(Tower.main): 层号和该层的伤害排行
    /// </summary>
    public class TowerVO
    {
        public int towerId;
        /// <summary>该层伤害排行</summary>
        public TowerRankVO[] list;

        /// <summary>该层的配置</summary>
        public TowerConfig TowerConfig
        {
            get { return Singleton<StaticHttpData>.Instance.GetTower(towerId); }
        }
    }
}

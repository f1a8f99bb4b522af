using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;


namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 生死楼数据配置
    /// </summary>
    public class EndlessConfig
    {
        /// <summary>
        /// 层数
        /// </summary>
        public int id;
        /// <summary>
        /// 怪物ID
        /// </summary>
        public int npc_id;
        /// <summary>
        /// 怪物等级
        /// </summary>
        public int level;
        /// <summary>
        /// 掉落物品
        /// </summary>
        public int item;
        /// <summary>
        /// 掉落金币
        /// </summary>
        public int gold;
        /// <summary>
        /// 掉落钻石
        /// </summary>
        public int diamond;
        /// <summary>
        /// 经验
        /// </summary>
        public int exp;
        /// <summary>
        /// 推荐战力
        /// </summary>
        public int power;

        /// <summary>
        /// 怪物信息
        /// </summary>
        public NpcVO NpcVO
        {
            get
            {
                // Not cached, so each access calls GetNpc with the current npc_id.
                return Singleton<Util.StaticHttpData>.Instance.GetNpc(npc_id);
            }
        }

    }
}

/*
 * Carries the world-boss response for the current player: their own damage, rank and inspire
 * state, a ranking list and the live boss. Ids are resolved to static config through
 * StaticHttpData on each read. CurBossEndTime turns the boss's configured end time into a
 * timestamp for today's date.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure
{
    public class WorldBossVO
    {
        /// <summary>
        /// 只限玩家自己
        /// </summary>
        public int damage;
        /// <summary>
        /// 排名
        /// </summary>
        public int rank;
        /// <summary>
        /// 已鼓舞次数
        /// </summary>
        public int inspire_succ_count;
        /// <summary>
        /// 1:看视频，2:消耗元宝
        /// </summary>
        public int inspire_type;
        /// <summary>
        /// 消耗元宝鼓舞需要的元宝数
        /// </summary>
        public int inspire_coin;
        /// <summary>
        /// 伤害
        /// </summary>
        public RankListItem[] list;

        /// <summary>
        /// The live boss; IsKilled reads its hp and CurBossEndTime reads its config.
        /// </summary>
        public WorldBossVOVO worldBoss;
        /// <summary>
        /// 下次挑战
        /// </summary>
        public int nextBossId;

        public string Inspire
        {
            // Each inspire shows as ten percent, e.g. 3 inspires gives "30%".
            get { return inspire_succ_count * 10 + "%"; }
        }

        public VO.Common.WorldBossVO NextBoss
        {
            get
            {
                // Looked up again on every read, so nothing is cached.
                return StaticHttpData.Instance.GetWorldBoss(nextBossId);
            }
        }
        /// <summary>
        /// Zero means not computed yet. The cache lives per instance, and the model replaces the
        /// instance on each main or inspire response.
        /// </summary>
        private int _curBossEndTime = 0;
        public int CurBossEndTime
        {
            get
            {
                if (_curBossEndTime == 0)
                {
                    // Joins today's local date with the configured end time, e.g. 22:00:00 gives
                    // today at 22:00. The cached value keeps the date of the first read even if it
                    // is read again after midnight.
                    string curen = System.DateTime.Now.ToString("yyyy-MM-dd ") + worldBoss.WorldBoss.end_time;
                    System.DateTime curet = System.DateTime.Parse(curen);
                    _curBossEndTime = TimeUtil.DateTimeToTimestamp(curet);
                }
                return _curBossEndTime;
            }
        }
    }

    /// <summary>
    /// 排名列表项
    /// </summary>
    public class RankListItem
    {
        public int rank;
        public int damage;
        public string name;
    }


    public class WorldBossVOVO
    {
        public int bossId;
        public int hp;
        public int npc_id;

        public VO.Common.WorldBossVO WorldBoss
        {
            // Resolved from config on every access.
            get { return StaticHttpData.Instance.GetWorldBoss(bossId); }
        }

        public NpcVO Npc
        {
            get
            {
                return StaticHttpData.Instance.GetNpc(npc_id);
            }
        }
    }
}

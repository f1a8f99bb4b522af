/*
 * Holds the player's arena state and the opponents that can be challenged, parsed from the
 * Arena.main reply. LeaderboardModel stores it and compares CdEndTime with server time to tell
 * whether a cooldown is active.
 */
namespace Galletor.Hunter.Model.Leaderboard
{
    /// <summary>
    /// 我的竞技场信息和可挑战的对手(Arena.main)
    /// </summary>
    public class LeaderChallengeVO
    {
        public long totalForce;
        public int rank;
        public int score;
        public int remainBattleTimes;
        public int maxBattleTimes;
        /// <summary>爆发次数, 每次攻击+10%</summary>
        public int outBreak;
        /// <summary>爆发的基础价格(钻石), 每爆发一次再加20</summary>
        public int outBreakCash;
        /// <summary>清除挑战冷却需要的钻石</summary>
        public int clearCdCash;
        /// <summary>挑战冷却结束的服务器时间(秒), 0为没有冷却</summary>
        public int CdEndTime;
        /// <summary>可挑战的对手</summary>
        public LeaderChallengeEnemyVO[] list;
    }
}

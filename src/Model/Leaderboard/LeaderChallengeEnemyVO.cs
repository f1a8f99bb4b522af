/*
 * Holds one arena opponent's data, parsed from a challenge-list or ranking entry; it carries no
 * behavior.
 */
namespace Galletor.Hunter.Model.Leaderboard
{
    /// <summary>
    /// 竞技场的一名对手(挑战列表、总榜的一项)
    /// </summary>
    public class LeaderChallengeEnemyVO
    {
        public string uid;
        public string name;
        public int level;
        /// <summary>1男 2女 3男剑</summary>
        public int sex;
        public int viplv;
        public int rank;
        public long totalForce;
        public int outbreak;
    }
}

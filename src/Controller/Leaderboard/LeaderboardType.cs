/*
 * Tab indexes of the leaderboard page, numbered 0 to 3 in order.
 */
namespace Galletor.Hunter.Controller.Leaderboard
{
    /// <summary>
    /// 排行榜的分页(即页签序号)
    /// </summary>
    public enum LeaderboardType
    {
        Challenge,
        TotalList,
        Exchage,
        Reward
    }
}

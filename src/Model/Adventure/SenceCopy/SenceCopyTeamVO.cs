/*
 * Holds the fields shown for one joinable team in a team list, including whether joining needs a
 * password; it has no behavior.
 */
namespace Galletor.Hunter.Model.Adventure.SenceCopy
{
    /// <summary>
    /// 可加入的一支队伍(副本和斗兽场的队伍列表)
    /// </summary>
    public class SenceCopyTeamVO
    {
        public long teamId;
        public string leaderName;
        public int leaderlv;
        public long fightVal;
        public int memberNum;
        /// <summary>加入需要密码</summary>
        public bool isLock;
    }
}

namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// 斗兽场中我的队伍: 队长和队员(最多3人)
    /// </summary>
    public class AbattoirVO
    {
        /// <summary>队长 uid</summary>
        public long teamLeader;
        /// <summary>
        /// Team members; AbattoirModel.GetLeaderId reads teamLeader, not this list.
        /// </summary>
        public AbattoirMemberVO[] memberList;
    }
}

/*
 * Data record for one Abattoir player, filled from server JSON such as the userInfo entry that
 * AbattoirModel reads.
 */
namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// 斗兽场的一名玩家(自己的信息、队员、排行的一项)
    /// </summary>
    public class AbattoirMemberVO
    {
        public long uid;
        public string name;
        public int lv;
        public int viplv;
        public long fightVal;
        /// <summary>积分</summary>
        public int score;
        /// <summary>排名</summary>
        public int rank;
    }
}

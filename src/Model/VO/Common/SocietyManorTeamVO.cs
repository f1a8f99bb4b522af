using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 帮派家园队伍列表
    /// </summary>
    public class SocietyManorTeamVO
    {
        public long teamId;//队伍id
        public int sid;//副本id
        public int sociatyId;//帮派id
        public int fightVal;//队伍战斗力总和
        public long teamLeader;//队长uid
        public string leaderName;//队长姓名
        /// <summary>
        /// members holds uids as int while teamLeader holds one as long, so widen before comparing
        /// them.
        /// </summary>
        public int[] members;//成员uid列表
        public int haspasswd;//是否加密 0：不加密 1：加密
        public int office;//帮派等级
        public int leaderlv;//队长等级
        public int score;//功勋
        public int rank;//名次
        /// <summary>
        /// Filled independently of members. Nothing here keeps the two arrays the same length or
        /// order.
        /// </summary>
        public ManorMemberVO[] memberList;//队伍所有成员的具体信息列表
        public SocietyManorTeamVO() { }

        /// <summary>
        /// Looked up on every read and never cached. For example, office 2 reads the key "Lv2" from
        /// the "SocietyMember" group.
        /// </summary>
        public string officeString
        {
            get 
            {
                return Singleton<LanguageSystem>.Instance.getText("SocietyMember", string.Format("Lv{0}", office));
            }
        }
    }
}

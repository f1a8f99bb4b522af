namespace Galletor.Hunter.Model.Adventure.SenceCopy
{
    /// <summary>
    /// 场景副本(SenceCopy.main): 未进队伍时 sid 为0并给出副本列表, 在队伍中时给出所在副本和队员
    /// </summary>
    public class SenceCopyVO
    {
        /// <summary>所在队伍的副本ID, 0为不在队伍中</summary>
        public int sid;
        /// <summary>副本列表</summary>
        public SenceCopyItemVO[] list;
        /// <summary>队员</summary>
        public SenceMemberVO[] memberList;
        /// <summary>横扫需要的钻石</summary>
        public int mopupDiamond;
    }
}

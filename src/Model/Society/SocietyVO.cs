namespace Galletor.Hunter.Model.Society
{
    /// <summary>
    /// 帮会信息(Sociaty.getSociaty 的 sociatyInfo, 帮会列表的一项)
    /// </summary>
    public class SocietyVO
    {
        public long sociatyId;
        public string name;
        public int level;
        /// <summary>公告</summary>
        public string notice;
        public int memberNum;
        /// <summary>总战斗力</summary>
        public long fightVal;
        /// <summary>加入是否需要申请: 1需要 0不需要</summary>
        public int needApply;
        /// <summary>自己是否已申请: 1已申请</summary>
        public int isApply;
        /// <summary>会长 uid</summary>
        public long leader;
        /// <summary>副会长 uid</summary>
        public long vice_leader;
        /// <summary>长老 uid</summary>
        public long[] deacon;
        /// <summary>精英 uid</summary>
        public long[] elite;
        /// <summary>帮会贡献</summary>
        public int contribution;
        /// <summary>帮会资金</summary>
        public int contribution_gold;
        /// <summary>帮会拥有的四种符石数量</summary>
        public int num_39001;
        public int num_39002;
        public int num_39003;
        public int num_39004;
    }
}

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 点金配置(goldpointing 表): 第 id 次点金的花费和所得
    /// </summary>
    public class GoldPointingVO
    {
        /// <summary>第几次点金</summary>
        public int id;
        /// <summary>需要的钻石, 0为免费</summary>
        public int need;
        /// <summary>获得的金币</summary>
        public int gold;
    }
}

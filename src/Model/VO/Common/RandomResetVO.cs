namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 随机传送
    /// </summary>
    public class RandomResetVO
    {
		/// <summary>
		/// One reset-cost row keyed by quality and level.
		/// </summary>
		public int sid; 	//配置ID
		public int quality; 	//重置品质
		public int level; 	//等级区间
		public int item_id; 	//需求物品
		public int item_num; 	//重置物品消耗数量
		public int gold; 	//重置金币消耗
    }
}

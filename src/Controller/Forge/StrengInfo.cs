namespace Galletor.Hunter.Controller.Forge
{
    /// <summary>
    /// 装备强化信息（Equip.levelUpInfo 的返回）
    /// </summary>
    public class StrengInfo
    {
        //当前强化等级
        public int nLevel;
        //消耗的强化石
        public int nCostItemId;
        public int nCostItemNum;
        //成功率
        public int nRate;
        //强化前后的战力
        public int nPower;
        /// <summary>
        /// nPower is the power before this level-up and nNewPower the power after it; nCostItemNum
        /// is how many of nCostItemId are consumed.
        /// </summary>
        public int nNewPower;
        //消耗金币
        public int nCostMoney;
    }
}

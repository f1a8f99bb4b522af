namespace Galletor.Hunter.Util
{
    /// <summary>
    /// 与服务器约定的枚举值
    /// </summary>
    public class ValueofEnum
    {
        /// <summary>
        /// 商城类型（Mall.doGetMall / Mall.doRefresh 的 type）
        /// </summary>
        public enum MallType
        {
            NormallMall = 1, //普通商城
        }

        /// <summary>
        /// 充值类型（与充值表的 type 一致）
        /// </summary>
        public enum RechargeType
        {
            /// <summary>
            /// These numbers are exchanged with the server, so keep them as they are. Value 1 has
            /// no member here.
            /// </summary>
            KAXYK = 0,  //小月卡
            KAZZYK = 2, //至尊月卡
            CZJJ = 3,   //成长基金
        }

        /// <summary>
        /// 月卡奖励状态（0 未购买，1 可领取）
        /// </summary>
        public enum MonthCard
        {
            /// <summary>
            /// Only state 2 is named. States 0 and 1 from the summary have no member.
            /// </summary>
            YLQ = 2, //已领取
        }
    }
}

/*
 * Recharge activity row with a type, a diamond amount, an item string, receive and item limits,
 * and a cycle value.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 充值活动
    /// </summary>
    public class RechargeActivityVO
    {
        public int sid;
        public int type;
        public int diamond_misc;
        public string item;
        public int receive_num;
        public int limit_item;
        public int cycle;
    }
}

/*
 * Holds a shop's usage limits and cooldown values, with mallInfo kept as raw JsonData.
 */
using LitJson;

namespace Galletor.Hunter.Model.VO.Common
{
    public class ShopVo
    {
        public int limitTimes;
        public int usedTimes;
        public int cdTime;
        public int cd;
        public JsonData mallInfo;
        public ShopVo()
        { 
        
        }
    }
}

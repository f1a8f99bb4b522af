/*
 * Plain data record for a discount offer, with price, per-player and server-wide limits, and
 * start, end and buy times kept as strings.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class DiscountsVO
    {
        public int id;
        public int type;
        public string name;
        public string name_pic;
        public string icon;
        public int price;
        public string item_num;
        public int personal_limit;
        public int service_limit;
        public string start_time;
        public string end_time;
        public string buy_time;
    }
}

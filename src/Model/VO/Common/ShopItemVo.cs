/*
 * Holds one shop slot: item id and count, price and discount, bought count, chance, refresh and
 * level.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class ShopItemVo
    {
        public int id;
        public int item_id;
        public int type;
        public int count;
        public int price;
        public int discount;
        public int bought;
        public int chance;
        public int refresh;
        public int level;
        public ShopItemVo(){ }
    }
}

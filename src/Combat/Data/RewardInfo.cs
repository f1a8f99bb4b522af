/*
 * Reward payload of a combat log: exp, gold, smelting and item entries with item id, level, count
 * and user item id.
 */
namespace Galletor.Hunter.Combat.Data
{
    public class RewardInfo
    {
        public int exp;
        public int gold;
        public int smelting;
        public RewardItemInfo[] items;
    }

    public class RewardItemInfo
    {
        public int itemId;
        public int level;
        public int num;
        public int userItemId;
    }
}

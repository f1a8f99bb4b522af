/*
 * Item ids the code uses directly, kept as int constants so they can appear in switch cases and
 * comparisons.
 */
namespace Galletor.Hunter.Config
{
    /// <summary>
    /// 程序里直接用到的物品 id
    /// </summary>
    public static class ItemIdEnum
    {
        /// <summary>大喇叭</summary>
        public const int BigHorn = 20001;
        /// <summary>强化石</summary>
        public const int StrengGem = 30001;
        /// <summary>献祭材料</summary>
        public const int SacrificeItem = 30010;
        /// <summary>神格升级道具</summary>
        public const int GodHeadLvUP = 30011;
        /// <summary>命运宝箱的钥匙</summary>
        public const int DestinyChest = 30012;
        /// <summary>首充礼包</summary>
        public const int FirstPackage = 40000;
        /// <summary>帮会升级用的四种符石(帮会信息的 num_39001..num_39004)</summary>
        public const int SocietyToken1 = 39001;
        /// <summary>
        /// These three continue the run 39002, 39003 and 39004 after SocietyToken1.
        /// </summary>
        public const int SocietyToken2 = 39002;
        public const int SocietyToken3 = 39003;
        public const int SocietyToken4 = 39004;
    }
}

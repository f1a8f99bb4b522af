namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// item_id is a string while monster_id is an int.
    /// </summary>
    public class GuildBossVO
    {
        /// <summary>
        /// 发布Boss状态
        /// </summary>
        public int sid;
        /// <summary>
        /// 需求公会等级
        /// </summary>
        public int guild_lv;
        /// <summary>
        /// 怪物ID
        /// </summary>
        public int monster_id;
        /// <summary>
        /// 战胜成功返回的金币
        /// </summary>
        public int gold;
        /// <summary>
        /// 战胜成功返回的经验
        /// </summary>
        public int exp;
        /// <summary>
        /// 战胜成功返回的物品
        /// </summary>
        public string item_id;
    }
}

namespace Galletor.Hunter.Config
{
    /// <summary>
    /// 功能模块, 值为解锁表(unlock)的 id.
    /// 升级提示按 id 飞向按钮: 0武学 1背包 2/6/10属性 12排行榜, 其余主页
    /// </summary>
    public enum ModuleEnum
    {
        Meridian = 0,
        Streng = 1,
        Mount = 2,
        WorldBoss = 3,
        Tower = 4,
        Endless = 5,
        Likewise = 6,
        Faction = 7,
        SenceCopy = 8,
        Questions = 9,
        Understand = 10,
        Abattoir = 11,
        Leaderboard = 12,
        GodSacrifice = 13,
        Totem = 14,
        Mosaic = 15,
        Reforge = 16,
        VIPSence = 17
    }
}

namespace Galletor.Hunter.Config
{
    /// <summary>
    /// 游戏服务器的接口, 接在 Config.HTTPROOT 后面
    /// </summary>
    public static class UrlConfig
    {
        /// <summary>背包内容</summary>
        public const string PACKAGE_GET = "?act=Bag.main";
        /// <summary>开启背包格子</summary>
        public const string PACKAGE_EXPAND = "?act=Bag.expand";
        /// <summary>出售物品</summary>
        public const string PACKAGE_SELLITEM = "?act=Bag.sellItem";
        /// <summary>玩家信息(装备、神器、神格)</summary>
        public const string SHOW_USER_INFO = "?act=User.showUserInfo";
        /// <summary>进入游戏时的各项数据</summary>
        public const string USER_INITGAME = "?act=User.initGame";
    }
}

namespace Galletor.Hunter.Framework.Config
{
    /// <summary>
    /// 当前使用的服务器地址: 初值来自设置文件(UpgradeConfig), 登录时改为所选服务器的地址
    /// </summary>
    public class Config
    {
        /// <summary>游戏服务器根地址, 请求为 HTTPROOT + "?act=Module.method"</summary>
        public static string HTTPROOT = UpgradeConfig.HttpRoot;
        public static string CHATHOST = UpgradeConfig.ChatHost;
        public static int CHATPORT = UpgradeConfig.ChatPort;
        /// <summary>资源下载根地址</summary>
        public static string CDNROOT;
        /// <summary>活动资源根地址</summary>
        public static string ACTIVEROOT;
    }
}

namespace Galletor.Hunter.Model.Application
{
    /// <summary>
    /// 游戏服务器应答的 status(0成功 1一般错误), 以下各值由 FilterController 交给对应的 IStatusHandler
    /// </summary>
    public enum StatusCode
    {
        /// <summary>同一账号在别处登录</summary>
        SameIdLogin = 2,
        /// <summary>服务器维护中</summary>
        ServerIsUnderMaintenance = 3
    }
}

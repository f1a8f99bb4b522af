// Stand-in for the allSdk platform SDK (allSdk.IPlatform): one platform's parameters, handed to AllSdkPlatform.
namespace allSdk
{
    public interface IPlatform
    {
        PlatformNameEnum PlatformName { get; }

        // 登录成功时 SDK 发给游戏的消息 (JSON, 字段按平台而定)
        string LoginMessage(string userId, string token);

        // 最近一次 setPayParameter 给出的订单号与商品
        string PayOrderId { get; }
        string PayProductId { get; }
        object[] PayParameters { get; }
    }
}

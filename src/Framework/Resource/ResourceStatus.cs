/*
 * Three small enums for resource updating. Each numbers its members from 0 in order, so Unchecked,
 * ALL and ONLINE are also the types' default values.
 */
namespace Galletor.Hunter.Framework.Resource
{
    /// <summary>
    /// 资源（包）的更新状态
    /// </summary>
    public enum ResourceStatus
    {
        Unchecked,
        Updating,
        UpToDate,
        Failed
    }

    /// <summary>
    /// 清理缓存的范围：全部、活动资源包、大图（卡牌立绘）
    /// </summary>
    public enum ResourceCacheType
    {
        ALL,
        Active_AssetBundle,
        ScreenCard
    }

    /// <summary>
    /// 资源更新方式：在线检查更新，或离线只用包内资源
    /// </summary>
    public enum UpdateMode
    {
        ONLINE,
        OFFLINE
    }
}

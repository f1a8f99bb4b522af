namespace Galletor.Hunter.Framework.Net
{
    /// <summary>
    /// 请求过滤器：发送前按 Priority 从小到大调用 Filter，可以包装请求的回调
    /// </summary>
    public interface IRequestFilter
    {
        int Priority { get; }

        void Filter(RequestContext context);
    }
}

/*
 * Wraps the request passed to each request filter, letting it reach and change that request.
 */
namespace Galletor.Hunter.Framework.Net
{
    /// <summary>
    /// 交给请求过滤器的上下文
    /// </summary>
    public class RequestContext
    {
        public RequestContext(HttpRequest request)
        {
            this.Request = request;
        }

        public HttpRequest Request { get; private set; }
    }
}

using Galletor.Hunter.Model.Application;

namespace Galletor.Hunter.Controller.Application.StatusHandlers
{
    /// <summary>
    /// 处理服务器返回的某个状态码（FilterController 按 Code 注册）
    /// </summary>
    public interface IStatusHandler
    {
        /// <summary>
        /// Registration key; each handler answers only the code it reports here.
        /// </summary>
        StatusCode Code { get; }

        /// <summary>
        /// Takes no arguments, so the handler reads any state it needs itself.
        /// </summary>
        void Handle();
    }
}

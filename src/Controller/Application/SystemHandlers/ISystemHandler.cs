using LitJson;

namespace Galletor.Hunter.Controller.Application.SystemHandlers
{
    /// <summary>
    /// 处理服务器返回中 system 节点下的某个键（FilterController 按 Key 注册）
    /// </summary>
    public interface ISystemHandler
    {
        string Key { get; }

        void Handle(JsonData data);
    }
}

using Galletor.Hunter.Framework;

namespace Galletor.Hunter.Controller
{
    /// <summary>
    /// 不进场景层的界面控制器（如转圈等待），界面由子类在 CreateView 中创建
    /// </summary>
    public class ControllerBase<T> : MonoViewController<T>
        where T : MonoView
    {
    }
}

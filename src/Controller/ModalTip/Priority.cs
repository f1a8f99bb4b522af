namespace Galletor.Hunter.Controller.ModalTip
{
    /// <summary>
    /// 模态提示的优先级: 值大的排在前面, 可按优先级屏蔽
    /// </summary>
    public enum Priority
    {
    }
}

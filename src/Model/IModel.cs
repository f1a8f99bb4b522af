namespace Galletor.Hunter.Model
{
    /// <summary>
    /// 数据模型标记接口：保存服务器返回的某一模块数据
    /// </summary>
    public interface IModel
    {
    }
}

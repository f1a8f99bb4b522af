namespace Galletor.Hunter.Framework.GameTime
{
    /// <summary>
    /// 每帧被 TimeManager 调用（RegisterTick 之后）
    /// </summary>
    public interface ITick
    {
        void Tick(float deltatime);
    }
}

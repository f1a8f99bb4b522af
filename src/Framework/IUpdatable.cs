namespace Galletor.Hunter.Framework
{
    /// <summary>
    /// 每帧被调用一次（M6Main.RegisterUpdatable 之后）
    /// </summary>
    public interface IUpdatable
    {
        /// <summary>
        /// Runs every frame, so its cost adds up across every registered object.
        /// </summary>
        void Update();
    }
}

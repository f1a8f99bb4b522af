namespace Galletor.Hunter.Platform.VO
{
    /// <summary>
    /// 防沉迷状态
    /// </summary>
    public enum AntiAddictionMode
    {
        ADULT
    }
}

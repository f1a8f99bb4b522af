namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// 输入弹窗（DialogSystem.ShowInputDialog）按内容的长度限制
    /// </summary>
    public static class inputType
    {
        /// <summary>队伍密码：4 位</summary>
        public const int password = 4;
    }
}

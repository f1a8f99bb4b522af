namespace T2PChat.Data
{
    /// <summary>
    /// 聊天错误码（ChatErrorResponse 中一个字节）
    /// </summary>
    public enum ChatErrorCode : byte
    {
        /// <summary>
        /// 同一账号在别处登录
        /// </summary>
        LoginDuplicated = 1,
        /// <summary>
        /// 私聊对象不在线
        /// </summary>
        UserOffline = 2
    }
}

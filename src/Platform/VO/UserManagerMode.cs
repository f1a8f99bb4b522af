namespace Galletor.Hunter.Platform.VO
{
    /// <summary>
    /// 账号管理方式: 平台用户中心, 或游戏自己的修改密码
    /// </summary>
    public enum UserManagerMode
    {
        RemendPassword,
        UserCenter
    }
}

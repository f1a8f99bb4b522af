/*
 * Names the game states reported to the platform, from init and login through play, level-up and
 * pause to logout.
 */
namespace Galletor.Hunter.Platform.VO
{
    /// <summary>
    /// 通知平台的游戏状态
    /// </summary>
    public enum GameStatusMode
    {
        InitSuccess,
        LoginSuccess,
        CreateRoleSuccess,
        NormalPlay,
        UserLevelUp,
        ShowOtherUser,
        ApplicationPause,
        LogOutSuccess
    }
}

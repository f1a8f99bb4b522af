// Stand-in for the allSdk platform SDK (allSdk.AndroidMiYu): the MiYu platform: keeps the parameters and the
// role reports (create role, enter game, level up) the game sends.
namespace allSdk
{
    public class AndroidMiYu : AndroidPlatform
    {
        public AndroidMiYu()
            : base(PlatformNameEnum.PlatformName_MIYU, "userid=id", "sessionid=token")
        {
        }

        public void setInitParameter(string appId, string appKey)
        {
            SetParameters("init", appId, appKey);
        }

        public void setPayParameter(string orderId, int amount, string productId, string productName, string productDesc,
            string coinName, string vipLevel, int roleLevel, string partyName, string roleId, string roleName,
            string serverId, string serverName, string extra, string balance, string gameName)
        {
            SetPay(orderId, productId, orderId, amount, productId, productName, productDesc, coinName, vipLevel, roleLevel,
                partyName, roleId, roleName, serverId, serverName, extra, balance, gameName);
        }

        public void CreateRole(string serverId, string serverName, string roleId, string roleName, string roleLevel,
            string partyName, string gameName, string sex, string vipLevel, string balance, string extra,
            long roleCreateTime, long roleLevelTime)
        {
            SetParameters("createRole", serverId, serverName, roleId, roleName, roleLevel, partyName, gameName, sex,
                vipLevel, balance, extra, roleCreateTime, roleLevelTime);
        }

        public void EnterGame(string serverId, string serverName, string roleId, string roleName, string roleLevel,
            string partyName, string gameName, string sex, string vipLevel, string balance, string extra,
            long roleCreateTime, long roleLevelTime)
        {
            SetParameters("enterGame", serverId, serverName, roleId, roleName, roleLevel, partyName, gameName, sex,
                vipLevel, balance, extra, roleCreateTime, roleLevelTime);
        }

        public void LevelUP(string serverId, string serverName, string roleId, string roleName, string roleLevel,
            string partyName, string gameName, string sex, string vipLevel, string balance, string extra,
            long roleCreateTime, long roleLevelTime)
        {
            SetParameters("levelUp", serverId, serverName, roleId, roleName, roleLevel, partyName, gameName, sex,
                vipLevel, balance, extra, roleCreateTime, roleLevelTime);
        }

        public void QuitGame()
        {
            SetParameters("quitGame");
        }
    }
}

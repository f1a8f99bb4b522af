/*
 * Wires the game's platform interface to an Android SDK wrapper that receives role events as well
 * as login and recharge calls. LoginSuccess keeps the SDK's JSON message and returns its userid.
 * LoginPlat later copies userid and sessionid from that JSON into the server login form.
 * GetRechargeVO builds a long payment call from the server order and from the current player and
 * server models. SetGameStatus turns role creation and login success into CreateRole and EnterGame
 * reports, and QuiteAction asks the SDK to quit.
 */
using UnityEngine;
using System.Collections.Generic;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Platform.Branch;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Model.User;
using allSdk;
/// <summary>
/// Miyu平台 
/// </summary>

namespace Galletor.Hunter.Platform.Branch
{
    public class Plat_ANDROID_MIYU : IMpassport
    {
        /// <summary>
        /// Maps SDK JSON keys to form field names, plus the raw "message". It is null until
        /// LoginSuccess runs.
        /// </summary>
        private Dictionary<string, string> loginDict;
        private AndroidMiYu plat = new AndroidMiYu();

        public PlatFormMode PlatFormID { get { return PlatFormMode.ANDROID_MIYU; } }
        public PlatformNameEnum PlatFormName { get { return PlatformNameEnum.PlatformName_MIYU; } }

        public UserManagerMode UserManageStatus { get { return UserManagerMode.UserCenter; } }

        public IPlatform GetInitSDKVO()
        {
            plat.setInitParameter("YOUR_MIYU_APP_ID", "YOUR_MIYU_APP_KEY");
            return plat;
        }

        public IPlatform GetLoginVO()
        {
            return plat;
        }

        public string LoginSuccess(string message)
        {
            loginDict = new Dictionary<string, string>();
            // Here each JSON key and its form field name are the same.
            loginDict.Add("userid", "userid");
            loginDict.Add("sessionid", "sessionid");
            loginDict.Add("message", message);

            LitJson.JsonData strUser;
            strUser = LitJson.JsonParse.decode(loginDict["message"]);
            // The userid, not a user name, is returned as the display value.
            return strUser["userid"].GetType<string>();
        }

        public void LoginPlat(WWWForm form)
        {
            MLogger.LogWarning("Plat_ANDROID_MIYU ok");
            MLogger.LogWarning("Plat_ANDROID_MIYU, message received");
            LitJson.JsonData jd = LitJson.JsonParse.decode(loginDict["message"]);
            foreach (var key in loginDict.Keys)
            {
                if (!key.Equals("message"))
                {
                    // Adds two fields, userid and sessionid, in dictionary order.
                    form.AddField(loginDict[key], jd[key].GetType<string>());
                }
            }
        }

        public void PayPlat(WWWForm form, Model.VO.Common.RechargeVO goods) { }

        public IPlatform GetUserCenterVO()
        {
            return plat;
        }

        public IPlatform GetLogoutVO()
        {
            return plat;
        }

        //是否需要从游戏服务器下发一个订单ID
        public bool needGetServerOrder
        {
            get { return true; }
        }
        //使用苹果充值相关逻辑
        public bool UseMuhePP
        {
            get { return false; }
        }
        //获取P币波币订单的Http路径
        public string getOrderPath
        {
            get { return null; }
        }

        public IPlatform GetRechargeVO(Model.VO.Common.RechargeVO goods, LitJson.JsonData orderData = null)
        {
            MLogger.LogWarning("Plat_ANDROID_MIYU, GetRechargeVO");
            // orderData must be non-null and must contain orderId.
            string order = orderData["orderId"].GetType<string>();
			
			// The amount is rmb times 100, so 6 gives 600. Then come the goods id, the product
			// name twice and a fixed currency label. Player data follows: VIP level, level,
			// SocietyName, uid, name, then server id and name. Extra is
			// "server,uid,order,goodsId,game", for example "3,1001,A12,5,name". Last come the
			// diamond balance and the game name.
			plat.setPayParameter(order, goods.rmb * 100, goods.id.ToString(), goods.product_name, goods.product_name, "元宝",
			                     UserModel.Instance.Viplv.ToString(),
			                    UserModel.Instance.Level,
			                    UserModel.Instance.SocietyName, UserModel.Instance.Uid, UserModel.Instance.UserName,
			                    LoginModel.Instance.CurrentServer.serverId.ToString(), LoginModel.Instance.CurrentServer.serverName,
			                    Model.Login.LoginModel.Instance.CurrentServer.serverId + "," + UserModel.Instance.Uid + "," + order + "," + goods.id + "," + UpgradeConfig.GameName,
			                    UserModel.Instance.Diamond.ToString(), UpgradeConfig.GameName);
            return plat;
        }
        public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null)
        {
			// Logs every status at error level before branching.
			Debug.LogError("SetGameStatus gameStatus=" + gameStatus.ToString());
			// The checks are separate ifs, but a status can only equal one of them.
			if(gameStatus == GameStatusMode.CreateRoleSuccess){
				CreateRole();
			}
			if(gameStatus == GameStatusMode.LoginSuccess){
				EnterGame();
			}
			// The UserLevelUp branch has no body.
			if(gameStatus == GameStatusMode.UserLevelUp){
			}
        }
        //处理充值项列表
        public string GetPayListPath
        {
            get { return string.Empty; }
        }
        public bool useDefaultQuit
        {
            // False, and QuiteAction below asks the SDK to quit.
            get { return false; }
        }
        public void QuiteAction()
        {
            Debug.Log("QuiteAction");
            QuitGame();
        }
        public void HomeInputAction()
        {

        }
        public void freeCashAction()
        {
        }

        public bool ViewFreeCash
        {
            get { return false; }
        }

        public void CheckWallow()
        {
        }

        public void ShowWallowAuthentication()
        {
        }
        
        /// <summary>
        /// Sends a role snapshot to the SDK. It holds server id and name, uid, name, level,
        /// SocietyName, a fixed game title, sex, VIP level, diamonds and an empty value. The
        /// current server time, cast to long, fills both timestamps.
        /// </summary>
        public void CreateRole()
        {
            plat.CreateRole(Model.Login.LoginModel.Instance.CurrentServer.serverId.ToString(), Model.Login.LoginModel.Instance.CurrentServer.serverName,
                Model.User.UserModel.Instance.Uid, Model.User.UserModel.Instance.UserName
                , UserModel.Instance.Level.ToString(), Model.User.UserModel.Instance.SocietyName, "诛仙除魔志", Model.User.UserModel.Instance.Sex.ToString(), Model.User.UserModel.Instance.Viplv.ToString()
				, UserModel.Instance.Diamond.ToString(), string.Empty, (long)TimeManager.NowServer, (long)TimeManager.NowServer);
        }
        /// <summary>
        /// Sends the same snapshot as CreateRole, but as a game-entry event; it is triggered by
        /// LoginSuccess.
        /// </summary>
        public void EnterGame()
        {
            plat.EnterGame(Model.Login.LoginModel.Instance.CurrentServer.serverId.ToString(), Model.Login.LoginModel.Instance.CurrentServer.serverName,
                Model.User.UserModel.Instance.Uid, Model.User.UserModel.Instance.UserName
                , UserModel.Instance.Level.ToString(), Model.User.UserModel.Instance.SocietyName, "诛仙除魔志", Model.User.UserModel.Instance.Sex.ToString(), Model.User.UserModel.Instance.Viplv.ToString()
				, UserModel.Instance.Diamond.ToString(), string.Empty, (long)TimeManager.NowServer, (long)TimeManager.NowServer);
        }
        public void QuitGame()
        {
           plat.QuitGame();
        }
        /// <summary>
        /// Sends the same snapshot as CreateRole, marked as a level-up.
        /// </summary>
        public void LevelUP()
        {
            plat.LevelUP(Model.Login.LoginModel.Instance.CurrentServer.serverId.ToString(), Model.Login.LoginModel.Instance.CurrentServer.serverName,
                Model.User.UserModel.Instance.Uid, Model.User.UserModel.Instance.UserName
                , UserModel.Instance.Level.ToString(), Model.User.UserModel.Instance.SocietyName, "诛仙除魔志", Model.User.UserModel.Instance.Sex.ToString(), Model.User.UserModel.Instance.Viplv.ToString()
				, UserModel.Instance.Diamond.ToString(), string.Empty, (long)TimeManager.NowServer, (long)TimeManager.NowServer);
        }
    }
}

/*
 * Runs after login. init records the user id with the logger and logs the successful login.
 * initConfig builds the chat configuration from the user model, connects to the chat server,
 * closes the upgrade flow and marks FilterController to check the version.
 */
using Galletor.Hunter.Controller.Application.StatusHandlers;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Utils;
using Galletor.Hunter.Framework.View;
using Galletor.Hunter.Framework.Widget;
using Galletor.Hunter.Model.Application;
using Galletor.Hunter.Util;
using UnityEngine;
using Galletor.Hunter.Model.User;
using LitJson;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Model.Upgrade;
using Galletor.Hunter.Framework.Models;
using Galletor.Hunter.Controller.Application.SystemHandlers;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Config.StaticData;
using Galletor.Hunter.Controller.MailBox;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.HUD;

using Galletor.Hunter.View.Hero;
using Galletor.Hunter.View.StrongHold;
using Galletor.Hunter.Managers;
using T2PChat.Data.Configs;


namespace Galletor.Hunter.Controller.Application
{
    public class ApplicationController : Singleton<ApplicationController>
    {
        #region PULBIC FUNCTIONS

        /// <summary>
        /// 游戏初始化
        /// </summary>
        public  void init ()
        {
            // Upgrade check comes first, before the logger is tagged with the current user.
            UpgradeModel.Instance.check ();

            // The uid is set before the login message is logged, so that message is written after
            // the logger knows the user.
            Galletor.Framework.Log.MLogger.SetUid( Singleton<UserModel>.Instance.Uid);
            Galletor.Framework.Log.MLogger.Log ( "登陆游戏成功" );
        }

        public void initConfig ()
        {
            // initConfig does all its work through updateProgress.
            updateProgress ();
        }

        private void updateProgress ()
        {
            // Chat identity comes from the logged-in user, so call this only after UserModel holds
            // the uid and name.
            ChatConfig config = new ChatConfig
            {
                HeartbeatInterval = 5,
                Host = Framework.Config.Config.CHATHOST,
                Nickname = Singleton<UserModel>.Instance.UserName,
                Port = Framework.Config.Config.CHATPORT,
                ServerKey = "serverkey",
                UserId = Singleton<UserModel>.Instance.Uid
            };
            ChatManager.Instance.Initialize( config );
            // Only a successful connect is logged. If Connect returns false, nothing retries here
            // and the steps below still run.
            if (ChatManager.Instance.Connect ())
            {
                Galletor.Framework.Log.MLogger.Log("聊天服务器登陆成功" );
            }
            UpgradeModel.Instance.closeUpgrade ();

            //强制检查框改变登陆时有没有切换框框
            FilterController.Instance.NeedCheckVersion = true;
        }
        #endregion

    }
}

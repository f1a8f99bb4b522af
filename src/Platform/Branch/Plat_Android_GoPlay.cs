/*
 * Adapts the GoPlay Android SDK to IMpassport and returns one shared SDK object for every init,
 * login, user center, logout and recharge request. Fetching the init object also configures and
 * shows the SDK toolbar. LoginSuccess keeps the raw login JSON with a field map, which LoginPlat
 * later expands into form fields. GetRechargeVO builds pay parameters from the server order and
 * the current server, user and product data, and the other hooks are empty or return fixed values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;


namespace Galletor.Hunter.Platform.Branch
{
	using Galletor.Hunter.ViewModel.Common;
	using Galletor.Hunter.Model.VO;
	using Galletor.Hunter.Platform.VO;
    using Galletor.Hunter.Model.VO.Common;
    using Galletor.Hunter.Framework.Common;
    using Model.User;
    using Galletor.Hunter.Model.Login;


    using Galletor.Framework.Log;
    using Framework.Language;


    public class Plat_Android_GoPlay : IMpassport
    {
		/// <summary>
		/// Shared by every getter, so settings applied by GetInitSDKVO and GetRechargeVO remain on
		/// the object the controller hands to the SDK.
		/// </summary>
		allSdk.AndroidGoPlay plat = new allSdk.AndroidGoPlay();


        #region methods

        public PlatFormMode PlatFormID {
            get {
                return PlatFormMode.Android_GoPlay;
            }
        }

        public allSdk.PlatformNameEnum PlatFormName {
            get {
                return allSdk.PlatformNameEnum.AndroidGoPlay;
            }
        }

        public UserManagerMode UserManageStatus {
            get {
                return UserManagerMode.UserCenter;
            }
        }

        Dictionary<String, String> loginDict;
		/// <summary>
		/// Toolbar setup and display happen as a side effect of fetching the init object, before
		/// the SDK reports that init has finished.
		/// </summary>
		public allSdk.IPlatform GetInitSDKVO()
		{
            plat.setInitParameter( "YOUR_APP_ID", 1  );//测试用appid   正式代码需要替换
            plat.setToolBarParameter( 1 );
            plat.showToolBar();
            MLogger.Log("GetInitSDKVO");
            return plat;
		}

		public allSdk.IPlatform GetLoginVO()
		{
			return plat;
		}

		public String LoginSuccess(String message)
		{
			// If parsing throws, loginDict keeps the previous login's data, because it is only
			// replaced after this line.
			JsonData jd = LitJson.JsonParse.decode(message);

			// Except for "message", each key is both the JSON key read from the reply and the form
			// field name it is sent under.
			loginDict = new Dictionary<String, String>();
			loginDict.Add("token", "token");
			loginDict.Add("nickname", "nickname");
			loginDict.Add("username", "username");
			loginDict.Add("id", "id");
			loginDict.Add("message", message);

			// The nickname from the reply is the string handed back to the caller.
			return jd["nickname"].GetType<string>();
		}

		public void LoginPlat(WWWForm form)
		{
			JsonData jd = LitJson.JsonParse.decode(loginDict["message"]);
			foreach (String key in loginDict.Keys) {
				if (!key.Equals("message")) {
					// A reply with token, nickname, username and id yields four form fields with
					// those names; values go through ToString rather than a string read, so
					// non-string values such as a numeric id are still accepted.
					form.AddField(loginDict[key], jd[key].ToString());
				}
			}
		}

		public void PayPlat( WWWForm form, RechargeVO goods)
		{
		}


		public allSdk.IPlatform GetUserCenterVO()
		{
			return plat;
		}

		public allSdk.IPlatform GetLogoutVO()
		{
			return plat;
		}

		public bool needGetServerOrder { get{ return true ;}}
        public bool UseMuhePP
        {
            get { return false; }
        }
        public String getOrderPath { get { return null; } }


		public allSdk.IPlatform GetRechargeVO(RechargeVO goods, JsonData orderData = null )
		{
			
			String order = orderData["orderId"].GetType<string>();
            JsonData jd = LitJson.JsonParse.decode(loginDict["message"]);

            // Comma-joined order id, server id, user uid, goods id and game name; for example
            // order "A1", server 3, uid 42, goods 7 and game "M6" give "A1,3,42,7,M6".
            String account = order + "," + LoginModel.Instance.CurrentServer.serverId +"," + Singleton<UserModel>.Instance.Uid + "," + goods.id + "," + UpgradeConfig.GameName;


            // The price is passed twice, once as rmb and once in hundredths, so rmb 6 gives "6"
            // and "600"; the product name is the diamond count followed by the localized "diamond"
            // text from the common section.
            plat.setPayParameter(order, 
                goods.diamond + "" + Singleton<LanguageSystem>.Instance.getText("common", "diamond") ,
                goods.cc_productid,
                goods.rmb + "" ,
                (goods.rmb * 100) + "",
                account);
          
            return plat;
		}

		public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null)
		{
		}
		
		public string GetPayListPath
		{
			get{ return string.Empty; }
		}

        public bool useDefaultQuit
        {
            // MpassportController.useDefaultQuit forwards this false value, while QuiteAction
            // below does nothing.
            get { return false; }
        }

		public void QuiteAction()
		{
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
       #endregion
    }
}

/*
 * Wraps one Android360 SDK object behind the game's IMpassport interface and returns that same
 * object for init, login, user center, logout and recharge. LoginSuccess stores the login JSON
 * with a field map and keeps its access_token. LoginPlat expands the map into form fields, and
 * GetRechargeVO puts the saved token into the pay parameters, so both depend on LoginSuccess
 * having run. The payment form, game status, quit, free cash and anti-addiction hooks are empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;



namespace Galletor.Hunter.Platform.Branch
{
	using Galletor.Hunter.ViewModel.Common;
	using Galletor.Hunter.Model.VO;
	using Galletor.Hunter.Model.VO.Common;
	using Galletor.Hunter.Platform.VO;

    public class Plat_ANDROID_QIHOO : IMpassport
    {
        /// <summary>
        /// Every getter returns this one object, so parameters set on it by GetInitSDKVO or
        /// GetRechargeVO stay with whatever the caller receives.
        /// </summary>
        allSdk.Android360 plat = new allSdk.Android360();

        #region methods

        public PlatFormMode PlatFormID {
            get {
                return PlatFormMode.ANDROID_QIHOO;
            }
        }

        public allSdk.PlatformNameEnum PlatFormName {
            get {
                return allSdk.PlatformNameEnum.Player360;
            }
        }

        public UserManagerMode UserManageStatus {
            get {
                return UserManagerMode.UserCenter;
            }
        }

		/// <summary>
		/// Each entry except "message" maps a JSON key in the login reply to the form field name it
		/// is sent under; the "message" entry holds the raw login JSON.
		/// </summary>
		private Dictionary<String,String> loginDict;
		private String access_token;

		public allSdk.IPlatform GetInitSDKVO()
		{
            
            plat.setInitParameter( false, false );
            return plat;

		}

		public allSdk.IPlatform GetLoginVO()
		{
			return plat;
		}

		public String LoginSuccess(String message)
		{			
			// Rebuilt on every login, which drops the previous reply.
			loginDict = new Dictionary<String,String>();
			loginDict.Add("access_token","access_token");
			loginDict.Add("message",message);
			
			JsonData jd = LitJson.JsonParse.decode(loginDict["message"]);
			
			access_token =  jd["access_token"].GetType<string>();


			return "360用户";
		}

		public void LoginPlat(WWWForm form)
		{
			// Parses the JSON stored by LoginSuccess; loginDict is null until LoginSuccess has
			// run.
			JsonData jd = LitJson.JsonParse.decode(loginDict["message"]);			
			foreach (String key in loginDict.Keys) {
				if(!key.Equals("message"))
				{
					// A reply such as {"access_token":"abc"} becomes a single form field
					// access_token=abc.
					form.AddField(loginDict[key],jd[key].GetType<string>());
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


		public allSdk.IPlatform GetRechargeVO(RechargeVO goods, JsonData orderData = null)
		{
			// The orderId is read from the server-created order the caller passes in, which
			// matches needGetServerOrder returning true.
			String order = orderData["orderId"].GetType<string>() ;
			// The amount is sent in hundredths of the rmb price, so rmb 6 becomes "600"; the
			// access_token saved at login and the platform uid identify the payer.
			plat.setPayParameter( access_token,
				Model.Login.LoginModel.Instance.Puinfo.platUid,
				(goods.rmb * 100) + "",
				"10",
				goods.diamond + "钻石",
				goods.id.ToString(),
				"http://m6-callback.example/Callback/ANDROID_QIHOO.php",
				"暗黑猎人OL",
				Model.User.UserModel.Instance.UserName,
                Model.User.UserModel.Instance.Uid,
				"" + Model.Login.LoginModel.Instance.CurrentServer .serverId,
				String.Empty, order );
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
			get { return true ; }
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

/*
 * Routes the game's login, logout, payment, status and quit requests to whichever platform layer
 * is active. Instance() builds a lazy singleton whose init resolves an IMpassport adapter by
 * reflection from the configured SDK label and sets IsPlatReady on success. AnySDK builds go to
 * AnySDKManager, ready builds go through the adapter into AllSdkPlatform, and other builds fall
 * back to a tip dialog, a plain HTTP logout, a default pay list path or Application.Quit. It also
 * keeps the current and previous game status so one step can be restored.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Controller.Spp;
using allSdk;
using LitJson;

using Galletor.Framework.Log;

namespace Galletor.Hunter.Platform
{
    using Galletor.Hunter.ViewModel.Common;
    using Galletor.Hunter.Platform.Branch;
    using Galletor.Hunter.Platform.VO;
    using Galletor.Hunter.Model.VO;
    using Galletor.Hunter.Model.VO.Common;
    using Platform.VO;
    using Framework.Common;
    using Model.Login;
    using Model.User;
    using Framework.Language;
    using Framework.Dialog;
    using Framework.Net;
    using Framework.Config;
    using Model.Spp;

    public class MpassportController
    {

        /// <summary>
        /// Starts as ADULT; nothing in this class changes it.
        /// </summary>
        public AntiAddictionMode antiAddictionStatus = AntiAddictionMode.ADULT;

        private GameStatusMode _curGameStatusMode;
        private GameStatusMode _lastGameStatusMode;
        public GameStatusMode CurGameStatusMode
        {
            get { return _curGameStatusMode; }
            private set
            {
                // The old value is saved before being overwritten, so after InitSuccess, A, B the
                // current is B and the last is A; restoring gives current A and last B, so
                // repeated restores swap between two states.
                _lastGameStatusMode = CurGameStatusMode;
                _curGameStatusMode = value;
            }
        }

        /// <summary>
        /// 平台是否可以使用
        /// </summary>
        public bool IsPlatReady { get; private set; }

        /// <summary>
        /// Combined with "Plat_" and UpgradeConfig.PlatFormSdkLabel into a full type name, e.g.
        /// label "ANDROID_QIHOO" gives "Galletor.Hunter.Platform.Branch.Plat_ANDROID_QIHOO", so the
        /// label must match the class name exactly.
        /// </summary>
        const string ClassSpace = "Galletor.Hunter.Platform.Branch.";
        private IMpassport instance;


        public MpassportController()
        {
            CurGameStatusMode = GameStatusMode.InitSuccess;
        }

        public bool IsAnySDK {
            get {
                return UpgradeConfig.PlatForm.Equals(PlatFormMode.ANDROID_ANYSDK.ToString());
            }
        }

        /// <summary>
        /// The first call creates the controller and runs init; every later call returns the same
        /// object.
        /// </summary>
        public static MpassportController Instance()
        {
            if (controller == null) {
                controller = new MpassportController();
                controller.init();

            }
            return controller;
        }
        static MpassportController controller = null;
        private void init ()
        {   
            
            // DEFAULT and AnySDK builds get no adapter, so every member that checks IsPlatReady
            // takes its fallback path.
            if (UpgradeConfig.PlatForm.Equals(PlatFormMode.DEFAULT.ToString())
                || IsAnySDK) {
                IsPlatReady =  false ;
                return;
            }

            try {

                // A missing type is only logged here; CreateInstance then throws on the null type,
                // and the catch below leaves IsPlatReady false.
                if (Type.GetType(ClassSpace + "Plat_" + UpgradeConfig.PlatFormSdkLabel) == null) {
                    MLogger.LogError("IMpassport Type.GetType:" + "(" + ClassSpace + "Plat_" + UpgradeConfig.PlatFormSdkLabel + ")==null");
                }

                instance = (IMpassport)Activator.CreateInstance(Type.GetType(ClassSpace + "Plat_" + UpgradeConfig.PlatFormSdkLabel));
                allSdk.AllSdkMain.instance().setDebugMode( true );

                IsPlatReady = true;
            } catch (Exception e) {
                MLogger.LogError("IMpassport instance error: " + ClassSpace + "Plat_" + UpgradeConfig.PlatFormSdkLabel + ",error msg=" + e.Message);
                IsPlatReady =  false; 
            }

        }
        /// <summary>
        /// With neither AnySDK nor a ready adapter, no SDK is initialized at all.
        /// </summary>
        public void InitSDK ()
        {
            if (IsAnySDK) {
                
                anysdk.AnySDKManager.Instance.Init(LogoutSuccess, InitSuccess, QuiteGame, SwitchAccountSuccess);
                
            } else {
                if (IsPlatReady) {
                    // Registers logout, init-complete and quit callbacks with the SDK; the
                    // remaining five callback slots are passed null.
                    allSdk.AllSdkPlatform.instance().init(instance.GetInitSDKVO(),
                        LogoutSuccess, 
                            InitSuccess,
                            QuiteGame,
                            null,
                            null,
                            null,
                            null,
                            null
                        );
                }
            }
        }

        private void SwitchAccountSuccess (string info)
        {
            MLogger.Log("MpassportController, SwitchAccountSuccess：" + info);
            // Under AnySDK the account switch restarts Spp and logs in with the new account info;
            // other setups only log out of the platform.
            if (IsAnySDK) {
                
                SppController.Instance.InitStart(true);
                
                LoginController.Instance.loginSuccess(info);
                
            } else {
                LoginController.Instance.LogoutPlat();
                MLogger.LogError("MpassportController, 不支持AnySDK以外的接入方式调用此切换账号接口");
            }
        }
        /// <summary>
        /// 退出登陆
        /// </summary>
        /// <param name="info">Info.</param>
        public void LogoutSuccess(string info)
        {
            MLogger.LogError("LogoutSuccess");
            // Spp logout comes first, then the platform login is shown again.
            SppController.Instance.LoginOut();
            LoginController.Instance.LoginPlat();
        }

        /// <summary>
        /// 登陆成功回调
        /// </summary>
        /// <returns>The success.</returns>
        /// <param name="message">Message.</param>
        public string LoginSuccess(string message)
        {
            MLogger.Log("MpassportController, LoginSuccess: " + message);
            
            // init never sets IsPlatReady for AnySDK builds, so these two branches cannot both
            // apply; anything else returns an empty string.
            if (IsPlatReady) {
                return instance.LoginSuccess(message);
            } else if(IsAnySDK) {
                // Under AnySDK the login message is also stored as the SppPuinfo in LoginModel
                // before the manager handles it.
                JsonData jd = LitJson.JsonMapper.ToObject(message);
                Model.Login.LoginModel.Instance.Puinfo = jd.GetType<SppPuinfo>();

                return anysdk.AnySDKManager.Instance.LoginSuccess(message);
            }
            return string.Empty;
        }

        /// <summary>
        /// 平台方登陆接口请求表单
        /// </summary>
        /// <param name="form">Form.</param>
        public void LoginPlat(WWWForm form)
        {
            if (IsPlatReady) {
                instance.LoginPlat(form);
            }
        }


        /// <summary>
        /// 类似于生成支付订单接口
        /// </summary>
        /// <param name="form">Form.</param>
        /// <param name="goods">Goods.</param>
        public void PayPlat(WWWForm form, RechargeVO goods)
        {
            if (IsPlatReady) {
                instance.PayPlat(form, goods);
            }
        }

        /// <summary>
        /// 相对于init完成时调用此方法,会有两个特殊情况，1所有SDK中有接口代码对应innit成功回调address的地方会被调用，2原来unity版本中没有的代码在增加unity版本的时候相应地方会全部同样调用此方法，需注意
        /// </summary>
        /// <param name="info">Info.</param>
        public void InitSuccess (string info)
        {

            MLogger.Log("MpassportController info");

        }

        public void Login (allSdk.AllSdkPlatform.LoginSuccessCallback callback, Action<string> anysdkCallback)
        {
            if (IsAnySDK) {
                anysdk.AnySDKManager.Instance.Login(anysdkCallback);
            } else if (IsPlatReady) {
                // The callback passed in is only used on this path; the AnySDK path uses
                // anysdkCallback instead.
                allSdk.AllSdkPlatform.instance().login(instance.GetLoginVO(), callback);
            } else {
                // No platform is available, so the user only sees the "system"/"nullid" tip text.
                DialogSystem.Instance.ShowTipsDialog(LanguageSystem.Instance.getText("system", "nullid"));
            }
        }

        public UserManagerMode UserManageStatus {
            get {
                // Without an adapter the result is RemendPassword.
                if (IsPlatReady) {
                    return instance.UserManageStatus;
                }
                //安卓没有setting
                return UserManagerMode.RemendPassword;
            }
        }

        public void ShowPlatUserCenter ()
        {
            if (IsPlatReady) {
                allSdk.AllSdkPlatform.instance().userCenter(instance.GetUserCenterVO());
            }
        }

        public void Logout ()
        {
            
            if (IsAnySDK) {
                
                anysdk.AnySDKManager.Instance.Logout();
                
            } else if (IsPlatReady) {
                
                allSdk.AllSdkPlatform.instance().logout(instance.GetLogoutVO());
                
            } else {
                // Without any SDK, logout is a server call, and Spp is logged out only once its
                // response arrives.
                HTTP.JsonAct("?act=Index.logout", null, (ret) => {
                    SppController.Instance.LoginOut();
                }, true, false);
            }
        }


        public String GetPayListPath {
            get {
                // An adapter that returns string.Empty is passed through as is; the test root
                // below is used only when no adapter is ready.
                if (IsPlatReady) {
                    return instance.GetPayListPath;
                }

            #region //开放代码供测试使用
                Debug.Log("未设置充值列表地址！");
                return Config.HTTPROOT + "pay/pay_ios_25pp.php?do=GetPayList";
            #endregion

            }
        }

        public bool needGetServerOrder {
            get {    
                if (IsPlatReady) {
                    return instance.needGetServerOrder;
                } else {
                    // With no adapter, a server-side order is assumed to be required.
                    return true;
                }   
            }
        }

        public void Recharge (RechargeVO goods, JsonData orderData = null)
        {
            if (IsPlatReady) {
                
                MLogger.LogError("MpassportController, Recharge");
                
                IPlatform obj = instance.GetRechargeVO(goods, orderData);
                // If the adapter returns no pay object, the payment is skipped and only an error
                // is logged; on success PaySuccess receives the SDK's result.
                if (obj != null) {
                    allSdk.AllSdkPlatform.instance().pay(obj, PaySuccess);
                } else {
                    MLogger.LogError("MpassportController,Recharge, vo=null");
                }
            }
        }

        public void noPlatformPaySuccess (string info)
        {
            WWWForm form = new WWWForm();
            // Every entry except "message" uses the same string for the JSON key and the form
            // field, so each of the eight purchase fields in info is copied under its own name
            // before the form goes to GooglePay.
            Dictionary<string, string> googleDict = new Dictionary<string, string>();
            googleDict.Add("orderId", "orderId");
            googleDict.Add("packageName", "packageName");
            googleDict.Add("productId", "productId");
            googleDict.Add("purchaseTime", "purchaseTime");
            googleDict.Add("purchaseState", "purchaseState");
            googleDict.Add("developerPayload", "developerPayload");
            googleDict.Add("purchaseToken", "purchaseToken");
            googleDict.Add("signture", "signture");
            googleDict.Add("message", info);
            JsonData jd = LitJson.JsonParse.decode(googleDict["message"]);
            foreach (string key in googleDict.Keys) {
                if (!key.Equals("message")) {
                    form.AddField(googleDict[key], jd[key].GetType<string>());
                }
            }
            SppModel.Instance.GooglePay(form);
            MLogger.LogError("MpassportController, PaySuccess, GooglePay ok info=" + info);
        }

        private void PaySuccess (string info)
        {
            
            MLogger.LogError("MpassportController, PaySuccess, info: " + info);

            MLogger.LogError("MpassportController, PaySuccess, IsPlatReady ok");
            
            // Only ANDROID_DEFAULT builds send the purchase to GooglePay; for all other platforms
            // this callback only logs.
            if (UpgradeConfig.PlatForm.Equals(PlatFormMode.ANDROID_DEFAULT.ToString())) {
                WWWForm form = new WWWForm();
                Dictionary<string, string> googleDict = new Dictionary<string, string>();
                googleDict.Add("orderId", "orderId");
                googleDict.Add("packageName", "packageName");
                googleDict.Add("productId", "productId");
                googleDict.Add("purchaseTime", "purchaseTime");
                googleDict.Add("purchaseState", "purchaseState");
                googleDict.Add("developerPayload", "developerPayload");
                googleDict.Add("purchaseToken", "purchaseToken");
                googleDict.Add("signture", "signture");
                googleDict.Add("message", info);
                JsonData jd = LitJson.JsonParse.decode(googleDict["message"]);
                foreach (string key in googleDict.Keys) {
                    if (!key.Equals("message")) {
                        
                        MLogger.Log("key=" + googleDict[key] + "jd=" + jd[key]);
                        
                        form.AddField(googleDict[key], jd[key].GetType<string>());
                    }
                }
                SppModel.Instance.GooglePay(form);

                MLogger.LogError("MpassportController, PaySuccess, GooglePay ok info=" + info);

            }
        }

        public void RestoreLastGameStatus()
        {
            // Goes through SetGameStatus so the adapter is told too, and the property setter makes
            // the status being left become the new last status.
            SetGameStatus(_lastGameStatusMode);
        }

        public void SetGameStatus (GameStatusMode gameStatus, string nickname = null, string uid = null)
        {
            // Recorded even when no adapter is ready, so RestoreLastGameStatus still works.
            CurGameStatusMode = gameStatus;
            if (IsPlatReady) {
                instance.SetGameStatus(gameStatus, nickname, uid);
            }
        }

        public bool useDefaultQuit {
            get {      
                // Without an adapter the default quit handling is used.
                if (IsPlatReady) {
                    return instance.useDefaultQuit;
                } else
                    return true;
            }
        }

        public void QuiteAction ()
        {
            if (IsPlatReady) {
                instance.QuiteAction();
            }
        }

        public void InputHome ()
        {
            if (IsPlatReady) {
                instance.HomeInputAction();
            }
        }

        /// <summary>
        /// desc is ignored; this overload exists so it can serve as a callback taking a string.
        /// </summary>
        public void QuiteGame(string desc = "")
        {
            Application.Quit();
        }
		
		/// <summary>
		/// A call with no arguments resolves to this overload instead of the one with an optional
		/// string, because C# prefers the candidate that needs no default filled in.
		/// </summary>
		public void QuiteGame()
		{
            
            Debug.Log("QuiteGame 1");
            
            if (IsAnySDK) {
                
                Debug.Log("QuiteGame 2");
                anysdk.AnySDKManager.Instance.QuitGame(false);
                
            } else {
                
                Debug.Log("QuiteGame 3");
                
                if (IsPlatReady) {
                    
                    Debug.Log("QuiteGame 4");
                    
                    // This quits only if the adapter's QuiteAction does; in the adapters shown
                    // here it has an empty body.
                    instance.QuiteAction();
                    
                } else {

                    Debug.Log("QuiteGame 5");
                    
                    Application.Quit();
                }
            }
		}
		private void logoutCallBack(string desc)
		{
		}

        public void freeCashAction ()
        {
            if (IsPlatReady) {
                // Both IsPlatReady and the adapter's ViewFreeCash must be true before the action
                // runs.
                if (ViewFreeCash) {
                    instance.freeCashAction();
                }
            }
        }

        public bool ViewFreeCash {
            get {
                if (IsPlatReady) {
                    return instance.ViewFreeCash;
                }
                return false;
            }
        }

        public PlatformNameEnum PlatFormName {
            get {

                if (IsAnySDK) {
                    return anysdk.AnySDKManager.Instance.PlatFormName;
                } else if (IsPlatReady) {
                    return instance.PlatFormName;
                }

                // With no SDK this is the enum's zero value, and PlatFormNameStr then yields that
                // value's name.
                return default(PlatformNameEnum);
            }
        }

        public string PlatFormNameStr {
            get {
                return PlatFormName.ToString();
            }
        }

        /**
     *  检测 防沉迷状态
     */
        public void WallowStatus ()
        {
            // Only an active adapter is asked to check the anti-addiction status.
            if (IsPlatReady) {
                instance.CheckWallow();
            }
        }

        /**
     *  调用防沉迷页面
     */
        public void ShowWallowAuthentication ()
        {
            // The authentication page is only shown through an active adapter.
            if (IsPlatReady) {
                instance.ShowWallowAuthentication();
            }
        }
    }
}

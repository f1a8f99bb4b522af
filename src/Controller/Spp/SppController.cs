/*
 * Drives the client's login flow through the singleton SppModel and LoginModel. InitStart tears
 * down client-side state, shows the login screen and fetches the server index. doIndex retries
 * that fetch on error and, on success, records the latest version and the default server. The
 * password, platform and forced logins all report to doLoginResult, which stores the platform user
 * info before calling requestLogin. The AnySDK login skips that step and calls requestLogin
 * directly. requestLogin points HTTP at the chosen server, posts device and user fields to
 * Index.main, and passes the returned data to LoginController.
 */
namespace Galletor.Hunter.Controller.Spp
{
    using Connector;
    using Galletor.Framework.Log;
    using System;
    using UnityEngine;
    using Galletor.Hunter;
    using Galletor.Hunter.Controller.Application;
    using Galletor.Hunter.Controller.Common;
    using Galletor.Hunter.Controller.CombatUI;
    using Galletor.Hunter.Controller.HUD;
    using Galletor.Hunter.Controller.Login;
    using Galletor.Hunter.Controller.NewHand;
    using Galletor.Hunter.Controller.TopMsg;
    using Galletor.Hunter.Framework.Audio;
    using Galletor.Hunter.Framework.Config;
    using Galletor.Hunter.Framework.Dialog;
    using UISystem = Galletor.Hunter.Framework.UISystem;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Framework.Net;
    using Galletor.Hunter.Managers;
    using Galletor.Hunter.Model.Adventure.SenceCopy;
    using Galletor.Hunter.Model.Leaderboard;
    using Galletor.Hunter.Model.Login;
    using Galletor.Hunter.Model.Society;
    using Galletor.Hunter.Model.Spp;
    using Galletor.Hunter.Model.Upgrade;
    using Galletor.Hunter.Model.User;
    using Galletor.Hunter.Model.VO;
    using Galletor.Hunter.Platform;
    using Galletor.Hunter.Util;

    internal class SppController
    {
        private static readonly SppController mInstance = new SppController();
        /// <summary>
        /// Counts consecutive index-fetch failures. doIndex resets it to 0 only after the third
        /// failure, and a successful fetch does not reset it.
        /// </summary>
        private int mRetryTimes;
        private readonly LoginModel mLoginModel = LoginModel.Instance;
        private readonly SppModel mSppModel = SppModel.Instance;

        public static SppController Instance
        {
            get
            {
                return mInstance;
            }
        }

        public void doLoginResult(SppResponse result)
        {
            // On failure, the loading view shown by the caller is closed so the screen is not left
            // blocked.
            if (result.isError())
            {
                LoadingViewController.Instance.close("default");
                Singleton<TopMsgController>.Instance.showMsg(result.msg, new Vector3(0f, -140f, 0f));
            }
            else
            {
                SppPuinfo data = result.get<SppPuinfo>();
                // Must be stored before requestLogin, which reads Puinfo from LoginModel to build
                // its form.
                LoginModel.Instance.Puinfo = data;
                this.requestLogin();
            }
        }

        public void InitStart(bool clearCache = true, bool IsChangeServer = false)
        {
            // LoginOut passes false here, so logging out keeps the user cache while still
            // resetting everything below.
            if (clearCache)
            {
                UserCacheUtil.clearUserCache();
            }
            // Stops coroutines on the main behaviour first, so running tasks can't act on the
            // models cleared next.
            M6Main.Instance.StopAllCoroutines();
            ChatManager.Instance.Disconnect();
            CombatUIController.Instance.Clear();
            Singleton<LeaderboardModel>.Instance.ClearModel();
            Singleton<SocietyManorModel>.Instance.SetVONull(true);
            FilterController.Instance.NeedCheckVersion = false;
            UpgradeModel.Instance.clean();
            Singleton<SenceCopyModel>.Instance.Clear();
            UISystem.Instance.Clear();
            DialogSystem.Instance.Clear();
            HUDController.Instance.Clear();
            LoginController.Instance.Show();
            Singleton<TopMsgController>.Instance.Clear();
            NewHandsController.Instance.Clear();
            // The user model is cleared only when it holds user info.
            if (Singleton<UserModel>.Instance.HasUserInfo)
            {
                Singleton<UserModel>.Instance.Clear();
            }
            // Reloads the server index last, so the login screen shown above gets a fresh default
            // server.
            this.loadIndex();
        }

        public void LoginForce(string puid)
        {
            this.mSppModel.LoginForce(puid, new Action<SppResponse>(this.doLoginResult));
        }

        public void LoginOut()
        {
            this.InitStart(false, false);
        }

        public void LoginPlat()
        {
            this.mSppModel.loginPlat(new Action<SppResponse>(this.doLoginResult));
        }

        public void LoginPlatAnySDK()
        {
            // Unlike the other login paths, no Puinfo is stored here. requestLogin uses whatever
            // LoginModel.Instance.Puinfo already holds.
            this.mSppModel.LoginAnySdkStat(delegate (SppResponse res) {
                if (res.isError())
                {
                    LoadingViewController.Instance.close("default");
                    Singleton<TopMsgController>.Instance.showMsg(res.msg, new Vector3(0f, -140f, 0f));
                }
                else
                {
                    MLogger.Log("SppController, 登录成功！准备登录游戏服！", null);
                    this.requestLogin();
                }
            });
        }

        public void LoginPwd(int serverId, string name, string pwd)
        {
            this.mSppModel.login(serverId, name, pwd, new Action<SppResponse>(this.doLoginResult));
        }

        private void loadIndex()
        {
            // The loading view is opened here and closed by doIndex on success or on the third
            // failure. It is also closed by the login callbacks and by requestLogin.
            LoadingViewController.Instance.Show("default");
            this.mSppModel.getIndex(new Action<SppResponse>(this.doIndex));
        }

        private void doIndex(SppResponse result)
        {
            if (result.isError())
            {
                this.mRetryTimes++;
                // Trace: failures 1 and 2 retry at once. Failure 3 resets the count to 0, closes
                // loading, shows the message and retries after 2 seconds. The cycle then repeats
                // with no final limit.
                if (this.mRetryTimes > 2)
                {
                    this.mRetryTimes = 0;
                    LoadingViewController.Instance.close("default");
                    Singleton<TopMsgController>.Instance.showMsg(result.msg);
                    M6Main.Instance.DelayExecute(2f, delegate {
                        this.mSppModel.getIndex(new Action<SppResponse>(this.doIndex));
                    });
                }
                else
                {
                    this.mSppModel.getIndex(new Action<SppResponse>(this.doIndex));
                }
            }
            else
            {
                // Assumes a successful index response always carries a "version" entry in its
                // data.
                UpgradeModel.Instance.lastVersion = result.data["version"].GetType<string>();
                SppIndex index = result.get<SppIndex>();
                LoginModel.Instance.setDefaultServer(index);
                LoadingViewController.Instance.close("default");
            }
        }

        public void requestLogin()
        {
            FilterController.Instance.Initialize();
            SppPuinfo puinfo = LoginModel.Instance.Puinfo;
            // The server root is switched before the request below, so the relative
            // "?act=Index.main" call goes to the chosen server.
            Config.HTTPROOT = this.mLoginModel.CurrentServer.serverUrl;
            AudioClip clip = Resources.Load("Sounds/BGM/main") as AudioClip;
            AudioSystem.Instance.PlayBGM(clip);
            WWWForm form = new WWWForm();
            this.mSppModel.setDeviceInfo(form);
            // Adds the stored user info fields, then platUid is added again on its own, along with
            // the platform name and server id.
            puinfo.addToForm(form);
            form.AddField("platUid", LoginModel.Instance.Puinfo.platUid);
            form.AddField("plat", MpassportController.Instance().PlatFormNameStr);
            form.AddField("serverId", this.mLoginModel.CurrentServer.serverId);
            HTTP.JsonAct("?act=Index.main", form, delegate (GameResponse ret) {
                // Loading is closed before branching, so it closes on both error and success.
                LoadingViewController.Instance.close("default");
                if (ret.IsError)
                {
                    Singleton<TopMsgController>.Instance.showMsg(ret.msg);
                }
                else
                {
                    LoginController.Instance.loginSucess(ret.data);
                }
            }, true, false);
        }
    }
}

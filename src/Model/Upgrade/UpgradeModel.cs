/*
 * Gates entry into the game after login. check stops if the account server's lastVersion is set
 * and VersionCompareUtil.compare rejects the app version; it shows a dialog whose confirm quits
 * the app. Otherwise it loads the local version file and, in its callback, starts the static-data
 * update. dataUpdateSuccess hands on to ApplicationController.initConfig only while a check is
 * running. closeUpgrade ends the check, closes the loading screen and then opens the main views
 * and requests user and bag data. _checking blocks a second check until closeUpgrade or clean
 * clears it.
 */
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.Application;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Index;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Upgrade.Utils;
using Galletor.Hunter.Model.Upgrade.VO;
using Galletor.Hunter.Platform;

namespace Galletor.Hunter.Model.Upgrade
{
    /// <summary>
    /// 进入游戏前的检查：客户端版本 -> 本地版本文件 -> 静态数据更新 -> 关闭加载界面进入主界面
    /// </summary>
    public class UpgradeModel : Singleton<UpgradeModel>, IModel
    {
        private readonly LocalVersionVO _localVersion = new LocalVersionVO();

        /// <summary>
        /// 正在检查（防止重复进入）
        /// </summary>
        private bool _checking;

        /// <summary>
        /// 账号服务器公布的最新客户端版本
        /// </summary>
        public string lastVersion;

        /// <summary>
        /// 登录成功后开始检查
        /// </summary>
        public void check()
        {
            if (_checking)
            {
                return;
            }
            //客户端版本低于服务器要求：提示更新，不再进入游戏
            if (!string.IsNullOrEmpty(lastVersion) && !VersionCompareUtil.compare(UpgradeConfig.AppVersion, lastVersion))
            {
                MLogger.LogWarning(string.Format("UpgradeModel, client {0} is older than {1}", UpgradeConfig.AppVersion, lastVersion));
                DialogSystem.Instance.ShowConfirmDialog(
                    Singleton<LanguageSystem>.Instance.getReplaceTxt("Upgrade", "new_version", lastVersion),
                    UnityEngine.Application.Quit);
                return;
            }
            // Set only after the version gate passes, so a client turned away here can call check
            // again later.
            _checking = true;
            // The data update starts only from this callback, after the local version has been
            // read.
            _localVersion.getLocalVersion(UpgradeConfig.AppVersion, () =>
            {
                //静态数据：与服务器的数据版本比较，变了的重新下载
                DataUpdateUtil.Instance.InitState();
                DataUpdateUtil.Instance.loadServerJsonData();
            });
        }

        /// <summary>
        /// 静态数据全部就绪
        /// </summary>
        public void dataUpdateSuccess()
        {
            // A call that arrives after clean or closeUpgrade has reset the flag is ignored and
            // does not reach initConfig.
            if (!_checking)
            {
                return;
            }
            ApplicationController.Instance.initConfig();
        }

        /// <summary>
        /// 关闭加载界面，进入主界面并初始化各模块
        /// </summary>
        public void closeUpgrade()
        {
            _checking = false;
            // The main views and data requests run in the close callback, so they start only once
            // the loading screen is gone.
            LoginLoadingController.Instance.Close(() =>
            {
                HUDController.Instance.Show();
                IndexController.Instance.Show();
                ShowIconTipsController.Instance.Init();
                // 身上的装备（锻造、穿戴都读 UserModel 里的装备）
                Singleton<User.UserModel>.Instance.RequestUserInfo();
                // 背包（商城购买、喇叭、升级补偿都改/读背包，不等打开背包界面）
                Singleton<Package.PackageModel>.Instance.GetBag();
            });
        }

        /// <summary>
        /// 退出登录/切换账号时重置
        /// </summary>
        public void clean()
        {
            _checking = false;
            lastVersion = null;
            // Resetting the data-update state lets the next login start its static-data check from
            // the beginning.
            DataUpdateUtil.Instance.InitState();
        }
    }
}

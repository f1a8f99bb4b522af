/*
 * Contract that each platform integration implements. It covers identity properties, factories
 * that return IPlatform objects for init, login, user center, logout and recharge, and hooks that
 * add platform fields to the login and order forms. It also holds action methods such as
 * SetGameStatus, QuiteAction and CheckWallow.
 */
using System;
using allSdk;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Platform
{
    /// <summary>
    /// 一个平台的接入(Plat_ + UpgradeConfig.PlatFormSdkLabel), 由 MpassportController 调用
    /// </summary>
    public interface IMpassport
    {
        PlatFormMode PlatFormID { get; }
        PlatformNameEnum PlatFormName { get; }
        UserManagerMode UserManageStatus { get; }

        IPlatform GetInitSDKVO();
        IPlatform GetLoginVO();
        IPlatform GetUserCenterVO();
        IPlatform GetLogoutVO();
        /// <summary>
        /// orderData is optional and defaults to null, so a recharge object can be built from the
        /// goods alone.
        /// </summary>
        IPlatform GetRechargeVO(RechargeVO goods, JsonData orderData = null);

        /// <summary>平台登录成功, 返回显示的用户名</summary>
        string LoginSuccess(string message);
        /// <summary>把平台登录信息加入登录表单</summary>
        void LoginPlat(WWWForm form);
        /// <summary>把平台信息加入下单表单</summary>
        void PayPlat(WWWForm form, RechargeVO goods);

        bool needGetServerOrder { get; }
        string GetPayListPath { get; }
        string getOrderPath { get; }
        bool useDefaultQuit { get; }
        bool ViewFreeCash { get; }

        void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null);
        void QuiteAction();
        void HomeInputAction();
        void freeCashAction();
        void CheckWallow();
        void ShowWallowAuthentication();
    }
}

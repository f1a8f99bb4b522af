/*
 * Talks to the account server through its own WWW coroutine rather than the game's JsonAct calls.
 * Each public request builds a WWWForm, and most add the client info from setDeviceInfo. post then
 * starts a coroutine on M6Main that sends the form to the account server root with the act name
 * appended. The coroutine turns a network error into a failed SppResponse. Otherwise it saves the
 * reply's cookies through the game HTTP helper and parses the body. It then hands the response to
 * the callback, if one was given. For platform login and payment, the platform controller adds its
 * own fields before posting.
 */
using System;
using System.Collections;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform;

namespace Galletor.Hunter.Model.Spp
{
    /// <summary>
    /// 账号服务器(Spp)：服务器列表、账号登录、充值订单
    /// 请求地址为 SppRootConfig.SPPURLROOT + "?act=模块.方法"
    /// </summary>
    public class SppModel : Singleton<SppModel>, IModel
    {
        /// <summary>
        /// 服务器列表、默认服务器和最新客户端版本
        /// </summary>
        public void getIndex(Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();
            setDeviceInfo(form);
            post("Index.getIndex", form, callback);
        }

        /// <summary>
        /// 账号密码登录
        /// </summary>
        public void login(int serverId, string name, string pwd, Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();
            setDeviceInfo(form);
            form.AddField("serverId", serverId);
            form.AddField("name", name);
            form.AddField("pwd", pwd);
            post("User.login", form, callback);
        }

        /// <summary>
        /// 开发版免密登录（指定puid）
        /// </summary>
        public void LoginForce(string puid, Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();
            setDeviceInfo(form);
            form.AddField("puid", puid);
            post("User.loginForce", form, callback);
        }

        /// <summary>
        /// 平台SDK登录：表单由平台填写
        /// </summary>
        public void loginPlat(Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();
            setDeviceInfo(form);
            // The platform name goes in first; LoginPlat then adds the platform's fields to the
            // same form before it is posted.
            form.AddField("plat", MpassportController.Instance().PlatFormNameStr);
            MpassportController.Instance().LoginPlat(form);
            post("User.loginPlat", form, callback);
        }

        /// <summary>
        /// AnySDK登录后，把平台给的账号信息报给账号服务器
        /// </summary>
        public void LoginAnySdkStat(Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();
            setDeviceInfo(form);
            form.AddField("plat", MpassportController.Instance().PlatFormNameStr);
            SppPuinfo puinfo = LoginModel.Instance.Puinfo;
            // Without stored account info, the request carries only the device and platform
            // fields.
            if (puinfo != null)
            {
                puinfo.addToForm(form);
            }
            post("User.loginAnySdk", form, callback);
        }

        /// <summary>
        /// 创建充值订单，返回 data.orderId
        /// </summary>
        public void CreateOrder(RechargeVO info, Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();
            setDeviceInfo(form);
            form.AddField("goodsId", info.id);
            form.AddField("rmb", info.rmb);
            form.AddField("uid", Singleton<UserModel>.Instance.Uid);
            // Precondition: LoginModel.CurrentServer must be non-null here, or this line throws.
            form.AddField("serverId", LoginModel.Instance.CurrentServer.serverId);
            form.AddField("plat", MpassportController.Instance().PlatFormNameStr);
            if (LoginModel.Instance.Puinfo != null)
            {
                LoginModel.Instance.Puinfo.addToForm(form);
            }
            // PayPlat adds the platform payment fields last, after the account fields.
            MpassportController.Instance().PayPlat(form, info);
            post("Order.create", form, callback);
        }

        /// <summary>
        /// 查询订单状态，返回 data.status (0 未支付 1 成功 2 失败 3 已完成)
        /// </summary>
        public void GetOrder(string orderId, Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();
            // Order.get sends only the order id, without device info.
            form.AddField("orderId", orderId);
            post("Order.get", form, callback);
        }

        /// <summary>
        /// GooglePlay支付凭据提交给账号服务器验证
        /// </summary>
        public void GooglePay(WWWForm form)
        {
            // The form is built by the caller and gets no device info here. Failures are only
            // logged, and success is ignored.
            post("Pay.googlePay", form, ret =>
            {
                if (ret.isError())
                {
                    MLogger.LogError("SppModel, GooglePay failed: " + ret.msg);
                }
            });
        }

        /// <summary>
        /// 客户端信息：版本、平台、游戏名
        /// </summary>
        public void setDeviceInfo(WWWForm form)
        {
            // Adds four fields from UpgradeConfig; platId is sent as a string.
            form.AddField("pvc", UpgradeConfig.AppVersion);
            form.AddField("platId", UpgradeConfig.PlatFormId.ToString());
            form.AddField("platform", UpgradeConfig.PlatForm);
            form.AddField("gameName", UpgradeConfig.GameName);
        }

        private void post(string act, WWWForm form, Action<SppResponse> callback)
        {
            // For example, the act User.login becomes the root plus "?act=User.login".
            M6Main.Instance.StartCoroutine(request(SppRootConfig.SPPURLROOT + "?act=" + act, form, callback));
        }

        private IEnumerator request(string url, WWWForm form, Action<SppResponse> callback)
        {
            WWW www = new WWW(url, form);
            // Waits for the request to finish before reading error or text.
            yield return www;
            SppResponse response;
            // A non-empty error becomes a response with code -1 and the error text as msg.
            if (!string.IsNullOrEmpty(www.error))
            {
                MLogger.LogError("SppModel, request " + url + " failed: " + www.error);
                response = SppResponse.Fail(www.error);
            }
            else
            {
                // 账号服务器的会话 cookie（有的平台登录要带上）
                Framework.Net.HTTP.Instance.saveCookies(url, www.responseHeaders);
                // Cookies are saved before parsing, so they are kept even if the body is not valid
                // JSON.
                response = SppResponse.Parse(www.text);
            }
            // The callback may be null; the request still runs and cookies are still saved.
            if (callback != null)
            {
                callback(response);
            }
        }
    }
}

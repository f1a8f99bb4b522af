/*
 * Global HTTP request filter that wraps every request's callback. It runs a counted loading
 * spinner around each foreground request and syncs server time on each response. Error responses
 * go first to a status handler chosen by status code; if none matches, the message text decides
 * the reaction. System blocks, current-user data, notices and titles are then applied before the
 * caller's callback runs. Initialize must run first: it builds the handler tables by reflecting
 * over the assembly and registers this filter with HTTP.
 */
using System.Reflection;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.Application.StatusHandlers;
using Galletor.Hunter.Model.Application;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Application.SystemHandlers;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.View.Loading;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Platform;
using T2PChat.Data.Messages.Server;
using T2PChat.Data.Messages.Nomal;
using LitJson;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Model.VO.User;

namespace Galletor.Hunter.Controller.Application
{
    public class FilterController : IRequestFilter
    {
        public static FilterController Instance
        {
            get
            {
                return mInstance;
            }
        }
        /// <summary>
        /// Created once when the type is first used. Initialize decides when it starts filtering.
        /// </summary>
        private static readonly FilterController mInstance = new FilterController();

        /// <summary>
        /// Set to false by Initialize and to true by ApplicationController after chat setup.
        /// </summary>
        public bool NeedCheckVersion { get; set; }

        public int Priority
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Number of foreground requests still waiting for a response. The spinner closes only when
        /// it drops to 0. For example, with two requests in flight the count is 2; the first
        /// response brings it to 1 and the spinner stays open; the second brings it to 0 and closes
        /// it.
        /// </summary>
        private int mLoadingLockCouner;

        /// <summary>
        /// Keyed by each handler's Code. Add throws if two handlers report the same code.
        /// </summary>
        private readonly Dictionary<StatusCode, IStatusHandler>
            mStatusHandlers = new Dictionary<StatusCode, IStatusHandler>();

        /// <summary>
        /// Keyed by each handler's Key, which is matched against the property names of a response's
        /// system object.
        /// </summary>
        private readonly Dictionary<string, ISystemHandler>
           mSystemHandlers = new Dictionary<string, ISystemHandler>();
        
        /// <summary>
        /// Replaces the request callback with a wrapper and keeps the original in a closure. The
        /// spinner opens now and closes in the wrapper.
        /// </summary>
        public void Filter(RequestContext context)
        {
            toggleLoading(context, true);

            Action<GameResponse> originalCallback = context.Request.Callback;

            context.Request.Callback = (GameResponse response) =>
            {
                // Counter goes down first, before any branch can return, so error responses and
                // filtered responses also balance the increment made when the request started.
                toggleLoading(context, false);
                TimeManager.SyncServerTime(response.ct);

                

                if (response.IsError)
                {
                    LoadingViewController.Instance.clear();
                    
                    // A matching status handler takes priority. Message text is shown only when no
                    // handler exists for the status.
                    if (!handleStatus(response) )
                    {
                        
                        handleMessage(response);
                    }

                    // With FilterError set, an error response stops here: no system handling, no
                    // user update, and the original callback never runs. Without it, the caller
                    // still receives the error response.
                    if (context.Request.FilterError)
                    {
                        return;
                    }
                }

                HandleSystem(response);
                if (response.Data != null && response.Data["currUser"] != null)
                {
                    
                    // The response may carry the current user, and that replaces the user model
                    // before the caller's callback sees the response.
                    Singleton<UserModel>.Instance.SetUserVO(response.data["currUser"].GetType<UserVO>());
                }
                if (response.Data != null && response.Data["mainNotice"] !=null)
                {
                    ShowIconTipsController.Instance.SetActivityIcon(response.Data["mainNotice"]);
                    Debug.Log("hahahahahha" +response.Data["mainNotice"].ToJson());
                }
                
                if (response.Data !=null && response.Data["titles"] !=null)
                {
                    int[] titles = response.Data["titles"].GetType<int[]>();
                    DialogSystem.Instance.ShowGetTitleDialog(titles);
                }
                // The original callback is cleared after its first call, so it runs at most once
                // even if this wrapper is invoked again.
                if (originalCallback != null)
                {
                    originalCallback(response);
                    originalCallback = null;
                }
            };
        }

        public bool HandleStatus(GameResponse result)
        {
            return handleStatus(result);
        }

        /// <summary>
        /// For each registered handler whose key is present and non-null in result.system, passes
        /// that subtree to the handler. Returns true if at least one handler ran, and false when
        /// there is no system object.
        /// </summary>
        public bool HandleSystem(GameResponse result)
        {
            if (result.system == null)
                return false;
            bool isHandled = false;
            foreach (KeyValuePair<string, ISystemHandler> pair in mSystemHandlers)
            {
                if (!result.system.Keys.Contains(pair.Key))
                {
                    continue;
                }
                JsonData systemData = result.system[pair.Key];
                if (systemData == null)
                {
                    continue;
                }
                ISystemHandler systemHandler = pair.Value;
                systemHandler.Handle(systemData);
                isHandled = true;
            }
            

            return isHandled;
        }

        /// <summary>
        /// Handlers are built before the filter is registered, so the first response already finds
        /// them.
        /// </summary>
        public void Initialize()
        {
            initializeStatusHandlers();
            initializeSystemHandlers();
            HTTP.Instance.RegisterFilter(this);

            NeedCheckVersion = false;
        }

        /// <summary>
        /// Creates one instance of every non-abstract type in the running assembly that is
        /// assignable to T. Interfaces count as abstract and are skipped. Activator.CreateInstance
        /// needs a parameterless constructor. The query is lazy, so instances are created while the
        /// caller enumerates, and each enumeration creates a fresh set.
        /// </summary>
        private static IEnumerable<T> createInstances<T>()
        {
            Type targetType = typeof(T);
            IEnumerable<T> instances = Assembly.GetExecutingAssembly()
                .GetTypes()
                .Where(type => targetType.IsAssignableFrom(type) && !type.IsAbstract)
                .Select(type => (T)Activator.CreateInstance(type));
            return instances;
        }

        /// <summary>
        /// Returns false only for an empty msg. Any other input returns true, even when no branch
        /// below shows anything.
        /// </summary>
        private bool handleMessage(GameResponse result)
        {
            if (string.IsNullOrEmpty(result.msg))
            {
                return false;
            }
            /// 有错误的提示需要关掉转圈
            LoadingViewController.Instance.close( "default" );
            if (result.IsError)
            {
                // 15002 and 12002 refresh the activity icons from mainNotice. In addition, 15002
                // stops the endless fight from continuing and reopens the adventure screen on the
                // Endless tab.
                if (result.code == 15002 || result.code == 12002)
                {
                    
                    if (result.Data != null && result.Data["mainNotice"] != null)
                    {

                        ShowIconTipsController.Instance.SetActivityIcon(result.Data["mainNotice"]);
                        Debug.Log("hahahahahha" + result.Data["mainNotice"].ToJson());
                    }
                    if (result.code == 15002)
                    {
                        Singleton<EndlessModel>.Instance.continueEndlessFight = false;
                        AdventureController.Instance.Show(ModuleEnum.Endless);
                    }
                }

                // Each of these codes shows the no-diamond dialog instead of the server text and
                // returns early.
                if (result.code == 1004 || result.code == 2007 || result.code == 4006 || result.code == 8004 || result.code == 14007 || result.code == 15001 || result.code == 18003)
                {
                    
                    DialogSystem.Instance.ShowNoDiamondDialog(Singleton<LanguageSystem>.Instance.getText("common", "no diamond"));
                    return true;
                }

                // 1009 shows the server text and logs out, but only when the passport controller
                // is in the LoginSuccess state.
                if (result.code == 1009)
                {
                    Singleton<TopMsgController>.Instance.showMsg(result.msg);
                    if(MpassportController.Instance().CurGameStatusMode == GameStatusMode.LoginSuccess)
                        MpassportController.Instance().Logout();
                    return true;
                }

                Singleton<TopMsgController>.Instance.showMsg(result.msg);
            }

            return true;
        }

        /// <summary>
        /// Casts the raw status to StatusCode for the lookup. Returns false when no handler is
        /// registered, which lets Filter fall back to handleMessage.
        /// </summary>
        private bool handleStatus(GameResponse result)
        {
            IStatusHandler statusHandler;
            if (!mStatusHandlers.TryGetValue((StatusCode)result.Status, out statusHandler))
            {
                return false;
            }
            statusHandler.Handle();
            return true;
        }

        private void initializeStatusHandlers()
        {
            // Clearing first lets Initialize run again without Add throwing on keys left from the
            // earlier run.
            mStatusHandlers.Clear();
            foreach (IStatusHandler handler in createInstances<IStatusHandler>())
            {
                mStatusHandlers.Add( handler.Code, handler );
            }
            Debug.Log(mStatusHandlers.Count + " status handlers initialized.");
        }

        private void initializeSystemHandlers()
        {
            mSystemHandlers.Clear();
            foreach (ISystemHandler handler in createInstances<ISystemHandler>())
            {
                mSystemHandlers.Add(handler.Key, handler);
            }
            Debug.Log(mSystemHandlers.Count + " system handlers initialized.");
        }

        /// <summary>
        /// Background requests skip both the increment and the decrement. Since one context is
        /// passed at start and at response, the counter stays balanced.
        /// </summary>
        private void toggleLoading(RequestContext context, bool isShow)
        {
            if (context.Request.IsInBackground)
            {
                return;
            }
            if (isShow)
            {
                mLoadingLockCouner++;
                LoadingViewController.Instance.Show("default");
            }
            else
            {
                mLoadingLockCouner--;

                /// lock归零，关闭转圈
                if (mLoadingLockCouner == 0)
                    LoadingViewController.Instance.close( "default" );
            }
        }
    }
}

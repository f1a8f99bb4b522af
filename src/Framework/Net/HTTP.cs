/*
 * Sends requests to the game server through a single MonoBehaviour. JsonAct prefixes the server
 * root, and json wraps the arguments in an HttpRequest and hands it to Request. Request runs every
 * registered filter in ascending Priority order, then starts a coroutine. The coroutine optionally
 * locks input, waits for the WWW, records Set-Cookie values per host:port, parses the body into a
 * GameResponse and invokes request.Callback. Because filters run before sending and the callback
 * is read only after the reply, a filter can replace or wrap the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Framework.Net
{
    /// <summary>
    /// 游戏服务器请求：地址为 Config.HTTPROOT + "?act=模块.方法"，表单 POST（没有表单为 GET），
    /// 发送前经过注册的过滤器，应答解析为 GameResponse 交给回调；记下各服务器给的 cookie
    /// </summary>
    [SingletonMono(Hierarchy = "Framework")]
    public class HTTP : MonoBehaviour
    {
        /// <summary>
        /// Kept sorted by Priority after each registration.
        /// </summary>
        private readonly List<IRequestFilter> mFilters = new List<IRequestFilter>();

        /// <summary>服务器（host:port） -> cookie 名 -> 值</summary>
        private readonly Dictionary<string, Dictionary<string, string>> mCookies = new Dictionary<string, Dictionary<string, string>>();

        public static HTTP Instance
        {
            get { return SingletonMono.GetInstance<HTTP>(); }
        }

        #region Static Methods

        /// <summary>
        /// 请求当前游戏服务器的接口
        /// </summary>
        /// <param name="act">"?act=模块.方法"</param>
        /// <param name="_CheckError">出错的应答由过滤器处理（提示玩家），不交给回调</param>
        /// <param name="isInBackground">后台请求，不显示等待转圈</param>
        /// <param name="isHub">等待应答期间锁住输入</param>
        public static void JsonAct(string act, WWWForm form, Action<GameResponse> callback, bool _CheckError = true, bool isInBackground = false, bool isHub = false)
        {
            json(Config.Config.HTTPROOT + act, form, callback, _CheckError, isInBackground, isHub);
        }

        /// <summary>
        /// 请求完整地址，参数同 JsonAct
        /// </summary>
        public static void json(string url, WWWForm form, Action<GameResponse> callback, bool _CheckError = true, bool isInBackground = false, bool isHub = false)
        {
            var request = new HttpRequest(url)
            {
                Form = form,
                Callback = callback,
                FilterError = _CheckError,
                IsInBackground = isInBackground,
                IsHub = isHub
            };
            Instance.Request(request);
        }

        #endregion

        #region Public Methods

        public void RegisterFilter(IRequestFilter filter)
        {
            if (filter == null)
                throw new ArgumentNullException("filter");

            // Registering the same filter twice is ignored, so it never runs twice per request.
            if (this.mFilters.Contains(filter))
                return;

            this.mFilters.Add(filter);
            // Re-sorted on every add; filters with equal Priority have no order guaranteed by
            // List.Sort.
            this.mFilters.Sort((a, b) => a.Priority.CompareTo(b.Priority));
        }

        public void Request(HttpRequest request)
        {
            if (request == null)
                throw new ArgumentNullException("request");

            var context = new RequestContext(request);
            // Iterates over a snapshot, so a filter may register another filter without breaking
            // the loop; the new one takes effect from the next request.
            foreach (IRequestFilter filter in this.mFilters.ToArray())
            {
                filter.Filter(context);
            }
            // Sending happens on this object's coroutine, so the callback always runs later on the
            // main thread, never inside Request.
            this.StartCoroutine(this.send(request));
        }

        /// <summary>该地址的服务器给的 cookie："名=值; 名=值"</summary>
        public string GetCookies(string url)
        {
            Dictionary<string, string> cookies;
            if (!this.mCookies.TryGetValue(serverOf(url), out cookies))
                return string.Empty;

            // Example: stored sid=abc and lang=en give "sid=abc; lang=en"; a server with no
            // cookies gives an empty string.
            return string.Join("; ", cookies.Select(pair => pair.Key + "=" + pair.Value).ToArray());
        }

        #endregion

        #region Methods

        private IEnumerator send(HttpRequest request)
        {
            // Lock and unlock are paired around the wait, so nested hub requests keep input locked
            // until the last reply arrives.
            if (request.IsHub)
                M6Main.Instance.LockInput();

            // cookie 由引擎的网络层像设备上一样自动保存和带上；这里只记下来给 GetCookies
            WWW www = request.Form != null ? new WWW(request.Url, request.Form) : new WWW(request.Url);
            yield return www;

            if (request.IsHub)
                M6Main.Instance.UnlockInput();

            GameResponse response;
            // A transport error skips both cookie saving and parsing; the callback still receives
            // a failed response.
            if (!string.IsNullOrEmpty(www.error))
            {
                MLogger.LogWarning("HTTP " + request.Url + " failed: " + www.error);
                response = GameResponse.Failed(www.error);
            }
            else
            {
                this.saveCookies(request.Url, www.responseHeaders);
                response = GameResponse.Parse(www.text);
            }

            // The response is still built when there is no callback, but nothing more is done with
            // it.
            if (request.Callback == null)
                yield break;

            try
            {
                // Exceptions from the callback are logged, not rethrown, so one bad handler
                // doesn't escape the coroutine.
                request.Callback(response);
            }
            catch (Exception e)
            {
                MLogger.LogException(e);
            }
        }

        /// <summary>记下该地址的服务器给的 cookie（账号服务器的请求也交给这里记）</summary>
        public void saveCookies(string url, Dictionary<string, string> responseHeaders)
        {
            string setCookie;
            // The header key is looked up in upper case exactly as written; when no cookie header
            // is present, nothing changes.
            if (responseHeaders == null || !responseHeaders.TryGetValue("SET-COOKIE", out setCookie) || string.IsNullOrEmpty(setCookie))
                return;

            string server = serverOf(url);
            Dictionary<string, string> cookies;
            if (!this.mCookies.TryGetValue(server, out cookies))
            {
                cookies = new Dictionary<string, string>();
                this.mCookies.Add(server, cookies);
            }
            // 多个 Set-Cookie 以换行分开；每个只取第一段 "名=值"，后面的属性（path、expires……）不管
            foreach (string line in setCookie.Split('\n'))
            {
                string pair = line.Split(';')[0].Trim();
                int index = pair.IndexOf('=');
                // Entries with no '=' or an empty name are skipped.
                if (index > 0)
                    cookies[pair.Substring(0, index)] = pair.Substring(index + 1);
            }
        }

        private static string serverOf(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.Authority : url;
        }

        #endregion
    }
}

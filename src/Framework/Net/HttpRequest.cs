/*
 * Holds one game-server request: a fixed URL plus mutable form, callback and option flags that
 * filters can read or change before sending.
 */
using System;
using UnityEngine;

namespace Galletor.Hunter.Framework.Net
{
    /// <summary>
    /// 一次游戏服务器请求：地址、表单（null 为 GET）、回调和处理方式
    /// </summary>
    public class HttpRequest
    {
        public HttpRequest(string url)
        {
            if (url == null)
                throw new ArgumentNullException("url");

            this.Url = url;
            // Errors go to the filters by default unless a caller turns this off.
            this.FilterError = true;
        }

        public string Url { get; private set; }

        public WWWForm Form { get; set; }

        public Action<GameResponse> Callback { get; set; }

        /// <summary>后台请求：不显示等待转圈</summary>
        public bool IsInBackground { get; set; }

        /// <summary>出错的应答由过滤器处理掉，不交给回调</summary>
        public bool FilterError { get; set; }

        /// <summary>等待应答期间锁住输入</summary>
        public bool IsHub { get; set; }
    }
}

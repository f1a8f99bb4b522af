// Stand-in for the Unity engine (UnityEngine.WWW): a real HTTP request (HttpClient) or a local file read;
// frames go on while it runs and a coroutine yielding it waits until it is done: done from the frame after the one that
// sent it (that frame waits for the answer), never sooner, so a run does not hang on how fast the answer came.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient();

        private readonly string m_Url;
        private readonly Task m_Task;
        private readonly int m_Frame = PlayerLoop.frameCount;
        private byte[] m_Bytes;
        private string m_Error;
        private AssetBundle m_AssetBundle;
        private readonly Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();

        /// <summary>GET.</summary>
        public WWW(string url) : this(url, null, null)
        {
        }

        /// <summary>POST of the form's fields.</summary>
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        /// <summary>POST of the raw body with the given headers.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            m_Task = Task.Run(() => Fetch(postData, headers));
            PlayerLoop.AddRequest(m_Task);
        }

        /// <summary>No cache here: a plain download.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        private async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (!m_Url.Contains("://") || m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    m_Bytes = File.ReadAllBytes(m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(m_Url).LocalPath : m_Url);
                    return;
                }
                using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, m_Url))
                {
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                    }
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> h in headers)
                        {
                            if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
                            {
                                request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                            }
                            else
                            {
                                request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                        }
                    }
                    using (HttpResponseMessage response = await s_Client.SendAsync(request).ConfigureAwait(false))
                    {
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                        {
                            m_ResponseHeaders[h.Key.ToUpperInvariant()] = string.Join("\n", h.Value);
                        }
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
                        {
                            m_ResponseHeaders[h.Key.ToUpperInvariant()] = string.Join("\n", h.Value);
                        }
                        m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode)
                        {
                            m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
                m_Bytes = new byte[0];
            }
        }

        public string url
        {
            get { return m_Url; }
        }

        /// <summary>The response's headers, names in upper case as Unity gives them; repeated headers joined by newlines.</summary>
        public Dictionary<string, string> responseHeaders
        {
            get
            {
                Ready();
                return m_ResponseHeaders;
            }
        }

        public bool isDone
        {
            get { return PlayerLoop.frameCount > m_Frame && m_Task.IsCompleted; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        /// <summary>null on success, as in Unity; else the status or the failure.</summary>
        public string error
        {
            get { return isDone ? m_Error : null; }
        }

        public byte[] bytes
        {
            get
            {
                Ready();
                return m_Bytes;
            }
        }

        public string text
        {
            get
            {
                Ready();
                using (StreamReader reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>A downloaded bundle is missing art: a placeholder bundle holding the downloaded body; null when the download failed.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                Ready();
                if (m_AssetBundle == null && m_Error == null)
                {
                    m_AssetBundle = AssetBundle.Placeholder(m_Url.Split('?')[0]);
                    m_AssetBundle.Body = m_Bytes;
                }
                return m_AssetBundle;
            }
        }

        private void Ready()
        {
            if (!isDone)
            {
                throw new UnityException("WWW is not finished downloading yet");
            }
        }

        public void Dispose()
        {
        }
    }
}

/*
 * Finds the first IPv4 address DNS gives for this machine's host name, and caches it on the first
 * read of IPAdd.
 */
using System.Net;
using System.Net.Sockets;
using Galletor.Framework.Log;

namespace Galletor.Hunter.View
{
    /// <summary>
    /// 本机的 IPv4 地址（聊天数据里附带）
    /// </summary>
    public class SearchIpAddress
    {
        private string mIPAdd;

        public string IPAdd
        {
            get
            {
                // A failed lookup caches an empty string, which is not null, so the search runs at
                // most once per instance.
                if (mIPAdd == null)
                {
                    mIPAdd = search();
                }
                return mIPAdd;
            }
        }

        private static string search()
        {
            try
            {
                foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return address.ToString();
                    }
                }
            }
            catch (SocketException e)
            {
                // A DNS error is logged and treated the same as finding no IPv4 address.
                MLogger.LogWarning("SearchIpAddress: " + e.Message);
            }
            return string.Empty;
        }
    }
}

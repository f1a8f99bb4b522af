/*
 * Wraps one account-server reply. Parse maps the JSON text through SppResult into code, message
 * and data, and any parse failure becomes a Fail response carrying the raw text. isError treats
 * every nonzero code as failure. get maps data to a requested type, or returns the default value
 * when there is no data.
 */
using LitJson;
using Galletor.Hunter.Model.VO;

namespace Galletor.Hunter.Model.Spp
{
    /// <summary>
    /// 账号服务器(Spp)的一次返回：{"retcode":0,"message":"","data":{...}}
    /// </summary>
    public class SppResponse
    {
        /// <summary>
        /// 返回码，0 为成功
        /// </summary>
        public int code;
        public string msg;
        public JsonData data;

        public bool isError()
        {
            return code != 0;
        }

        public T get<T>()
        {
            if (data == null)
            {
                // With no data, the caller gets default(T), such as null for a class.
                return default(T);
            }
            return data.GetType<T>();
        }

        /// <summary>
        /// 解析服务器返回的文本
        /// </summary>
        public static SppResponse Parse(string text)
        {
            SppResult result = null;
            try
            {
                result = JsonMapper.ToObject<SppResult>(text);
            }
            catch (System.Exception)
            {
            }
            // Mapper exceptions are swallowed above. A null result then goes to Fail with the raw
            // text as the message.
            if (result == null)
            {
                return Fail(text);
            }
            return new SppResponse { code = result.retcode, msg = result.message, data = result.data };
        }

        /// <summary>
        /// 网络或解析失败
        /// </summary>
        public static SppResponse Fail(string message)
        {
            // Code -1 is nonzero, so isError is true. Data stays null, so get returns default.
            return new SppResponse { code = -1, msg = message };
        }
    }
}

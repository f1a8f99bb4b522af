/*
 * Turns server reply text into a GameResponse whose Status decides success. A non-zero Status
 * means failure. Unparseable or non-object text, and transport failures passed to Failed, become
 * error responses carrying only Status 1 and a message, with data and system left null.
 */
using System;
using LitJson;

namespace Galletor.Hunter.Framework.Net
{
    /// <summary>
    /// 游戏服务器的应答，JSON：
    /// {"status":0,"code":0,"msg":"","ct":1700000000,"data":{...},"system":{...}}
    /// status 0 为成功，非 0 为出错（1 一般错误，其他值见 StatusCode）；没有 status 时 code 非 0 即出错；
    /// code 为错误码，msg 为给玩家看的提示，ct 为服务器时间（秒），data 为结果，system 为系统通知（按键交给 ISystemHandler）
    /// </summary>
    public class GameResponse
    {
        /// <summary>网络或解析失败时的 status</summary>
        public const int ErrorStatus = 1;

        /// <summary>
        /// Zero means success and any other value means failure; IsError reads only this field.
        /// </summary>
        public int Status;
        public int code;
        public string msg;
        public int ct;
        public JsonData data;
        public JsonData system;

        public JsonData Data
        {
            get { return this.data; }
        }

        public bool IsError
        {
            get { return this.Status != 0; }
        }

        /// <summary>解析应答文本；不是 JSON 对象时为出错应答</summary>
        public static GameResponse Parse(string text)
        {
            JsonData json;
            try
            {
                // Parse exceptions are turned into a failed response, so callers always get an
                // object back.
                json = JsonMapper.ToObject(text);
            }
            catch (Exception e)
            {
                return Failed("Bad response: " + e.Message);
            }
            // A JSON array or scalar is also rejected, because the field lookups below need an
            // object.
            if (json == null || !json.IsObject)
            {
                return Failed("Bad response: " + text);
            }

            var response = new GameResponse();
            response.code = json["code"];
            // An explicit status wins; otherwise it is derived from code. For example, no status
            // with code 5 gives Status 1, and no status with code 0 gives 0.
            response.Status = json["status"] != null ? (int)json["status"] : (response.code != 0 ? ErrorStatus : 0);
            response.msg = json["msg"] != null ? json["msg"].ToString() : string.Empty;
            response.ct = json["ct"];
            response.data = json["data"];
            response.system = json["system"];
            return response;
        }

        /// <summary>没有得到服务器应答（网络错误等）</summary>
        public static GameResponse Failed(string message)
        {
            // Only Status and msg are set; code, ct, data and system keep their defaults.
            var response = new GameResponse();
            response.Status = ErrorStatus;
            response.msg = message;
            return response;
        }
    }
}

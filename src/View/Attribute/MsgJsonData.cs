/*
 * Builds the JSON strings sent for chat messages, routing both text and voice through one shared
 * static NormalChatData. Text goes straight into SetInfo and is serialized with type 1. Voice
 * first becomes a small JSON object of address, file name and length, which is stored as the
 * content and serialized with type 2. Since the instance is shared, each SetInfo must be followed
 * directly by its GetJson.
 */
using System.Text;
using Galletor.Hunter.Model.MainInterFace;

namespace Galletor.Hunter.View.Attribute
{
    public class MsgJsonData
    {
        private static NormalChatData ChatData = new NormalChatData();

        /// <summary>
        /// 聊天内容发送
        /// </summary>
        /// <param name="content">聊天内容</param>
        /// <returns></returns>
        public static string GetJsonString(string content)
        {
            ChatData.SetInfo(content);
            return ChatData.GetJson(1);
        }

        /// <summary>
        /// 语音聊天内容发送
        /// </summary>
        /// <param name="url">语音地址</param>
        /// <param name="FileName">文件名</param>
        /// <param name="len">时长</param>
        /// <returns></returns>
        public static string GetVoiceJson(string url, string FileName, int len)
        {
            // Length is written as a quoted string, so len 12 gives "Length":"12"; a null url or
            // name is concatenated as an empty value.
            string Str = "{\"Address\":\"" + EscapeJson(url) + "\",";
            Str += "\"FileName\":\"" + EscapeJson(FileName) + "\",";
            Str += "\"Length\":\"" + len + "\"}";

            // The inner JSON also passes the sensitive-word filter and is escaped again by
            // GetJson, so it arrives as one string value under Content.
            ChatData.SetInfo(Str);
            return ChatData.GetJson(2);
        }

        private static string EscapeJson(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }
    }
}

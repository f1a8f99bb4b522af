// Stand-in for the allSdk platform SDK: what the Android platform classes (Android456, AndroidOppo ...) share.
// Each keeps the parameters the game sets and says which fields its sign-in message carries.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace allSdk
{
    public abstract class AndroidPlatform : IPlatform
    {
        private readonly PlatformNameEnum mName;
        private readonly string[] mLoginFields;
        private readonly Dictionary<string, object[]> mParameters = new Dictionary<string, object[]>();

        // loginFields: "字段=类型", 类型为 id, name, time, token, app (init 的第一个参数), 其他为原样的值
        protected AndroidPlatform(PlatformNameEnum name, params string[] loginFields)
        {
            mName = name;
            mLoginFields = loginFields;
        }

        public PlatformNameEnum PlatformName
        {
            get { return mName; }
        }

        public string PayOrderId { get; private set; }

        public string PayProductId { get; private set; }

        public object[] PayParameters
        {
            get { return GetParameters("pay"); }
        }

        // 发给 SDK 的最后一条消息
        public string LastMessage { get; private set; }

        public object[] GetParameters(string kind)
        {
            object[] values;
            return mParameters.TryGetValue(kind, out values) ? values : null;
        }

        protected void SetParameters(string kind, params object[] values)
        {
            mParameters[kind] = values;
            AllSdkMain.instance().Log(mName + " " + kind + ": " + string.Join(",", values));
        }

        protected void SetPay(string orderId, string productId, params object[] values)
        {
            PayOrderId = orderId;
            PayProductId = productId;
            SetParameters("pay", values);
        }

        public void setSendMessageParameter(string message)
        {
            SetParameters("message", message);
        }

        public void sendMessageToSDK()
        {
            object[] message = GetParameters("message");
            LastMessage = message == null ? string.Empty : (string)message[0];
            AllSdkMain.instance().Log(mName + " message: " + LastMessage);
        }

        public string LoginMessage(string userId, string token)
        {
            JObject message = new JObject();
            foreach (string field in mLoginFields)
            {
                string[] parts = field.Split('=');
                switch (parts[1])
                {
                    case "id":
                        message[parts[0]] = userId;
                        break;
                    case "name":
                        message[parts[0]] = mName + "_" + userId;
                        break;
                    case "time":
                        message[parts[0]] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
                        break;
                    case "token":
                        message[parts[0]] = token;
                        break;
                    case "app":
                        object[] init = GetParameters("init");
                        message[parts[0]] = init == null || init.Length == 0 ? string.Empty : init[0].ToString();
                        break;
                    default:
                        message[parts[0]] = parts[1];
                        break;
                }
            }
            return message.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}

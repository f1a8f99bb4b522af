/*
 * Holds game, platform, version and server settings as static fields loaded from the Settings text
 * asset in Resources. The static constructor parses that asset with LitJson on the first access to
 * any member. SetServers can later replace the server addresses and also push them into the
 * framework config. If loading or parsing fails, the type initializer throws, and every later
 * access to UpgradeConfig fails as well.
 */
using LitJson;
using UnityEngine;

namespace Galletor.Hunter
{
    /// <summary>
    /// 游戏名、平台、版本和服务器地址: 读自随游戏发布的 Resources/Settings.json
    /// </summary>
    public static class UpgradeConfig
    {
        public const string SettingsName = "Settings";

        /// <summary>游戏名(决定账号服务器地址)</summary>
        public static string GameName;
        /// <summary>平台(PlatFormMode 的名字)</summary>
        public static string PlatForm;
        /// <summary>平台接入类名的后缀: Plat_ + PlatFormSdkLabel</summary>
        public static string PlatFormSdkLabel;
        public static string PlatFormId;
        public static string Lan;
        public static string AppVersion;
        public static string VersionBuild;
        public static bool IsDevelopment;

        /// <summary>游戏服务器根地址</summary>
        public static string HttpRoot;
        /// <summary>账号服务器(Spp)根地址</summary>
        public static string SppRoot;
        public static string ChatHost;
        public static int ChatPort;

        static UpgradeConfig()
        {
            JsonData data = JsonMapper.ToObject(Resources.Load<TextAsset>(SettingsName).text);
            GameName = data["GameName"].ToString();
            PlatForm = data["PlatForm"].ToString();
            PlatFormSdkLabel = data["PlatFormSdkLabel"].ToString();
            PlatFormId = data["PlatFormId"].ToString();
            Lan = data["Lan"].ToString();
            AppVersion = data["AppVersion"].ToString();
            VersionBuild = data["VersionBuild"].ToString();
            // There is no ToString here: the JsonData is converted directly, so the JSON value
            // must be a boolean. ChatPort below must likewise be a number.
            IsDevelopment = data["IsDevelopment"];
            HttpRoot = data["HttpRoot"].ToString();
            SppRoot = data["SppRoot"].ToString();
            ChatHost = data["ChatHost"].ToString();
            ChatPort = data["ChatPort"];
        }

        /// <summary>
        /// 启动游戏前改用别的服务器地址(覆盖设置文件里的地址)
        /// </summary>
        public static void SetServers(string httpRoot, string sppRoot, string chatHost, int chatPort)
        {
            // Calling this first runs the static constructor, so Settings must still load; the
            // values given here then replace the file's values. SppRoot is kept only in this
            // class, while the other three values are also copied into the framework config.
            HttpRoot = httpRoot;
            SppRoot = sppRoot;
            ChatHost = chatHost;
            ChatPort = chatPort;
            Framework.Config.Config.HTTPROOT = httpRoot;
            Framework.Config.Config.CHATHOST = chatHost;
            Framework.Config.Config.CHATPORT = chatPort;
        }
    }
}

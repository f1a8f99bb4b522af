using UnityEngine;

namespace Galletor.Hunter.Framework.Manager
{
    /// <summary>
    /// 资源文件的位置：安装包内（StreamingAssets）或下载更新的（persistentDataPath）
    /// </summary>
    public class BaseResourceManager
    {
        public const string AssetBundleExtension = ".unity3d";

        private const string I18NRoot = "I18N/";

        /// <summary>
        /// 资源文件的 file:// 地址
        /// </summary>
        /// <param name="isDownloaded">下载更新的资源（persistentDataPath），否则安装包内的（StreamingAssets）</param>
        /// <param name="isI18N">按语言版本取（I18N/语言/...）</param>
        /// <param name="isAssetBundle">资源包：路径小写并加包的扩展名</param>
        /// <param name="path">资源的相对路径</param>
        public static string GetStreamingAssetPath(bool isDownloaded, bool isI18N, bool isAssetBundle, string path)
        {
            // Language-specific resources live under I18N/<language>/; the root is joined before
            // lowercasing, so it is lowercased too.
            string relative = isI18N ? I18NRoot + UpgradeConfig.Lan + "/" + path : path;
            if (isAssetBundle)
                relative = relative.ToLower() + AssetBundleExtension;
            string root = isDownloaded ? Application.persistentDataPath : Application.streamingAssetsPath;
            return "file://" + root + "/" + relative;
        }
    }
}

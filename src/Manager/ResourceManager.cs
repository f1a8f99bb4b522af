namespace Galletor.Hunter.Manager
{
    /// <summary>
    /// 资源路径：带文字的图片按语言版本放在 I18N/语言/ 下
    /// </summary>
    public class ResourceManager
    {
        private const string I18NRoot = "I18N/";

        /// <summary>
        /// 取资源路径
        /// </summary>
        /// <param name="isAssetBundle">从 AssetBundle 加载：包名为小写路径</param>
        /// <param name="extensionName">按语言版本取（I18N/语言/...）</param>
        /// <param name="resourceName">Resources 下的相对路径</param>
        public static string GetPath(bool isAssetBundle, bool extensionName, string resourceName)
        {
            string path = resourceName;
            if (extensionName)
            {
                path = I18NRoot + UpgradeConfig.Lan + "/" + resourceName;
            }
            return isAssetBundle ? path.ToLower() : path;
        }

        /// <summary>
        /// 同上：TreasureAwardDialog 按这组参数名调用，ManorDetailDialog、ManorTeamCreateDialog 按上一组；一个签名容不下两组名字，故以 in 区分
        /// </summary>
        public static string GetPath(bool isCommon, bool isUiVersion, in string name)
        {
            return GetPath(isCommon, isUiVersion, (string)name);
        }
    }
}

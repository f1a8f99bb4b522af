/*
 * Tags for the root object of each UI layer; code finds these roots with GameObject.FindWithTag,
 * as TopMsgController does for TopMsgLayer.
 */
namespace Galletor.Hunter.Framework.Config
{
    /// <summary>
    /// 界面各层根节点的 tag
    /// </summary>
    public static class LayerTagNames
    {
        public const string SceneLayer = "SceneLayer";
        public const string HUDLayer = "HUDLayer";
        public const string DialogLayer = "DialogLayer";
        public const string NewHandLayer = "NewHandLayer";
        public const string TopMsgLayer = "TopMsgLayer";
    }
}

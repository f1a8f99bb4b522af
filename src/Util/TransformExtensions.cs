using UnityEngine;

namespace Galletor.Hunter.Util
{
    /// <summary>
    /// Transform 的扩展方法
    /// </summary>
    public static class TransformExtensions
    {
        /// <summary>
        /// 挂到 parent 下并归位（同 DisplayUtils.SetParentTo）
        /// </summary>
        public static void SetParentTo(this Transform child, Transform parent)
        {
            // Extension and static call sites share one reparenting behaviour.
            DisplayUtils.SetParentTo(child, parent);
        }
    }
}

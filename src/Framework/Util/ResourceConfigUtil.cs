/*
 * Classifies resources by a lowercase head string and checks that head against fixed lists to
 * decide caching and updating. For packages, the head is the file name before the first '_'. For
 * asset paths, it is the first directory.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Galletor.Hunter.Framework.Util
{
    /// <summary>
    /// 资源包按名字的头部分组（包的文件名里 '_' 前的部分，如 screencard_hero01 -> screencard）：
    /// 哪些包常驻内存、哪些随版本更新、哪些算大图
    /// </summary>
    public static class ResourceConfigUtil
    {
        /// <summary>常驻内存的包：公共界面资源、字体、着色器</summary>
        private static readonly string[] CacheHeads = { "common", "font", "shader" };

        /// <summary>只用安装包里的、不随版本更新的包</summary>
        private static readonly string[] BuiltinHeads = { "builtin" };

        /// <summary>大图（卡牌立绘）的包，内存紧时单独清理</summary>
        private static readonly string[] ScreenCardHeads = { "screencard" };

        public static IEnumerable<string> GetScreenCardHead()
        {
            return ScreenCardHeads;
        }

        /// <summary>包名（或路径）的头部分，没有 '_' 时为空串</summary>
        public static string GetAssetHead(string name)
        {
            if (string.IsNullOrEmpty(name))
                return string.Empty;

            string fileName = Path.GetFileNameWithoutExtension(name);
            int index = fileName.IndexOf('_');
            // A name with no '_', or one starting with '_', yields an empty head; for example,
            // "Font_Main.unity3d" gives "font".
            return index <= 0 ? string.Empty : fileName.Substring(0, index).ToLowerInvariant();
        }

        /// <summary>是否常驻内存；isPackage 为 false 时 name 是资源路径，按第一级目录判断</summary>
        public static bool NeedCacheSource(string name, bool isPackage)
        {
            return Array.IndexOf(CacheHeads, getHead(name, isPackage)) >= 0;
        }

        /// <summary>是否随版本更新（下载新包）</summary>
        public static bool NeedUpdateSource(string name, bool isPackage)
        {
            // Anything whose head is not builtin is updated, including names with an empty head.
            return Array.IndexOf(BuiltinHeads, getHead(name, isPackage)) < 0;
        }

        private static string getHead(string name, bool isPackage)
        {
            if (isPackage)
                return GetAssetHead(name);
            if (string.IsNullOrEmpty(name))
                return string.Empty;
            // For a path like "Shader/Toon", the head is "shader"; a path with no '/' uses the
            // whole name in lowercase.
            return name.Split('/')[0].ToLowerInvariant();
        }
    }
}

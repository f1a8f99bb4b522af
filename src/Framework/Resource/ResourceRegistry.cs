/*
 * Parses registry text into a package list and answers version lookups by name. Each Initialize
 * call replaces the whole list.
 */
using System;
using System.Collections.Generic;

namespace Galletor.Hunter.Framework.Resource
{
    /// <summary>
    /// 资源注册表：每行一个包 "包名,版本"（包名为相对 PackageRoot 的路径），空行和 # 开头的行忽略
    /// </summary>
    public class ResourceRegistry
    {
        private readonly List<ResourcePackage> mPackages = new List<ResourcePackage>();

        public IEnumerable<ResourcePackage> Packages
        {
            get { return this.mPackages; }
        }

        public void Initialize(string text)
        {
            this.mPackages.Clear();
            if (string.IsNullOrEmpty(text))
                return;

            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                // Lines are trimmed first, so a trailing \r or leading spaces don't hide an empty
                // line or a # comment.
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;

                string[] parts = line.Split(',');
                int version;
                // Lines without a comma, or with a non-integer version, are skipped silently. For
                // example, "ui/common_a, 3" gives name "ui/common_a" and version 3; fields after
                // the second are ignored.
                if (parts.Length < 2 || !int.TryParse(parts[1].Trim(), out version))
                    continue;

                this.mPackages.Add(new ResourcePackage(parts[0].Trim(), version));
            }
        }

        public bool TryGetVersionByPackageName(string name, out int version)
        {
            foreach (ResourcePackage package in this.mPackages)
            {
                // Matches the full registry name case-insensitively and returns the first hit; -1
                // with false means not found.
                if (string.Equals(package.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    version = package.Version;
                    return true;
                }
            }
            version = -1;
            return false;
        }
    }
}

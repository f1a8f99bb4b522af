/*
 * One registry package and its download. Update is a coroutine that marks the package Updating,
 * fetches the bundle under PackageRoot through Unity's cache keyed by Version, and then keeps the
 * bundle in memory or unloads it, depending on the name's head. Both success and failure end by
 * calling ResourceSystem.updateSuccess, and Status tells which it was. Unload releases a kept
 * bundle.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Util;

namespace Galletor.Hunter.Framework.Resource
{
    /// <summary>
    /// 注册表里的一个资源包：Update() 从 PackageRoot 下载它，需要常驻的包留着内容（ResourceContent），
    /// 完成后交回 ResourceSystem.updateSuccess
    /// </summary>
    public class ResourcePackage
    {
        /// <summary>下载失败后等多久再报告（ResourceSystem 会重试）</summary>
        private const float RetryDelay = 1f;

        public ResourcePackage(string name, int version)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            this.Name = name;
            this.Version = version;
            this.Status = ResourceStatus.Unchecked;
        }

        /// <summary>注册表里的名字：相对 PackageRoot 的路径</summary>
        public string Name { get; private set; }

        /// <summary>包的文件名（不含目录和扩展名）</summary>
        public string PackageName
        {
            get { return Path.GetFileNameWithoutExtension(this.Name); }
        }

        public int Version { get; private set; }

        public ResourceStatus Status { get; private set; }

        /// <summary>常驻内存的包内容（AssetBundle）</summary>
        public UnityEngine.Object ResourceContent { get; private set; }

        public IEnumerator Update()
        {
            this.Status = ResourceStatus.Updating;
            // Name is resolved relative to PackageRoot with Uri, so it becomes a URL under that
            // root.
            string url = new Uri(ResourceSystem.Instance.Config.PackageRoot, this.Name).ToString();
            WWW www = WWW.LoadFromCacheOrDownload(url, this.Version);
            yield return www;

            // An error or a missing bundle counts as failure, and the RetryDelay wait comes before
            // reporting.
            AssetBundle bundle = string.IsNullOrEmpty(www.error) ? www.assetBundle : null;
            if (bundle == null)
            {
                this.Status = ResourceStatus.Failed;
                MLogger.LogWarning("Updating package " + url + " failed " + www.error);
                yield return new WaitForSeconds(RetryDelay);
            }
            else
            {
                // Only bundles whose head is in the cached group stay loaded. Others are unloaded
                // with false, which keeps any assets already loaded from them.
                if (ResourceConfigUtil.NeedCacheSource(this.Name, true))
                    this.ResourceContent = bundle;
                else
                    bundle.Unload(false);
                this.Status = ResourceStatus.UpToDate;
            }
            ResourceSystem.Instance.updateSuccess(this);
        }

        public void Unload()
        {
            AssetBundle bundle = this.ResourceContent as AssetBundle;
            // Unload(true) also destroys the assets loaded from the bundle.
            if (bundle != null)
                bundle.Unload(true);
            this.ResourceContent = null;
        }
    }
}

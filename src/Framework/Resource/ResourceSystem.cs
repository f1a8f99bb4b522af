/*
 * Loads assets and keeps the downloadable package set in step with a remote registry, as a scene
 * singleton driven by coroutines. Initialize supplies the config. BeginUpdate downloads the
 * registry bundle, builds mRegistry from its text, and starts an update coroutine for each package
 * that SourceNeedUpdate flags; the others are counted as done straight away. updateSuccess counts
 * finished packages and, once the count reaches the package total, saves the registry text so the
 * next run compares against it through localDynamicRegistry. BeginLoad serves paths under
 * ACTIVEROOT from downloaded bundles cached per path, and other paths from Resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Manager;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Framework.Util;
namespace Galletor.Hunter.Framework.Resource
{
    [SingletonMono(Hierarchy = "Framework")]
    public class ResourceSystem : MonoBehaviour
    {
        public ResourceSystem()
        {
        }

        private string TempVersionConfig;
        /// <summary>
        /// Packages grouped by the head name ResourceConfigUtil gives them, so a whole group, such
        /// as the screen card heads, can be unloaded together.
        /// </summary>
        private Dictionary<string, List<ResourcePackage>> CacheDictionary = new Dictionary<string, List<ResourcePackage>>();
        /// <summary>
        /// Bundles fetched for ACTIVEROOT paths, keyed by the full requested path and kept loaded
        /// until clearCacheAssetBundle unloads them.
        /// </summary>
        private Dictionary<string, AssetBundle> ActiveCacheDictionary = new Dictionary<string, AssetBundle>();
        public ResourceSystemConfig Config
        {
            get;
            private set;
        }

        public static ResourceSystem Instance
        {
            get { return SingletonMono.GetInstance<ResourceSystem>(); }
        }

        /// <summary>
        /// Fraction of registry packages counted as done; with no packages it reports 0 instead of
        /// dividing by zero. With 10 packages and mCounter at 4 it returns 0.4.
        /// </summary>
        public float Progress
        {
            get
            {
                int total = this.mRegistry.Packages.Count();
                if (total == 0)
                    return 0;

                return (float)this.mCounter / total;
            }
        }

        public ResourceStatus Status
        {
            get;
            private set;
        }
        public void BeginLoad<T>(string path, Action<T> callback) where T : UnityEngine.Object
        {
            this.StartCoroutine(this.load<T>(path, callback));
        }

        /// <summary>
        /// needUpdate true forces a fresh registry download and a version comparison; false only
        /// loads the registry if none is held yet.
        /// </summary>
        public void BeginUpdate(bool needUpdate)
        {
            this.StartCoroutine(update(needUpdate));
        }

        private ResourceRegistry mRegistry;
        private ResourceRegistry localRegistryTemp;
        private ResourceRegistry localDynamicRegistryTemp;
        private int mCounter;

        private readonly string registryPath = "registry/registry";

        /// <summary>
        /// Storage name shared by updateSuccess, which writes the registry text under it, and
        /// localDynamicRegistry, which reads it back.
        /// </summary>
        private readonly string versionName = "LOCAL_ASSETVERSION";

        /// <summary>
        /// Must run before BeginUpdate, since update reads RegistryUri and UpdateMode from Config.
        /// </summary>
        public void Initialize(ResourceSystemConfig config)
        {
            if (config == null)
                throw new ArgumentNullException("config");

            this.Config = config;
        }

        

        private IEnumerator load<T>(string path, Action<T> callback)
             where T : UnityEngine.Object
        {
            Type type = typeof(T);
            // Paths under ACTIVEROOT come from downloaded bundles; ACTIVEROOT is assigned by
            // ResourceSystemConfig.CdnRoot, and the check is skipped while it is empty.
            if (!string.IsNullOrEmpty(Framework.Config.Config.ACTIVEROOT) && path.StartsWith(Framework.Config.Config.ACTIVEROOT))
            {
                //资源bundle
                string assetName = path.Replace(Framework.Config.Config.ACTIVEROOT, "Assets/Resources/");
                // The name inside the bundle is the path mapped under Assets/Resources/ with its
                // last six characters cut, so ACTIVEROOT + "ui/panel.bytes" becomes
                // "Assets/Resources/ui/panel".
                assetName = assetName.Substring(0, assetName.Length - 6);
                AssetBundle packageAsset;
                ActiveCacheDictionary.TryGetValue(path, out packageAsset);
                if (packageAsset == null)
                {
                    // Version 1 is passed every time, so Unity's bundle cache hands back an
                    // earlier download of the same URL instead of fetching it again.
                    WWW bw = WWW.LoadFromCacheOrDownload(path, 1);
                    yield return bw;
                    // On a download error nothing is cached and the callback below receives null,
                    // so a later call for the same path tries the download again.
                    if (string.IsNullOrEmpty(bw.error))
                    {
                        packageAsset = bw.assetBundle;
                        ActiveCacheDictionary.Add(path, packageAsset);
                    }
                }
                if (packageAsset != null)
                {
                    UnityEngine.Object asset = packageAsset.LoadAsset(assetName, type);
                    if (callback != null)
                        callback((T)asset);
                }
                else
                {
                    if (callback != null)
                        callback((T)null);
                }
                yield break;
            }
            //读取动态加载的资源

            bool isDynamic = false;
            // Paths starting with Dynamic end the coroutine without loading anything or calling
            // the callback.
            if (!string.IsNullOrEmpty(path) && (path.StartsWith("Dynamic")))
            {
                isDynamic = true;
            }

            if (isDynamic)
            {
                yield break;
            }
            else
            {
                this.loadFromLocal<T>(path, callback);
            }

        }

        /// <summary>
        /// ALL empties both caches, the active bundles through a recursive call, and also unloads
        /// and clears NeedUnloadAssetBundles. Active_AssetBundle unloads only bundles from
        /// ACTIVEROOT loads. ScreenCard unloads only the package groups whose heads
        /// ResourceConfigUtil.GetScreenCardHead lists.
        /// </summary>
        public void clearCacheAssetBundle(ResourceCacheType type)
        {
            switch (type)
            {
                case ResourceCacheType.ALL:
                    {
                        foreach (List<ResourcePackage> packages in CacheDictionary.Values)
                        {
                            foreach (ResourcePackage package in packages)
                            {
                                package.Unload();
                            }
                            packages.Clear();
                        }
                        CacheDictionary.Clear();

                        clearCacheAssetBundle(ResourceCacheType.Active_AssetBundle);

                        this.NeedUnloadAssetBundles.ForEach(item => item.Unload(true));
                        this.NeedUnloadAssetBundles.Clear();
                        break;
                    }
                case ResourceCacheType.Active_AssetBundle:
                    {
                        foreach (AssetBundle asset in ActiveCacheDictionary.Values)
                        {
                            asset.Unload(true);
                        }
                        ActiveCacheDictionary.Clear();
                        break;
                    }
                case ResourceCacheType.ScreenCard:
                    {
                        foreach (string headStr in ResourceConfigUtil.GetScreenCardHead())
                        {
                            List<ResourcePackage> packages;
                            CacheDictionary.TryGetValue(headStr, out packages);
                            if (packages != null)
                            {
                                foreach (ResourcePackage package in packages)
                                {
                                    package.Unload();
                                }
                                packages.Clear();
                                CacheDictionary.Remove(headStr);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Bundles opened by other loaders (LoadUITask adds each one it opens); only
        /// clearCacheAssetBundle(ALL) releases them.
        /// </summary>
        public List<AssetBundle> NeedUnloadAssetBundles = new List<AssetBundle>();

        /// <summary>
        /// A package that NeedCacheSource rejects is filed under its head so a later group unload
        /// can find it; the remove-then-add pair stores the same list with the package appended. A
        /// package with an empty head is not tracked.
        /// </summary>
        private void loadSuccess<T>(string path, T asset, ResourcePackage package, Action<T> callback) where T : UnityEngine.Object
        {
            if (!ResourceConfigUtil.NeedCacheSource(package.PackageName, true))
            {
                string head = ResourceConfigUtil.GetAssetHead(package.PackageName);
                if (!head.Equals(string.Empty))
                {
                    List<ResourcePackage> packages;
                    CacheDictionary.TryGetValue(head, out packages);
                    if (packages == null)
                    {
                        packages = new List<ResourcePackage>();
                    }
                    else
                    {
                        CacheDictionary.Remove(head);
                    }
                    packages.Add(package);
                    CacheDictionary.Add(head, packages);
                }

            }
            callback(asset);
        }


        IEnumerator update(bool needUpdate)
        {
            this.Status = ResourceStatus.Unchecked;
            // The registry is reloaded when an update is forced or none is loaded yet, and every
            // cached bundle is unloaded before the download.
            if (needUpdate || (!needUpdate && mRegistry == null))
            {
                clearCacheAssetBundle(ResourceCacheType.ALL);
                if (this.mRegistry == null)
                {
                    this.mRegistry = new ResourceRegistry();
                }
                // A failed request and a response that holds no bundle both set Status to Failed.
                WWW www = new WWW(this.Config.RegistryUri.ToString());
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    this.Status = ResourceStatus.Failed;
                    Debug.Log("Loading " + this.Config.RegistryUri + " failed " + www.error);
                }
                else
                {
                    AssetBundle bundle = www.assetBundle;
                    if (bundle == null)
                    {
                        this.Status = ResourceStatus.Failed;
                        Debug.Log("Loading " + this.Config.RegistryUri + " failed " + www.error);
                    }
                    else
                    {
                        TextAsset assets = bundle.LoadAsset("registry", typeof(TextAsset)) as TextAsset;
                        if (assets == null)
                        {
                            Debug.LogError("Loading " + Config.RegistryUri + " failed registry.txt doesn't exist");

                            this.Status = ResourceStatus.Failed;
                        }
                        else
                        {
                            // The text is kept so updateSuccess can save it only after all
                            // packages finish; the registry bundle is then unloaded together with
                            // its assets.
                            TempVersionConfig = assets.text;
                             this.mRegistry.Initialize(TempVersionConfig);
                            bundle.Unload(true);
                            Debug.Log("资源配置文件初始化完成！");
                        }
                    }
                }
                // Reading both properties forces the lazy loading of the built-in and saved
                // registries before any package is checked.
                if (localDynamicRegistry != null && localRegistry != null)
                {
                    Debug.Log("本地版本初始化完成！");
                }

            }

            // Without a forced update, Status goes back to Unchecked even after a failed registry
            // download, so the package checks still run against whatever mRegistry holds; OFFLINE
            // mode then skips them all.
            if (!needUpdate)
            {
                this.Status = ResourceStatus.Unchecked;
            }
            if (this.Config.UpdateMode == UpdateMode.OFFLINE)
                this.Status = ResourceStatus.UpToDate;
            if (this.Status == ResourceStatus.Unchecked)
            {
                this.mCounter = 0;
                // Packages that need nothing count toward Progress at once; the rest count only
                // when updateSuccess finds them UpToDate.
                foreach (ResourcePackage package in this.mRegistry.Packages)
                {
                    if (!SourceNeedUpdate(package.Name, needUpdate, package.ResourceContent, package.Version))
                    {
                        this.mCounter++;
                        continue;
                    }
                    this.StartCoroutine(package.Update());
                }
            }
        }
        /// <summary>
        /// A package that is not UpToDate has its Update coroutine restarted, with no retry limit.
        /// Once the counted total reaches the package count, the registry text is saved.
        /// </summary>
        public void updateSuccess(ResourcePackage package)
        {
            if (package.Status != ResourceStatus.UpToDate)
            {
                this.StartCoroutine(package.Update());
                return;
            }

            this.mCounter++;
            if (this.Progress >= 1)
            {
                SFile.file_write_contents(versionName, TempVersionConfig);
            }
        }

        /// <summary>
        /// Without a forced update, a package is fetched only if it must be cached and has no
        /// content yet. With one, packages that NeedUpdateSource rejects are skipped; the others
        /// are fetched when the saved registry lacks them or lists another version (saved 3,
        /// registry 4 gives true). Equal versions fall back to the cache-and-no-content test.
        /// </summary>
        bool SourceNeedUpdate(string packagename, bool needUpdate, UnityEngine.Object ResourceContent, int packageVersion)
        {
            bool resutl = false;
            
            if (!needUpdate)
            {
                if (ResourceConfigUtil.NeedCacheSource(packagename, true) && ResourceContent == null)
                {
                    resutl = true;
                }
            }
            else if (ResourceConfigUtil.NeedUpdateSource(packagename, true))
            {
                int version = -1;
                if (localDynamicRegistry.TryGetVersionByPackageName(packagename, out version))
                {
                    if (version == packageVersion)
                    {
                        if (ResourceConfigUtil.NeedCacheSource(packagename, true) && ResourceContent == null)
                        {
                            resutl = true;
                        }
                        else
                        {
                            resutl = false;
                        }
                    }
                    else
                    {
                        resutl = true;
                    }
                }
                else
                {
                    resutl = true;
                }
            }
            return resutl;
        }

        /// <summary>
        /// Registry built into the app, read once from Resources; if the text asset is missing it
        /// stays an empty registry and is not read again.
        /// </summary>
        private ResourceRegistry localRegistry
        {
            get
            {
                if (localRegistryTemp == null)
                {
                    localRegistryTemp = new ResourceRegistry();

                    TextAsset textAssets = Resources.Load(registryPath) as TextAsset;
                    if (textAssets != null)
                    {
                        localRegistryTemp.Initialize(Encoding.UTF8.GetString(textAssets.bytes, 0, textAssets.bytes.Length));
                    }
                }
                return localRegistryTemp;
            }
        }

        /// <summary>
        /// Registry saved by the last complete update, read once through SFile. ToUpper leaves the
        /// already uppercase name unchanged, so it reads the file updateSuccess writes; with no
        /// file or empty text it stays uninitialized.
        /// </summary>
        private ResourceRegistry localDynamicRegistry
        {
            get
            {
                if (localDynamicRegistryTemp == null)
                {
                    localDynamicRegistryTemp = new ResourceRegistry();

                    if (SFile.check_file_exsit(versionName.ToUpper()))
                    {
                        string str = SFile.file_get_contents(versionName.ToUpper(), string.Empty);
                        if (!str.Equals(string.Empty))
                        {
                            localDynamicRegistryTemp.Initialize(str);
                        }
                    }

                }
                return localDynamicRegistryTemp;
            }
        }

        /// <summary>
        /// The bool conversion of UnityEngine.Object treats a missing asset as false, so the
        /// callback runs only when the asset is found; load ignores the returned flag.
        /// </summary>
        private bool loadFromLocal<T>(string path, Action<T> callback)
        where T : UnityEngine.Object
        {
            bool resutl = false;
            T variable = Resources.Load<T>(path);
            if (variable)
            {
                resutl = true;
                if (callback != null)
                    callback(variable);
            }
            return resutl;
        }
    }

}

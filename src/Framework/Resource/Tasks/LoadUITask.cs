/*
 * Loads a UI prefab from a bundle under streaming assets and hands it to every caller that asked
 * for the same path. Create keeps one task per path in a static list and queues callbacks on it.
 * Start loads the bundle synchronously, passes the asset to each queued callback, then clears the
 * queue so the task can be started again. Each opened bundle is listed in
 * ResourceSystem.NeedUnloadAssetBundles so it can be unloaded later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Manager;

namespace Galletor.Hunter.Framework.Resource.Tasks
{
    public class LoadUITask
    {
        private LoadUITask(string path, Action<UnityEngine.Object> callback)
        {
            this.Path = path;
            this.mCallbacks.Add(callback);
        }

        public string Path { get; private set; }

        /// <summary>
        /// Tasks are never removed from mTasks, so a later Create for the same path, even after a
        /// finished load, reuses that task and queues the callback on it.
        /// </summary>
        public static LoadUITask Create(string path, Action<UnityEngine.Object> callback)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            if (callback == null)
                throw new ArgumentNullException("callback");

            foreach (LoadUITask temp in mTasks)
            {
                if (temp.Path == path)
                {
                    temp.mCallbacks.Add(callback);
                    return temp;
                }
            }

            LoadUITask task = new LoadUITask(path, callback);
            mTasks.Add(task);
            return task;
        }

        /// <summary>
        /// The flag is set only while loadSync runs, so Start does nothing only when it is called
        /// from inside one of this task's callbacks.
        /// </summary>
        public void Start(MonoBehaviour host)
        {
            if (this.mIsStarted)
                return;
            this.mIsStarted = true;
            this.loadSync();
        }

        /// <summary>
        /// Coroutine variant: downloads the bundle with WWW, or goes straight to the callbacks when
        /// an asset is already cached. On a download error it logs and stops, leaving the callbacks
        /// queued and mIsStarted set.
        /// </summary>
        private IEnumerator load()
        {
            if (this.mCachedAsset == null)
            {
                string url = BaseResourceManager.GetStreamingAssetPath(false, false, true, Path);

                WWW www = new WWW(url);
                yield return www;
                if (www.error != null)
                {
                    MLogger.LogError(string.Format("LoadUI failed:url={0} error={1}", url, www.error));
                    yield break;
                }
                ResourceSystem.Instance.NeedUnloadAssetBundles.Add(www.assetBundle);
                string mainPath = Path.Split('/').Last();
                AssetBundleRequest request = www.assetBundle.LoadAssetAsync(mainPath, typeof(GameObject));
                yield return request;
                this.mCachedAsset = request.asset;
            }
            foreach (var callback in this.mCallbacks)
            {
                try
                {
                    callback(this.mCachedAsset);
                }
                catch (Exception ex)
                {
                    MLogger.LogError("LoadUITask callback failed -> " + ex);
                }
            }
            this.mCallbacks.Clear();
            this.mIsStarted = false;
        }
        private void loadSync()
        {
                string url = BaseResourceManager.GetStreamingAssetPath(false, false, true, Path);
                url = url.Substring(7);

            // The asset name is the last path segment, so "ui/main/Login" loads "Login".
            string mainPath = Path.Split('/').Last();
            AssetBundle assets = AssetBundle.LoadFromFile(url);
            ResourceSystem.Instance.NeedUnloadAssetBundles.Add(assets);
            this.mCachedAsset = assets.LoadAsset(mainPath);
            // Each callback runs in its own try block, so a throwing callback is logged and the
            // rest still receive the asset.
            foreach (var callback in this.mCallbacks)
            {
                try
                {
                    callback(this.mCachedAsset);
                }
                catch (Exception ex)
                {
                    MLogger.LogError("LoadUITask callback failed -> " + ex);
                }
            }
            this.mCallbacks.Clear();
            this.mIsStarted = false;
        }
        #region Static Fields

        private static readonly List<LoadUITask> mTasks = new List<LoadUITask>();

        #endregion

        #region Instance Fields

        private readonly List<Action<UnityEngine.Object>> mCallbacks = new List<Action<UnityEngine.Object>>();
        private UnityEngine.Object mCachedAsset;
        private bool mIsStarted;

        #endregion
    }
}

/*
 * Base class for UI views. Create<T> reads the prefab path from the type's RequirePrefab
 * attribute, loads the prefab through a LoadUITask, instantiates it and fills View or Error on the
 * returned request. Show, Hide and Dispose drive the lifecycle hooks and keep shown, started and
 * disposed flags. Disposal goes through one private path, reached by Dispose or by Unity
 * destroying the object, so OnDispose and the Disposed event run once. MonoViewController listens
 * to Disposed to drop its reference.
 */
using System;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Framework.Resource.Tasks;

namespace Galletor.Hunter.Framework
{
    /// <summary>
    /// 界面基类：由 Create&lt;T&gt;() 按 [RequirePrefab] 的路径加载预制体并实例化；
    /// Show/Hide/Dispose 对应 OnShow/OnHide/OnDispose（还显示着的界面释放时先 OnHide）；
    /// OnStart 只一次，在第一次 OnShow 之前（界面常是数据回来后才 Show，OnStart 要用到那些数据）
    /// </summary>
    public class MonoView : MonoBehaviour
    {
        #region Nested Types

        /// <summary>
        /// 创建界面的请求：加载完成后 IsDone，View 为实例化出的界面，失败时 Error 为原因
        /// </summary>
        public class CreateViewRequest<T> where T : MonoView
        {
            public CreateViewRequest(string path)
            {
                this.Path = path;
            }

            public string Path { get; private set; }

            public T View { get; internal set; }

            /// <summary>
            /// Set by Create's load callback; IsDone becomes true on success and on failure alike,
            /// so View or Error must be checked after it.
            /// </summary>
            public bool IsDone { get; internal set; }

            public string Error { get; internal set; }
        }

        #endregion

        #region Events

        public event Action Shown;

        public event EventHandler Disposed;

        #endregion

        #region Instance Fields

        private GameObject mCachedGameObject;
        private Transform mCachedTransform;
        /// <summary>
        /// mShown follows Show and Hide calls apart from the GameObject's active flag; mStarted
        /// guards the single OnStart call.
        /// </summary>
        private bool mShown;
        private bool mStarted;

        #endregion

        #region Instance Properties

        /// <summary>控制这个界面的控制器（MonoViewController）</summary>
        public object Controller { get; set; }

        public GameObject CachedGameObject
        {
            get
            {
                if (this.mCachedGameObject == null)
                    this.mCachedGameObject = this.gameObject;
                return this.mCachedGameObject;
            }
        }

        public Transform CachedTransform
        {
            get
            {
                if (this.mCachedTransform == null)
                    this.mCachedTransform = this.transform;
                return this.mCachedTransform;
            }
        }

        public bool IsDisposed { get; private set; }

        public bool IsDisposing { get; private set; }

        /// <summary>界面已 Show（没 Hide）且在层级里可见（自己和父节点都是激活的）；刚创建还没 Show 的界面不可见</summary>
        public bool IsVisible
        {
            // All three conditions must hold: not disposed, Show called since the last Hide, and
            // active in the hierarchy. A shown view under an inactive parent reads false.
            get { return !this.IsDisposed && this.mShown && this.CachedGameObject.activeInHierarchy; }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// 按 T 的 [RequirePrefab] 路径经 LoadUITask 加载预制体，实例化后取（没有就加上）T 组件
        /// </summary>
        public static CreateViewRequest<T> Create<T>() where T : MonoView
        {
            // Inherit is true, so a subclass without its own attribute uses its base class's path.
            var attribute = (RequirePrefabAttribute)System.Attribute.GetCustomAttribute(typeof(T), typeof(RequirePrefabAttribute), true);
            // Without a path, the request comes back already done with an error, and no load
            // starts.
            if (attribute == null || string.IsNullOrEmpty(attribute.Path))
            {
                var failed = new CreateViewRequest<T>(null);
                failed.Error = typeof(T).Name + " has no [RequirePrefab] path";
                failed.IsDone = true;
                MLogger.LogError(failed.Error);
                return failed;
            }

            var request = new CreateViewRequest<T>(attribute.Path);
            // Whether this callback has run by the time Create returns depends on LoadUITask; the
            // request is returned either way, and IsDone marks completion.
            LoadUITask task = LoadUITask.Create(attribute.Path, delegate(UnityEngine.Object asset)
            {
                GameObject prefab = asset as GameObject;
                if (prefab == null)
                {
                    request.Error = "Can't load view prefab at -> " + request.Path;
                    MLogger.LogError(request.Error);
                }
                else
                {
                    GameObject obj = UnityEngine.Object.Instantiate(prefab);
                    // A prefab without the component gets one added, so View is set on every
                    // successful load.
                    T view = obj.GetComponent<T>();
                    if (view == null)
                        view = obj.AddComponent<T>();
                    request.View = view;
                }
                request.IsDone = true;
            });
            task.Start(ResourceSystem.Instance);
            return request;
        }

        #endregion

        #region Public Methods

        public void Show()
        {
            // Show and Hide on a disposed view do nothing.
            if (this.IsDisposed)
                return;

            // The object is activated before the hooks, so OnStart and OnShow run on an active
            // hierarchy.
            this.CachedGameObject.SetActive(true);
            this.mShown = true;
            // OnStart runs only on the first Show, right before OnShow; a view that is created but
            // never shown never starts.
            if (!this.mStarted)
            {
                this.mStarted = true;
                this.OnStart();
            }
            this.OnShow();
            if (this.Shown != null)
                this.Shown();
        }

        public void Hide()
        {
            if (this.IsDisposed)
                return;

            this.CachedGameObject.SetActive(false);
            this.mShown = false;
            this.OnHide();
        }

        public void Dispose()
        {
            // Repeated calls, and calls re-entered from an OnDispose hook, return early.
            if (this.IsDisposed || this.IsDisposing)
                return;

            // State is torn down before Destroy, so the later OnDestroy sees IsDisposed and skips
            // a second pass.
            this.dispose();
            Destroy(this.CachedGameObject);
        }

        #endregion

        #region Unity Messages

        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        /// <summary>没经过 Dispose 就被销毁（如所在层被销毁）时也算释放</summary>
        protected virtual void OnDestroy()
        {
            // Covers Unity destroying the object without Dispose, so the hooks and the Disposed
            // event still run once.
            if (!this.IsDisposed && !this.IsDisposing)
                this.dispose();
        }

        #endregion

        #region Lifecycle Hooks

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnDispose()
        {
        }

        #endregion

        #region Methods

        private void dispose()
        {
            // IsDisposing blocks re-entry while hooks run. finally marks the view disposed even if
            // a hook throws, but the exception then skips the Disposed event.
            this.IsDisposing = true;
            try
            {
                // 还显示着（激活）的界面被释放时先隐藏：OnShow 里挂的事件在 OnHide 里摘掉
                if (this.mShown && this.CachedGameObject.activeSelf)
                {
                    this.mShown = false;
                    this.OnHide();
                }
                this.OnDispose();
            }
            finally
            {
                this.IsDisposing = false;
                this.IsDisposed = true;
            }
            // Raised after IsDisposed is set; MonoViewController.onViewDisposed uses it to clear
            // its field.
            if (this.Disposed != null)
                this.Disposed(this, EventArgs.Empty);
        }

        #endregion
    }

    /// <summary>
    /// MonoView&lt;T&gt;.Create() 同 MonoView.Create&lt;T&gt;()
    /// </summary>
    public static class MonoView<T> where T : MonoView
    {
        public static MonoView.CreateViewRequest<T> Create()
        {
            return MonoView.Create<T>();
        }
    }
}

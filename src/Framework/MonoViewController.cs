/*
 * Holds at most one view of type T. Reading View creates it on demand through CreateView. The
 * setter swaps views by unhooking and unbinding the old one, then hooking and binding the new one.
 * When the view disposes itself, the Disposed handler clears the field, so the next View read
 * builds a fresh view.
 */
using System;
using System.Collections;
using Object = UnityEngine.Object;

namespace Galletor.Hunter.Framework
{
    /// <summary>
    /// 界面控制器：第一次取 View 时用 CreateView() 创建并绑定（OnBind），界面被释放时解绑（OnUnbind）
    /// </summary>
    public class MonoViewController<T> where T : MonoView
    {
        private T mView;

        #region Instance Properties

        public T View
        {
            get
            {
                // A disposed view counts as absent, so reading View recreates it. If CreateView
                // returns null, for example when the prefab path is missing, View stays null.
                if (!this.IsViewAlive)
                    this.View = this.CreateView();
                return this.mView;
            }
            protected set
            {
                if (ReferenceEquals(this.mView, value))
                    return;

                T old = this.mView;
                // The field is cleared before OnUnbind, so code run from the unbind hook sees no
                // current view.
                this.mView = null;
                if (!ReferenceEquals(old, null))
                {
                    old.Disposed -= this.onViewDisposed;
                    this.OnUnbind(old);
                }

                this.mView = value;
                if (value != null)
                {
                    value.Disposed += this.onViewDisposed;
                    this.OnBind(value);
                }
            }
        }

        public bool IsViewAlive
        {
            get { return this.mView != null && !this.mView.IsDisposed; }
        }

        #endregion

        #region Public Methods

        public virtual void Show()
        {
            this.View.Show();
        }

        public virtual void Hide()
        {
            if (this.IsViewAlive)
                this.View.Hide();
        }

        #endregion

        #region Methods

        /// <summary>默认：按 T 的 [RequirePrefab] 创建界面</summary>
        protected virtual T CreateView()
        {
            MonoView.CreateViewRequest<T> request = MonoView.Create<T>();
            // Controller is set only when the view already exists at the time Create returns.
            if (request.View != null)
                request.View.Controller = this;
            return request.View;
        }

        /// <summary>异步创建界面，完成后回调；默认同 CreateView</summary>
        protected virtual IEnumerator CreateViewAsync(Action callback)
        {
            if (!this.IsViewAlive)
                this.View = this.CreateView();
            callback();
            yield break;
        }

        protected virtual void OnBind(T view)
        {
        }

        protected virtual void OnUnbind(T view)
        {
        }

        /// <summary>控制器里直接用的 UnityEngine.Object 静态方法</summary>
        protected static TObject FindObjectOfType<TObject>() where TObject : Object
        {
            return Object.FindObjectOfType<TObject>();
        }

        protected static Object Instantiate(Object original)
        {
            return Object.Instantiate(original);
        }

        protected static void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }

        private void onViewDisposed(object sender, EventArgs e)
        {
            // Only the current view's disposal clears the field; a disposal event from any other
            // view is ignored.
            if (ReferenceEquals(sender, this.mView))
                this.View = null;
        }

        #endregion
    }
}

/*
 * Base controller for full-screen views. It creates the view through MonoView, registers the
 * view's game object with UILayer and links the view back to this controller, either at once or
 * over several frames. On bind it subscribes OnViewShown to the view's Shown event and adds a
 * click sound to the view's buttons; on unbind it removes the Shown handler.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.UI;
using static Galletor.Hunter.Framework.MonoView;
using Galletor.Hunter.View;

using Object = UnityEngine.Object;


#endregion using

namespace Galletor.Hunter.Controller
{
    public class BasicSceneController<T> : MonoViewController<T>
        where T : SceneBase
    {
        public BasicSceneController()
        {
        }

        public virtual void Close()
        {
            if (View != null)
            {
                View.Close();
            }
        }

        #region Overrides of MonoViewController

        /// <summary>
        /// Synchronous path: uses request.View straight away and returns it to the caller without
        /// assigning View here.
        /// </summary>
        protected override T CreateView()
        {
            CreateViewRequest<T> request = MonoView.Create<T>();

            UILayer.Create(request.View.CachedGameObject);

            T view = request.View;
            view.Controller = this;

            return request.View;
        }

        /// <summary>
        /// Coroutine path. A view that is already alive skips loading. Otherwise it waits one frame
        /// at a time until the request is done, then registers and stores the view. A load error is
        /// only logged, and the callback still runs.
        /// </summary>
        protected override IEnumerator CreateViewAsync(Action callback)
        {
            // 如果View已经存在了，那么就不需要加载了
            if (IsViewAlive)
            {
                callback();
                yield break;
            }

            var request = MonoView.Create<T>();

            while (!request.IsDone) yield return null;

            UILayer.Create(request.View.CachedGameObject);

            var view = request.View;
            view.Controller = this;

            View = request.View;

            if (!string.IsNullOrEmpty(request.Error))
                Debug.LogError("Error->" + request.Error);

            callback();
        }

        //debug playsound when click a btn
        private void PlaySFX()
        {
            Button[] components = View.GetComponents<Button>();
            foreach (Button item in components)
                item.onClick.AddListener(delegate                                       
                                              {
                                                  AudioManager.Instance.PlayClick();
                                              });
            // includeInactive set to true also reaches buttons that are hidden at bind time.
            components = View.GetComponentsInChildren<Button>(true);
            foreach (Button item in components)
                item.onClick.AddListener(delegate
                                             {
                                                 AudioManager.Instance.PlayClick();
                                             });
        }

        /// <summary>
        /// Handlers are attached before the base bind runs.
        /// </summary>
        protected override void OnBind(T view)
        {
            view.Shown += OnViewShown;
            PlaySFX();
            base.OnBind(view);
        }

        protected virtual void OnHomeButtonClicked()
        {
            View.Home();
        }

        protected virtual void OnReturnButtonClicked()
        {
            View.Close();
        }

        protected override void OnUnbind(T view)
        {
            base.OnUnbind(view);
            view.Shown -= OnViewShown;
        }

        protected virtual void OnViewShown()
        {
        }

        #endregion Overrides of MonoViewController
    }
}

/*
 * Shows one shared loading overlay while any named request for it is open, and detaches it when
 * the last one closes. Show records a name and attaches the view to the top message layer only if
 * the view has no parent. close drops a name and detaches the view once no names remain, and clear
 * drops all names at once. The static instance looks up the tagged layer when the class is first
 * used, so that object must exist by then.
 */
using System.Collections.Generic;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.View.MainInterface;
using UnityEngine;
using Galletor.Hunter.Managers;
namespace Galletor.Hunter.Controller.Common
{
    public class LoadingViewController : ControllerBase<LoadingView>
    {
        private static readonly LoadingViewController mInstance = new LoadingViewController();

        public static LoadingViewController Instance
        {
            get { return mInstance; }
        }

        private Dictionary<string, bool> opens;

        private Transform container;
        public LoadingViewController()
        {
            opens = new Dictionary<string, bool>(20);
            container = GameObject.FindWithTag(LayerTagNames.TopMsgLayer).transform;
        }

        /// <summary>
        /// A name that is already open is ignored, so showing "default" twice and then closing it
        /// once hides the overlay.
        /// </summary>
        public void Show(string name = "default")
        {
            if (opens.ContainsKey(name))
                return;
            opens.Add(name, true);
            if (View.CachedTransform.parent == null)
                addViewToLayer();
        }

        private void addViewToLayer()
        {
            View.Show();
            View.CachedTransform.SetParent(container.transform);
            View.CachedTransform.localScale = Vector3.one;
            View.CachedTransform.localPosition = Vector3.zero;
            (View.CachedTransform as RectTransform).sizeDelta = Vector2.zero;
        }

        private void removeViewLayer()
        {
            View.Hide();
            View.CachedTransform.SetParent(null);

        }

        public void close(string name = "default")
        {
            if (opens.ContainsKey(name))
            {
                opens.Remove(name);
            }

            // This runs whenever the set is empty after removal, even if the given name was never
            // open.
            if (opens.Count == 0)
            {
                removeViewLayer();
            }
        }

        public void clear()
        {
            opens.Clear();
            removeViewLayer();
        }


        protected override LoadingView CreateView()
        {
            var req = Framework.MonoView.Create<LoadingView>();
            req.View.Controller = this;
            return req.View;
        }
    }
}

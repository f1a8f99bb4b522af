/*
 * Wraps one UI root object as a layer in UISystem's stack. Create instantiates or adopts the
 * object, fits it under the scene layer parent and registers it; Dispose raises Disposing,
 * unregisters the layer and destroys the object, and does all this only once.
 */
using System;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Config;

namespace Galletor.Hunter.Framework.UI
{
    public class UILayer
    {
        #region Constructors

        protected UILayer()
        {
        }

        protected UILayer(GameObject root)
        {
            this.Root = root;
        }



        #endregion

        #region Events

        public event Action<bool> Overlayed;

        public event EventHandler Disposing;

        #endregion

        #region Instance Properties

        public bool IsAlive
        {
            get { return this.Root != null; }
        }

        public GameObject Root
        {
            get;
            private set;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// IsDispose makes a second call do nothing. Disposing fires while Root still exists;
        /// UISystem.clear passes false and unloads unused assets once, after all its layers are
        /// gone.
        /// </summary>
        public void Dispose(bool unloadUnusedAssets = true)
        {
            if (this.IsDispose)
                return;

            this.IsDispose = true;

            if (this.Disposing != null)
                this.Disposing(this, EventArgs.Empty);

            UISystem.Instance.RemoveLayer(this);
            if (this.Root != null)
            {
                GameObject.DestroyImmediate(this.Root);
                this.Root = null;
                if (unloadUnusedAssets)
                {
                    Resources.UnloadUnusedAssets();
                }
            }
        }

        /// <summary>
        /// Logs and returns null when no prefab exists at the Resources path.
        /// </summary>
        public static UILayer Create(string path)
        {
            GameObject gameObject = Resources.Load<GameObject>(path);
            if (gameObject == null)
            {
                MLogger.LogError("Can't load layer prefab at -> " + path);
                return null;
            }
            return Create(GameObject.Instantiate(gameObject));
        }

        /// <summary>
        /// Needs an object tagged LayerTagNames.SceneLayer as parent. SetParent keeps the world
        /// position by default, so scale and local position are reset afterwards, and a zero
        /// sizeDelta makes a RectTransform exactly as large as its anchor area. AddLayer tells the
        /// previous top layer that it is now overlaid.
        /// </summary>
        public static UILayer Create(GameObject obj)
        {
            GameObject parent = GameObject.FindWithTag(LayerTagNames.SceneLayer);
            RectTransform rectTrans = obj.transform as RectTransform;
            obj.transform.SetParent(parent.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            if (rectTrans != null)
            {
                rectTrans.sizeDelta = Vector2.zero;
            }
            // Instantiate appends "(Clone)", so "Login(Clone)" is renamed "Login".
            if (obj.name.EndsWith("(Clone)", StringComparison.Ordinal))
                obj.name = obj.name.Substring(0, obj.name.Length - "(Clone)".Length);
            UILayer layer = new UILayer(obj);
            UISystem.Instance.AddLayer(layer);
            return layer;
        }

        public T GetComponent<T>() where T : UnityEngine.Component
        {
            if (this.Root == null)
                return null;

            return this.Root.GetComponent<T>();
        }

        /// <summary>
        /// Sends OnOverlay to every script on Root and its children, where DontRequireReceiver
        /// skips objects without the method, then raises Overlayed; does nothing once Root is gone.
        /// </summary>
        public void NotifyOverlay(bool isOverlayed)
        {
            if (this.Root == null)
                return;

            this.Root.BroadcastMessage("OnOverlay", isOverlayed, SendMessageOptions.DontRequireReceiver);

            if (this.Overlayed != null)
                this.Overlayed(isOverlayed);
        }

        public void Hide()
        {
            this.SetActive(false);
        }

        public void SetActive(bool isActive)
        {
            if (this.Root != null)
                this.Root.SetActive(isActive);
        }

        public void Show()
        {
            this.SetActive(true);
        }

        private bool IsDispose;
        #endregion
    }
}

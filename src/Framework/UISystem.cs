/*
 * Keeps the open UI layers as a stack in mLayers, with the last entry on top. Adding a layer tells
 * the current top that it is overlaid, and ActiveTopLayer shows the top and tells it that it is
 * uncovered. Home and Clear tear layers down, and UILayer.Dispose calls RemoveLayer, so a layer
 * leaves the stack however it is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.UI;

namespace Galletor.Hunter.Framework
{
    [SingletonMono(Hierarchy = "Framework")] 
    public class UISystem : MonoBehaviour
    {
        public UISystem()
        {
        }

        #region Static Properties

        public static UISystem Instance
        {
            get { return SingletonMono.GetInstance<UISystem>(); }
        }

        #endregion

        #region Instance Properties

        public IEnumerable<UILayer> Layers
        {
            get { return this.mLayers; }
        }

        public UILayer TopLayer
        {
            get { return this.mLayers.Count == 0 ? null : this.mLayers.Last(); }
        }

        #endregion

        #region Public Methods

        public void ActiveTopLayer()
        {
            if (this.mLayers.Count == 0)
                return;
            var layer = this.mLayers.Last();
            layer.Show();
            TopLayer.NotifyOverlay(false);
        }

        public void AddLayer(UILayer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }

            // A duplicate is ignored with a warning, so the top layer is not told twice that it is
            // overlaid.
            if (this.mLayers.Contains(layer))
            {
                MLogger.LogWarning("The layer is already in layer hierarchy.");
                return;
            }
            if (TopLayer != null)
                TopLayer.NotifyOverlay(true);
            this.mLayers.Add(layer);
        }

        /// <summary>
        /// 清空View层级
        /// </summary>
        public void Clear()
        {
            // The list is copied and emptied first, so the Dispose calls in clear find nothing to
            // remove and new layers can be added at once; the coroutine runs on M6Main.Instance.
            UILayer[] layers = this.mLayers.ToArray();
            this.mLayers.Clear();
            
                M6Main.Instance.StartCoroutine(clear(layers));
        }

        /// <summary>
        /// All layers are hidden in the same frame, then disposed one per frame without unloading
        /// assets each time, and UnloadUnusedAssets runs once at the end; five layers take six
        /// frames before that unload.
        /// </summary>
        private IEnumerator clear(UILayer[] layers)
        {
            for (int i = 0; i < layers.Length; ++i)
            {
                layers[i].SetActive(false);
            }

            for (int i = 0; i < layers.Length; ++i)
            {
                layers[i].Dispose(false);
                yield return null;
            }
            yield return null;
            Resources.UnloadUnusedAssets();
        }

        public int GetIndex(UILayer layer)
        {
            return this.mLayers.IndexOf(layer);
        }

        public UILayer GetLayer(GameObject root)
        {
            // SingleOrDefault throws if two layers share the same root; no match gives null.
            return this.mLayers.SingleOrDefault(l => l.Root == root);
        }

        public UILayer GetLayer(int index)
        {
            if (index < 0 || index >= this.mLayers.Count)
                return null;

            return this.mLayers[index];
        }

        /// <summary>
        /// Pops and disposes every layer except the bottom one. popLayer removes each layer first,
        /// so the RemoveLayer call inside Dispose finds nothing, and each Dispose also unloads
        /// unused assets.
        /// </summary>
        public void Home()
        {
            while (this.mLayers.Count > 1)
            {
                UILayer old = this.popLayer();
                old.Dispose();
            }

            this.ActiveTopLayer();
        }

        public bool RemoveLayer(UILayer layer)
        {
            if (layer == null)
                return false;

            return this.mLayers.Remove(layer);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Last throws on an empty list, so callers check the count first.
        /// </summary>
        private UILayer popLayer()
        {
            UILayer layer = this.mLayers.Last();
            this.mLayers.Remove(layer);
            return layer;
        }
        #endregion

        public void InactiveAllButLayer(GameObject gameObj)
        {
            foreach (UILayer temp in this.mLayers)
            {
                if (temp.Root != gameObj)
                {
                    temp.SetActive(false);
                }
            }
        }
        private readonly List<UILayer> mLayers = new List<UILayer>();
    }
}

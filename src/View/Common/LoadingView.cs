/*
 * Declares the loading screen view, a MonoView bound to its prefab through RequirePrefab.
 */
using DG.Tweening;
using Galletor.Framework.EventSystem;
using Galletor.Hunter.Controller.Caching;
using Galletor.Hunter.Core;
using Galletor.Hunter.Event;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Controller;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Log;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Common
{
    [RequirePrefab("GUI/Common/LoadingView")]
    public class LoadingView : MonoView
    {
        /// <summary>
        /// Adds nothing beyond the base MonoView Awake.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
        }
    }
}

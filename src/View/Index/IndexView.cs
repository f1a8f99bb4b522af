/*
 * A scene view tied to the GUI/Index/IndexView prefab; its awake, show and hide hooks only forward
 * to SceneBase, and its per-frame Update does nothing.
 */
using System;
using Galletor.Hunter.Framework;
using UnityEngine.EventSystems;
using DG.Tweening;
using Galletor.Hunter.Framework.Connector;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Index
{
    [RequirePrefab("GUI/Index/IndexView")]
    public class IndexView : SceneBase
    {

        protected override void OnShow()
        {
            base.OnShow();
        }

        protected override void OnHide()
        {
            base.OnHide();
        }

        void Update()
        {

        }

        protected override void Awake()
        {
            base.Awake();
           
        }
    }

}

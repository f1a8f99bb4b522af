/*
 * A smelting screen that keeps the controller's bag list in step with the package data while the
 * screen is visible, and sets its caption when created.
 */
using UnityEngine.UI;
using UnityEngine;
using Galletor.Hunter.MonoUI;

namespace Galletor.Hunter.View.Smelt
{
    using Galletor.Hunter.Framework;
    using Galletor.Hunter.Controller.Smelt;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Model.Package;
    using Galletor.Hunter.Framework.Language;

    [RequirePrefab("GUI/Smelt/SmeltView")]
    public class SmeltView : SceneBase
    {
        public Text SmeltNumText;
        public Button ChangeViewButton;
        public GameObject SmeltMartialPanel;
        public Button FillButton;
        public Button SmeltButton;

        public GameObject SmeltResult;

        protected override void OnShow()
        {
            base.OnShow();

            // Subscribed on show and removed on hide as a pair, so the handler runs only while the
            // view is shown and is not registered twice.
            Singleton<PackageModel>.Instance.PackageDataChanged += SmeltController.Instance.GetBagList;
        }

        protected override void OnHide()
        {
            base.OnHide();

            Singleton<PackageModel>.Instance.PackageDataChanged -= SmeltController.Instance.GetBagList;
        }

        protected override void Awake()
        {
            base.Awake();

            Transform trans = this.transform.Find("TopLine/SmeltNum");
            trans.GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("smelt", "current");
        }
    }
}

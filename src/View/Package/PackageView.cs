/*
 * Scene for the package screen. Awake sets the localized tips text and the build and smelting
 * button sprites. updatePackageInfo asks PackageController to rebuild the grid. OnHide
 * unsubscribes the controller's InitPackage from PackageDataChanged, which
 * PackageItem.ItemBtnClick subscribes, so model changes stop rebuilding a hidden view.
 */
namespace Galletor.Hunter.View.Package
{
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    using Framework.Common;
    using Galletor.Hunter.Manager;
    using Galletor.Hunter.Controller.Package;
    using Galletor.Hunter.Framework.Language;
    using Galletor.Hunter.Framework;

    [RequirePrefab("GUI/Package/PackageView")]
    public class PackageView : SceneBase
    {
        public Button buildBtn;
        public Button smeltingBtn;
        public Text text;
        public GameObject Grid;
        public ScrollRect SRect;
        public Button LeftBtn;
        public Button RightBtn;
        public Text PageText;

        public void updatePackageInfo()
        {
            // The rebuild itself is done by the controller; this view only forwards the request.
            PackageController.Instance.InitPackage();
        }

        protected override void Awake()
        {
            base.Awake();
            CachedTransform.Find("Top/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Package", "tips");

            var src = ResourceManager.GetPath(false, true, "Package/zi-dazao");
            CachedTransform.Find("Bottom/Build/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(src);
            src = ResourceManager.GetPath(false, true, "Package/zi-ronglian");
            CachedTransform.Find("Bottom/Smelting/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(src);
        }

        protected override void OnHide(){
            base.OnHide();
            // The removal is paired with the subscription made after a tips-dialog button is used.
            Singleton<Model.Package.PackageModel>.Instance.PackageDataChanged -= PackageController.Instance.InitPackage;
        }
    }
}

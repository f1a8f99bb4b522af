/*
 * Controller for the main city scene, held as a single instance created eagerly. Show runs the
 * base scene show, then sets the HUD to the player bar and bottom bar with no top buttons.
 */
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.View.Index;

namespace Galletor.Hunter.Controller.Index
{
    /// <summary>
    /// 主城（首页）
    /// </summary>
    public class IndexController : BasicSceneController<IndexView>
    {
        private static readonly IndexController mInstance = new IndexController();

        public static IndexController Instance
        {
            get { return mInstance; }
        }

        public override void Show()
        {
            base.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom, HUDViewTopsButtonState.None);
        }
    }
}

/*
 * Sets up the recharge scene for a special mode. Init hides the VIP info panel in the view and
 * then sends an Abattoir.cancelMatch request whose response is ignored.
 */
namespace Galletor.Hunter.Controller.Special
{
    using Connector;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Framework.Net;
    using Galletor.Hunter.View.Dialog;
    using Galletor.Hunter.View.Recharge;

    public class SpecialController : BasicSceneController<RechargeView>
    {
        /// <summary>
        /// Created with the controller and never read in this class.
        /// </summary>
        private SpecialDialog special = new SpecialDialog();
        private static readonly SpecialController mInstance = new SpecialController();

        public static SpecialController Instance
        {
            get
            {
                return mInstance;
            }
        }

        public void Init()
        {
            this.SpecialDisPlay();
            // Fire-and-forget request: the empty callback means any error in the response is
            // dropped without notice.
            HTTP.JsonAct("?act=Abattoir.cancelMatch", null, delegate (GameResponse ret) {
            }, true, false);
        }

        private void SpecialDisPlay()
        {
            // The path is relative to the view's cached transform, so a renamed or moved panel
            // makes Find return null and this line throw.
            base.View.CachedTransform.Find("MainPanel/VipInfo").gameObject.SetActive(false);
        }
    }
}

/*
 * Activity screen built from its prefab. The assigned buttons pick an activity, and BottomPanel
 * hosts that activity's panel. The Show methods let callers hide entry buttons for activities that
 * are not available by toggling each button's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;

namespace Galletor.Hunter.View.Activity
{
    /// <summary>
    /// 活动界面：左侧活动按钮，右侧 BottomPanel 放当前活动的面板
    /// </summary>
    [RequirePrefab("GUI/Activity/ActivityView")]
    public class ActivityView : SceneBase
    {
        /// <summary>
        /// These references come from the prefab; if one is unset, the matching Show method throws
        /// NullReferenceException.
        /// </summary>
        public Button MonthLogin;
        public Button SevenLogin;
        public Button ExchangeGift;
        public Button AttriRewardBtn;
        public Button AllServerRebateBtn;
        public Button SingleRebateBtn;
        public Button SingleRechargeBtn;
        public Button VipBtn;
        public Button BigDiscountBtn;
        public Button ConsumeRebateBtn;
        public Button TreasureBtn;
        public Button RedBagBtn;
        public Button ArtifactReturnBtn;

        //活动内容面板的父节点
        public GameObject BottomPanel;

        public void ShowSevenLoginBtn(bool isShow)
        {
            // Deactivating the GameObject both hides the button and stops its clicks; activating
            // it restores both.
            SevenLogin.gameObject.SetActive(isShow);
        }

        public void ShowArtifactReturnBtn(bool isShow)
        {
            ArtifactReturnBtn.gameObject.SetActive(isShow);
        }

        public void ShowBigDiscountBtn(bool isShow)
        {
            BigDiscountBtn.gameObject.SetActive(isShow);
        }

        public void ShowSingleRebateBtn(bool isShow)
        {
            SingleRebateBtn.gameObject.SetActive(isShow);
        }

        public void ShowSingleRechargeBtn(bool isShow)
        {
            SingleRechargeBtn.gameObject.SetActive(isShow);
        }

        public void ShowConsumeRebateBtn(bool isShow)
        {
            ConsumeRebateBtn.gameObject.SetActive(isShow);
        }

        public void ShowAllServerRebateBtn(bool isShow)
        {
            AllServerRebateBtn.gameObject.SetActive(isShow);
        }

        public void ShowRedBagBtn(bool isShow)
        {
            RedBagBtn.gameObject.SetActive(isShow);
        }
    }
}

/*
 * Sets up the shop scene's six tab buttons. Awake fills their labels from the "shop" language
 * table and collects each tab's "Choose" highlight in a fixed order. SelectTabBtn shows only the
 * highlight at a given index, and Init shows or hides the growth and month-card tabs.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Scene;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.View.Shop
{
    /// <summary>
    /// Shop view.
    /// </summary>
    /// 
    [RequirePrefab("GUI/Shop/ShopView")]
    public class ShopView : SceneBase
    {
        public GameObject ShopPanel;
        public Button ShopIconBtn;
        public Button TreasureIconBtn;
        public Button BuyGoldBtn;
        public Button MonthCardBtn;
        public Button GrowthBtn;
        public Button VipWeekBtn;
		public GameObject ButtonPanel;
		private GameObject[] _tabBtnChooses;
        public ShopView()
            : base()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            ShopIconBtn.transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "shop icon1");
            TreasureIconBtn.transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "shop icon2");
            BuyGoldBtn.transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "shop icon3");
            MonthCardBtn.transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "shop icon4");
            GrowthBtn.transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "shop icon5");
            VipWeekBtn.transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "shop icon6");
			// The order is fixed: ShopIconBtn 0, TreasureIconBtn 1, BuyGoldBtn 2, MonthCardBtn 3,
			// GrowthBtn 4, VipWeekBtn 5. SelectTabBtn indexes into this array.
			_tabBtnChooses = new GameObject[]{ShopIconBtn.transform.Find("IconImage/Choose").gameObject,
											  TreasureIconBtn.transform.Find("IconImage/Choose").gameObject,
											  BuyGoldBtn.transform.Find("IconImage/Choose").gameObject,
											  MonthCardBtn.transform.Find("IconImage/Choose").gameObject,
											  GrowthBtn.transform.Find("IconImage/Choose").gameObject,
											  VipWeekBtn.transform.Find("IconImage/Choose").gameObject,
											};
        }

		public void SelectTabBtn(int index)
		{
			// Walks from the last index down to 0 and activates only the matching highlight, so an
			// index outside 0 to 5 hides them all. Example: index 2 leaves only BuyGoldBtn's
			// highlight visible.
			int i = _tabBtnChooses.Length;
			while(i-->0)
			{
				_tabBtnChooses[i].SetActive(i==index);
			}
		}

        public void Init(bool growthActivity, bool rechargeMonthActivity)
        {
            // Only these two tabs are toggled here; the other four keep their existing active
            // state.
            GrowthBtn.gameObject.SetActive(growthActivity);
            MonthCardBtn.gameObject.SetActive(rechargeMonthActivity);
        }
    }
}

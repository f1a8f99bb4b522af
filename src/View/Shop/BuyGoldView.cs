/*
 * Panel for buying gold with diamonds in the normal shop. Init loads it only once. Each refresh
 * asks the server how many purchases were made, looks up the next purchase's cost and gold in
 * static config, and rebinds the buy button. A purchase shows the award dialog, flagged as doubled
 * on every tenth purchase, then refreshes again.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Shop;

namespace Galletor.Hunter.View.Shop
{
	/// <summary>
	/// Common base for shop sub-panels; each one implements Init to set itself up.
	/// </summary>
	public abstract class SubNormalShopPanel: MonoBehaviour
	{
		public abstract void Init();
	}
	
	public class BuyGoldView : SubNormalShopPanel
	{
		public Text DiamondPriceText;
		public Text InfoText;
		public Button BuyGoldBtn;
		public Text Times;
        /// <summary>
        /// Purchase count from the last HandGold.getInfo reply; ClickBuyGold reads it to decide
        /// doubling.
        /// </summary>
        private int number;
		private int firstPrice = 10;
		private int eachTimePrice = 5;
		private bool _inited;
        private bool IsDouble;

	    /// <summary>
	    /// Stored on ShopController rather than on this panel.
	    /// </summary>
	    private int _buyGoldTime
	    {
	        get
	        {
	            return ShopController.Instance.BuyGoldTime;
	        }
	        set
	        {
	            ShopController.Instance.BuyGoldTime = value;
	        }
	    }

		public override void Init()
		{
			// The guard makes repeated Init calls load only once; later updates come from
			// RefreshView after a purchase.
			if (_inited)
			{
				return;
			}
			_inited = true;
		    RefreshView();
		}

		private void RefreshView()
		{
            HTTP.JsonAct("?act=HandGold.getInfo", null, delegate(GameResponse tret)
            {
                    number = (int)tret.data["number"];
                    // Config is keyed by the upcoming purchase, so after 4 purchases, sid 5
                    // supplies the price and gold shown.
                    GoldPointingVO _info = Singleton<StaticHttpData>.Instance.getGoldPointingBySid(number+1);
                    // A need of 0 shows the free-draw text instead of a price.
                    if (_info.need == 0)
                    {
                        DiamondPriceText.text = LanguageSystem.Instance.getText("shop", "free draw");
                    }
                    else
                    {
                        DiamondPriceText.text = _info.need.ToString();
                    }
                    transform.Find("TopPanel/GoldIcon/GoldText/Text").GetComponent<Text>().text = _info.gold.ToString();
                    Times.text = number.ToString();           
            });
            // Listeners are cleared on each refresh, so the button never holds more than one
            // ClickBuyGold.
            BuyGoldBtn.onClick.RemoveAllListeners();
			BuyGoldBtn.onClick.AddListener(ClickBuyGold);
		}

        private void ClickBuyGold()
        {
            HTTP.JsonAct("?act=HandGold.main", null, delegate(GameResponse ret)
            {
                UnityEngine.Debug.Log("devlog" + ret.data.ToJson());
                // Uses the count from before this purchase. Number 9 gives 10 % 10 == 0, so the
                // tenth purchase is flagged as double; number 10 gives 1 and is not.
                if((number+1)%10 == 0)
                {
                    IsDouble = true;
                }
                else
                {
                    IsDouble = false;
                }
                DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], LanguageSystem.Instance.getText("dialog", "award"), LanguageSystem.Instance.getText("common", "get item"),()=>{}, false, IsDouble);
                // Refreshing fetches the new count, so the next click is tested against the
                // updated number.
                RefreshView();
            });

        }


		private void Awake()
		{
			transform.Find("TopPanel/Times/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "djcs");
            transform.Find("TopPanel/Times/TwiceAward").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "fbjl");
            transform.Find("TopPanel/Times/RefreshText").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "djcz");
		}
	}
}

/*
 * Fills one entry in the recharge list and handles its click. Three initializers cover a normal
 * diamond pack, a limited weekly gift and the month card. Each one loads the icon and texts for
 * its RechargeVO and replaces the button's listeners. Clicks end in RechargeModel.CreateOrder.
 * Limited gifts with no purchases left show a confirm dialog instead, and the month card goes
 * through its purchase dialog first.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Model.VO.Common;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Managers;
using T2PChat.SimpleChat;

namespace Galletor.Hunter.View.Recharge
{
    public class RechargeDetail : MonoBehaviour
    {
        public Image IconImage;
        public Text DiamondText;
        public Text InfoText;
        public Text PriceText;
        public Text RecommendText;
        /// <summary>
        /// Entry that is displayed and ordered on click; every Init method sets it before any text
        /// is filled.
        /// </summary>
        private RechargeVO _rechargeInfo;
        /// <summary>
        /// Records whether this pack was bought before; false swaps the description for the
        /// first-purchase text.
        /// </summary>
        private bool _hasbuy;

        void Start()
        {
            
        }

        /// <summary>
        /// Detaches SetNormalWeekInfo from ChatManager's UpdateWeekGifts event.
        /// </summary>
        void OnDispose()
        {
            ChatManager.Instance.UpdateWeekGifts -= SetNormalWeekInfo;
        }

        public void Init(RechargeVO info, bool hasBuy)
        {
            _rechargeInfo = info;
            _hasbuy = hasBuy;
            SetNormalInfo();

            // Listeners are cleared first, so initializing the same entry again does not stack
            // handlers and place several orders per click.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(RechargeClick);
        }

        public void InitWeek(RechargeVO Info)
        {
            _rechargeInfo = Info;
            SetNormalWeekInfo();

            GetComponent<Button>().onClick.RemoveAllListeners();
            // After the order request, the weekly labels are redrawn from _rechargeInfo.
            GetComponent<Button>().onClick.AddListener(() => { RechargeClick(); SetNormalWeekInfo(); });
        }

        /// <summary>
        /// The month card shows a fixed localized name and info in place of a diamond count and
        /// description. Its click goes through the month-card dialog.
        /// </summary>
        public void InitMonthCard(RechargeVO info, bool hasBuy)
        {
            _rechargeInfo = info;
            IconImage.overrideSprite = Resources.Load<Sprite>("icon/Recharge/" + _rechargeInfo.icon);
            DiamondText.text = LanguageSystem.Instance.getText("recharge", "month card");
            InfoText.text = LanguageSystem.Instance.getText("recharge", "month card info");
            PriceText.text = _rechargeInfo.rmb + LanguageSystem.Instance.getText("recharge", "price text");

            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(GetMonthCardDialog);
        }

        private void SetNormalInfo()
        {
            IconImage.overrideSprite = Resources.Load<Sprite>("icon/Recharge/" + _rechargeInfo.icon);
            // Diamond label is the count followed by the localized diamond word; 60 becomes "60"
            // plus that word.
            DiamondText.text = _rechargeInfo.diamond + LanguageSystem.Instance.getText("common", "diamond");
            InfoText.text = _rechargeInfo.desc;
            // For packs not yet bought, the server description is replaced by the info text plus
            // the first-buy text.
            if (!_hasbuy)
            {
                InfoText.text = LanguageSystem.Instance.getText("recharge", "info text") + LanguageSystem.Instance.getText("recharge", "first buy");
            }
            PriceText.text = _rechargeInfo.rmb + LanguageSystem.Instance.getText("recharge", "price text");
            transform.Find("Recommend/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("recharge", "tj");
        }

        private void SetNormalWeekInfo(ChatMessage info = null)
        {
            IconImage.overrideSprite = Resources.Load<Sprite>("icon/Recharge/" + _rechargeInfo.icon);
            DiamondText.text = _rechargeInfo.product_name;
            InfoText.text = _rechargeInfo.desc;
            // Ids 10 through 15 get a purchase-limit label built from times. For any other id,
            // RecommendText keeps whatever it showed before.
            if (_rechargeInfo.id == 10)
            {
                RecommendText.text = "限购" + _rechargeInfo.times.ToString() + "次";
            }
            else if (_rechargeInfo.id == 11)
            {
                RecommendText.text = "限购" + _rechargeInfo.times.ToString() + "次";
            }
            else if (_rechargeInfo.id == 12)
            {
                RecommendText.text = "限购" + _rechargeInfo.times.ToString() + "次";
            }
            else if (_rechargeInfo.id == 13)
            {
                RecommendText.text = "限购" + _rechargeInfo.times.ToString() + "次";
            }
            else if (_rechargeInfo.id == 14)
            {
                RecommendText.text = "限购" + _rechargeInfo.times.ToString() + "次";
            }
            else if (_rechargeInfo.id == 15)
            {
                RecommendText.text = "限购" + _rechargeInfo.times.ToString() + "次";
            }
            PriceText.text = _rechargeInfo.rmb + LanguageSystem.Instance.getText("recharge", "price text");
        }

        private void RechargeClick()
        {
            // Ids 15 to 20 each compare times with their own used-count in UserModel. With times 3
            // and a count of 3 the difference is 0, so the click stops at the confirm dialog and
            // no order is created. Other ids skip these checks.
            if (_rechargeInfo.id == 15 && _rechargeInfo.times - UserModel.Instance.EquipupGift <= 0)
            {
                DialogSystem.Instance.ShowConfirmDialog("次数不够", null);
                return;
            }
            else if (_rechargeInfo.id == 16 && _rechargeInfo.times - UserModel.Instance.LikewiseGift <= 0)
            {
                DialogSystem.Instance.ShowConfirmDialog("次数不够", null);
                return;
            }
            else if (_rechargeInfo.id == 17 && _rechargeInfo.times - UserModel.Instance.EternalGift <= 0)
            {
                DialogSystem.Instance.ShowConfirmDialog("次数不够", null);
                return;
            }
            else if (_rechargeInfo.id == 18 && _rechargeInfo.times - UserModel.Instance.MountGift <= 0)
            {
                DialogSystem.Instance.ShowConfirmDialog("次数不够", null);
                return;
            }
            else if (_rechargeInfo.id == 19 && _rechargeInfo.times - UserModel.Instance.DiamondGift <= 0)
            {
                DialogSystem.Instance.ShowConfirmDialog("次数不够", null);
                return;
            }
            else if (_rechargeInfo.id == 20 && _rechargeInfo.times - UserModel.Instance.DragonGift <= 0)
            {
                DialogSystem.Instance.ShowConfirmDialog("次数不够", null);
                return;
            }

            // Reached for ids without a limit check, and for limited gifts that still have
            // purchases left.
            RechargeModel.Instance.CreateOrder(_rechargeInfo);
        }

        /// <summary>
        /// RechargeClick is passed as the callback to ShowBuyMonthCardDialog, so the order is
        /// placed only when that dialog invokes it.
        /// </summary>
        private void GetMonthCardDialog()
        {
            DialogSystem.Instance.ShowBuyMonthCardDialog(RechargeClick);
        }
    }
}

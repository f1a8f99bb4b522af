/*
 * Describes one recharge product row: its prices, diamond count, several product id fields and a
 * lazily localized category name. Platform code such as GetRechargeVO and PayPlat reads these
 * fields.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class RechargeVO
    {
        public int id;
        public string icon;
        public int type;
        public string productid;
        public string cc_productid;
        public string yyh_productid;
        public int rmb;
        public int diamond;
        public int double_reward;
        public string pay_code;
        public string lenovo_id;
        public string product_name;
        public string desc;
        public string pyw_productid;
        public string hw4;
        public string hw5;
        public string hwsdk;
        public int times;
        public string item_num;
        /// <summary>
        /// Caches the CategoryName lookup; it starts empty, so the first read triggers the lookup.
        /// </summary>
        private string _categoryNameName = string.Empty;
        public RechargeVO() { }

        public string CategoryName
        {
            get 
            {
                // An empty lookup result is not kept, so the language system is asked again on
                // every read until it returns text. For example, type 2 reads key "type2" in
                // section "recharge".
                if (string.IsNullOrEmpty(_categoryNameName))
                {
                    _categoryNameName = Framework.Common.Singleton<Framework.Language.LanguageSystem>.Instance.getText("recharge", "type" + this.type); 
                }
                return _categoryNameName; 
            }
        }
    }
}

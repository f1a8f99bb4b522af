/*
 * Lets the player type a gift code, formats it into dash-separated groups of four while typing,
 * and redeems it with the server for items added to the package.
 */
using Logic;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.View.Activity
{
    public class ExchangeGiftView : MonoBehaviour
    {
        public InputField _Input;
        public Button getGiftBtn;
        /// <summary>
        /// Text length at the previous change, used to tell typing forward from deleting.
        /// </summary>
        int Length;

        public void Init()
        {
            _Input.onValueChange.RemoveAllListeners();
            _Input.onValueChange.AddListener(ValueChange);

            getGiftBtn.onClick.RemoveAllListeners();
            getGiftBtn.onClick.AddListener(GetGift);
        }

        public void ValueChange(string value)
        {
            // A dash typed right after a group separator, at length 1, 6, 11 and so on, is
            // dropped.
            if ((value.Length - 1) % 5 == 0 && value[value.Length - 1] == '-')
            {
                string newValue = value.Substring(0, value.Length-1);
                _Input.text = newValue;
                return;
            }
            // Appends a separator after each full group while the text grows. The test holds at
            // lengths 4, 9, 14 and 19, so "ABCD" becomes "ABCD-".
            if ((value.Length) % 4 == (value.Length / 4)-1 && Length < value.Length && value.Length<_Input.characterLimit)
            {
                _Input.text = value+"-";
                _Input.MoveTextEnd(false);
            }
            // At lengths 5, 10, 15 with no dash at the end, a dash goes before the last character,
            // so "ABCDE" becomes "ABCD-E".
            if (value.Length % 5 == 0 && value.Length > 4 && value[value.Length - 1] != '-')
            {
                 _Input.text=value.Insert(value.Length-1, "-");
                _Input.MoveTextEnd(false);
            }
            Length = value.Length;
        }

        void GetGift()
        {
            // Stops before the code is sent when the bag is full.
            if (PackageModel.Instance.IsFull)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("common", "bag full"));
                return;
            }
            string exchangeCode = _Input.text;
            
            WWWForm form = new WWWForm();
            form.AddField("cdkey", exchangeCode);
            HTTP.JsonAct("?act=User.cdkey", form, (ret) =>
            {
                List<PackageInfoVO> items = ret.data["items"].GetType<PackageInfoVO[]>().ToList();
                DialogSystem.Instance.ShowGetItemDialog(ret.data, LanguageSystem.Instance.getText("ExchangeGiftView", "lqcg"), LanguageSystem.Instance.getText("ExchangeGiftView", "gxnhdl"));
                PackageModel.Instance.AddPackageItems(items.ToArray());
            }, true);
        }


        void Awake()
        {
            _Input.transform.Find("Placeholder").GetComponent<Text>().text = LanguageSystem.Instance.getText("activity","getChangeText");

            var downloadurl = ResourceManager.GetPath(false, true, "Common/WenZi/zi-lingqu");
            transform.Find("GetGiftBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(downloadurl);
        }
    }
}

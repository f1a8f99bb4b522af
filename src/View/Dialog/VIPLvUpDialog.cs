/*
 * Dialog shown on a VIP level-up. Awake fills in the localized title and tip. Init writes the
 * level into a localized template and wires the button to open the VIP dialog, then close this
 * one.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;

using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/VIPLvUpDialog")]
    public class VIPLvUpdialog : DialogBase
    {

        public Text VipLvText;
        public Button CheckBtn;

        public void Init(int lv)
        {
            VipLvText.text =Singleton<LanguageSystem>.Instance.getReplaceTxt("VIPLvUpdialog", "VipLvText",lv);
            // Clearing the listeners first keeps a repeated Init from stacking several handlers on
            // the button.
            CheckBtn.onClick.RemoveAllListeners();
            CheckBtn.onClick.AddListener(() =>
            {
                DialogSystem.Instance.ShowVipDialog();
                this.close();
            });
        }

        protected override void Awake()
        {
            base.Awake();
            transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("VIPLvUpdialog","title");
            transform.Find("TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("VIPLvUpdialog", "tips");
        }


    }
}

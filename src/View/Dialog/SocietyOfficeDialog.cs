/*
 * Shows a dialog that asks the player to confirm a change of society office. Awake fills in the
 * localized title and loads the images for the cancel and OK buttons. SetSocietyOfficeDlg then
 * writes the player tip and the before and after texts, and wires the buttons so that OK runs the
 * stored callback before closing while cancel only closes.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Manager;
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Dialog
{
    using Framework;
    using Framework.Dialog;
    using Framework.Log;
    
    [RequirePrefab("GUI/Society/SocietyOfficeDlg")]
    public class SocietyOfficeDialog : DialogBase
    {
        public Text PlayerTipsTxt;
        public Text OfficeBeforeTxt;
        public Text OfficeAfterTxt;
        public Button OKbtn;
        public Button CancelBtn;
        private Action _callback;

        /// <summary>
        /// The name goes into the localized template as argument {0}. The before and after strings
        /// are shown exactly as given.
        /// </summary>
        public void SetSocietyOfficeDlg(string name, string before,string after,Action callback)
        {
            PlayerTipsTxt.text = string.Format(Singleton<LanguageSystem>.Instance.getText("SmeltResultDialog", "zwbg"),name);
            OfficeAfterTxt.text = after;
            OfficeBeforeTxt.text = before;
            _callback = callback;
            // The callback runs before close(), so it executes while the dialog is still open.
            OKbtn.onClick.AddListener(()=>
            {
                _callback();
                close();
            });
            CancelBtn.onClick.AddListener(close);
        }
        protected override void Awake()
        {
            base.Awake();
            transform.Find("TopName/name").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("SocietyInfoView", "SocietyOffice");
            string path=  ResourceManager.GetPath(false, true, "Common/WenZi/zi-quxiao");
            CachedTransform.Find("btns/useItem/cancel_btn/Image").GetComponent<Image>().sprite=  Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
            CachedTransform.Find("btns/useItem/ok_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}

/*
 * Shows the month-card purchase dialog. Awake fills its fixed text slots from the "recharge"
 * language entries. Init wires the buy button so that a click runs the caller's callback and then
 * closes the dialog.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Util;
using LitJson;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.View.Shop;
using Galletor.Hunter.Util.Extension;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.Activity.StrengthenActivity;
using Galletor.Hunter.Controller.Copy;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Replay;
using Galletor.Hunter.Controller.Topfight;
using Galletor.Hunter.Framework.MsgSystem;
using Galletor.Hunter.Model.Copy;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Recharge/MonthCardDlg")]
    public class MonthCardDialog : DialogBase
    {
        /// <summary>
        /// Nothing binds this button until Init runs, so a click before then does nothing.
        /// </summary>
        public UnityEngine.UI.Button BuyBtn;

        public MonthCardDialog()
        {

        }

        public void Init(System.Action callback)
        {
            // Each Init call adds one more listener, so calling Init twice would run the callback
            // twice per click.
            BuyBtn.onClick.AddListener(() =>
            {
                // The callback runs before close, so the caller's purchase flow starts while the
                // dialog is still open.
                callback();
                this.close();
            });
        }

        protected override void Awake()
        {
            base.Awake();
            // Transform.Find returns null for a missing path, so renaming any of these prefab
            // children makes the GetComponent call here throw.
            transform.Find("TextGrid/GO1/Text1").GetComponent<UnityEngine.UI.Text>().text = LanguageSystem.Instance.getText("recharge", "monthCard1");
            transform.Find("TextGrid/GO2/Text1").GetComponent<UnityEngine.UI.Text>().text = LanguageSystem.Instance.getText("recharge", "monthCard2");
            transform.Find("TextGrid/GO2/Text3").GetComponent<UnityEngine.UI.Text>().text = LanguageSystem.Instance.getText("recharge", "monthCard3");
            transform.Find("TextGrid/GO2/Text5").GetComponent<UnityEngine.UI.Text>().text = LanguageSystem.Instance.getText("recharge", "monthCard4");
            transform.Find("TextGrid/GO3/Text").GetComponent<UnityEngine.UI.Text>().text = LanguageSystem.Instance.getText("recharge", "monthCard5");
            transform.Find("Text").GetComponent <UnityEngine.UI.Text>().text = LanguageSystem.Instance.getText("recharge", "monthCardTips");

        }
    }


}

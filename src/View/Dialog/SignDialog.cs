/*
 * A sign-in dialog shows the user's join days and the streak that includes this sign-in. It runs a
 * supplied callback when the sign button is pressed. Init fills the text from UserModel and binds
 * the button, and Awake sets the localized title.
 */
using System;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using static Galletor.Hunter.Framework.MonoView;
using Galletor.Hunter.Framework.ScreenManager;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Connector;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Net;

namespace Galletor.Hunter.View.Dialog
{
	[RequirePrefab("GUI/Society/SocietySignDialog")]
	public class SignDialog : DialogBase
	{
		public Text TipsText;
		public Button SignBtn;

		public void Init(Action callback)
		{
			var day = Singleton<UserModel>.Instance.JoinDays;
			// This counts the sign-in being made, so a stored streak of 3 is shown as 4.
			var day2 = Singleton<UserModel>.Instance.ContinueDays + 1;
			TipsText.text = string.Format(Singleton<LanguageSystem>.Instance.getText("SmeltResultDialog", "rgh"), day,
				day2);
			// Clearing first means calling Init again replaces the handler rather than adding
			// another. The callback runs before the dialog closes.
			SignBtn.onClick.RemoveAllListeners();
			SignBtn.onClick.AddListener(() =>
			{
				callback();
				close();
			});
		}

		protected override void Awake()
		{
			base.Awake();
			transform.Find("Background/Image/Text").GetComponent<Text>().text =
				Singleton<LanguageSystem>.Instance.getText("SocietyInfoView", "SocietySign");
		}
	}
}

/*
 * Shows a titled block of text with a close button. CloseDialog runs the stored callback, if any,
 * before closing. Awake swaps the button label for the sprite at the resolved path.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Dialog
{
	[RequirePrefab("GUI/Dialog/LogScrollDialog")]
	public class LogScrollDialog : DialogBase
	{
		public Text InfoText;//显示文本
		public Button CloseBtn;//关闭按钮

		public Text TopText;//标题文本
		private Action _callback;

		protected override void Awake()
		{
			String path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-guanbi-red");
			transform.Find("Button/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
		}

		/// <summary>
		/// callback may be null; CloseDialog then only closes.
		/// </summary>
		public void Init(string showInfo, string topName, Action callback)
		{
			InfoText.text = showInfo;
			TopText.text = topName;
			_callback = callback;

			CloseBtn.onClick.AddListener(CloseDialog);
		}

		/// <summary>
		/// 关闭弹框
		/// </summary>
		private void CloseDialog()
		{
			if (_callback != null)
			{
				_callback();
			}
			close();
		}
	}
}

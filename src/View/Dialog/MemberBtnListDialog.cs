/*
 * A small pop-up menu of member actions (view info, promote, demote, kick, add friend) is placed
 * next to a screen point and reports the chosen action to the caller. Init stores the callback,
 * positions the panel, optionally greys out or hides buttons, and wires each button to its
 * handler. Every handler passes its ButtonName to the stored callback and then closes the dialog.
 * The dialog can be built and shown through Create, and Init then configures it.
 */
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using static Galletor.Hunter.Framework.MonoView;
using Galletor.Hunter.Framework.ScreenManager;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Created;
using Connector;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Society;

namespace Galletor.Hunter.View.Dialog
{
	[RequirePrefab("GUI/Society/MemberBtnList")]
	public class MemberBtnListDialog: DialogBase
	{
		public Button ViewInfoBtn;
		public Button UpPostBtn;
		public Button LowPostBtn;
		public Button KickBtn;
		public Button AddFriendBtn;
		
		private Action<ButtonName> _CallBack;

		public enum ButtonName
		{
			ViewInfo,
			UpPost,
			LowPost,
			Kick,
			AddFriend,
		}
		 
		/// <summary>
		/// canUse, when given, is read at indexes 0 to 4 in the enum's order. showBtns is matched
		/// by index to the same five buttons.
		/// </summary>
		public void Init(Vector3 pos, bool[] canUse, Action<ButtonName> CallBack ,bool[] showBtns = null)
		{
			this._CallBack = CallBack;
			GetPosition(pos);
			if (canUse != null)
			{
				SetBtnUse(this.ViewInfoBtn, canUse[0]);
				SetBtnUse(this.UpPostBtn, canUse[1]);
				SetBtnUse(this.LowPostBtn, canUse[2]);
				SetBtnUse(this.KickBtn, canUse[3]);
				SetBtnUse(this.AddFriendBtn, canUse[4]);
			}

			if (showBtns != null)
			{
				Button[] btns = {ViewInfoBtn, UpPostBtn, LowPostBtn, KickBtn, AddFriendBtn};
				for (int i = 0; i < showBtns.Length; i++)
				{
					btns[i].gameObject.SetActive(showBtns[i]);
				}
			}
			
			ViewInfoBtn.onClick.AddListener(ViewInfo);
			UpPostBtn.onClick.AddListener(UpPost);
			LowPostBtn.onClick.AddListener(LowPost);
			KickBtn.onClick.AddListener(Kick);
			AddFriendBtn.onClick.AddListener(AddFriend);
		}

		/// <summary>
		/// The tap point is in screen pixels and is scaled into canvas units. For example, a
		/// 1920-wide canvas on a 960-pixel screen gives a ratio of 2, so x = 400 becomes 800. If
		/// the panel would cross the right edge, pivot x 1.1 opens it to the left of the point.
		/// Otherwise pivot x -0.1 opens it to the right.
		/// </summary>
		private void GetPosition(Vector3 _pos)
		{
			var CanvasSize = GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta;
			var ScreenRadio = new Vector3(CanvasSize.x / Screen.width, CanvasSize.y / Screen.height);
			var realPos = new Vector3(_pos.x * ScreenRadio.x,  _pos.y * ScreenRadio.y);
			
			//获取屏幕边界
			if (realPos.x + transform.Find("MemberBtnList").GetComponent<RectTransform>().rect.width >
			    Screen.width * ScreenRadio.x)
			{
				transform.Find("MemberBtnList").GetComponent<RectTransform>().pivot = new Vector2(1.1f, 0.7f);
			}
			else
			{
				transform.Find("MemberBtnList").GetComponent<RectTransform>().pivot = new Vector2(-0.1f, 0.7f);
			}

			transform.Find("MemberBtnList").GetComponent<RectTransform>().anchoredPosition = realPos;
		}

		/// <summary>
		/// A disabled button shows the grey material on its own image and on its child "Image". An
		/// enabled button has both materials cleared back to the default.
		/// </summary>
		void SetBtnUse(Button btn ,bool use)
		{
			btn.interactable = use;
			if (use)
			{
				btn.GetComponent<Image>().material = null;
				btn.transform.Find("Image").GetComponent<Image>().material = null;
			}
			else
			{
				var mat = Resources.Load<Material>("Materials/Grey Material");
				btn.GetComponent<Image>().material = mat;
				btn.transform.Find("Image").GetComponent<Image>().material = mat;
			}
		}

		/// <summary>
		/// If the callback is null the action is not reported, but the dialog still closes.
		/// </summary>
		void ViewInfo()
		{
			if (_CallBack != null)
			{
				_CallBack(ButtonName.ViewInfo);
			}
			close();
		}
		
		void UpPost()
		{
			if (_CallBack != null)
			{
				_CallBack(ButtonName.UpPost);
			}
			close();
		}
		
		void LowPost()
		{
			if (_CallBack != null)
			{
				_CallBack(ButtonName.LowPost);
			}
			close();
		}
		
		void Kick()
		{
			if (_CallBack != null)
			{
				_CallBack(ButtonName.Kick);
			}
			close();
		}

		void AddFriend(){
			if (_CallBack != null)
			{
				_CallBack(ButtonName.AddFriend); 
			}
			close();
		}
		
		protected override void Awake()
		{
			isClickMaskClose = true;
			base.Awake();
		}

		/// <summary>
		/// The returned request lets the caller reach View and call Init on the dialog that was
		/// just shown.
		/// </summary>
		public CreateViewRequest<MemberBtnListDialog> Create()
		{
			var createViewRequest = MonoView<MemberBtnListDialog>.Create();
			createViewRequest.View.Show();
			return createViewRequest;
		}
	}
}

/*
 * This dialog lists pending society join applications ten per page and lets each row accept or
 * reject its applicant. It also toggles whether joining needs an application. Init copies the list
 * and stores the recruit, agree and reject callbacks, then renders page 1. The ApplyDetail rows
 * call back into ChildClickBtn, which fires agree or reject and removes that row. The toggle posts
 * the new setting to the server and updates SocietyController when the response arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using static Galletor.Hunter.Framework.MonoView;
using Galletor.Hunter.Framework.ScreenManager;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Connector;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.View.Society;

namespace Galletor.Hunter.View.Dialog
{
	[RequirePrefab("GUI/Society/ApplyListView")]
	public class SocietyDialog : DialogBase
	{
		public GameObject Grid;
		public Button RecruitBtn;
		
		public Button ApplyOpenBtn;
		public Image ApplyOpenBtnImg;
		public Image ApplyOpen;
		public Image ApplyClose;
		public GameObject Btn_Left;
		public GameObject Btn_Right;
		public Text ApplyPageText;
		private Action _recruit;
		private Action<long, string> _agree;
		private Action<long> _reject;
		/// <summary>
		/// This is a mutable copy of the applicants, so ChildClickBtn can remove handled entries.
		/// </summary>
		System.Collections.Generic.List<UserVO> Userlist ;
		private bool _isApplyOpen;

		/// <summary>
		/// The page number is 1-based while in use; Init sets it to 1.
		/// </summary>
		private int currentPage = 0;
		
		public void Init(UserVO[] list, bool isApplyOpen, Action recruit, Action<long, string> agree, Action<long> reject)
		{
			Userlist = list.ToList();
			this._recruit = recruit;
			this._agree = agree;
			this._reject = reject;
			this._isApplyOpen = isApplyOpen;
			currentPage = 1;
			
			RecruitBtn.onClick.RemoveAllListeners();
			RecruitBtn.onClick.AddListener(RecruitMember);

			SetPage();
			// Passing false shows the current state with no server request.
			SetApplyBtn(false);
			ApplyOpenBtn.onClick.RemoveAllListeners();
			ApplyOpenBtn.onClick.AddListener(() =>
			{
				_isApplyOpen = !_isApplyOpen;
				SetApplyBtn();
			});
		}

		void SetPage()
		{
			if (currentPage == 1)
			{
				Btn_Left.gameObject.SetActive(false);
			}
			else
			{
				Btn_Left.gameObject.SetActive(true);
			}
			// Page count is the ceiling of Count / 10. 23 applicants give 3 pages and 20 give 2.
			// With 0 applicants there are 0 pages, the label reads "0/0" and the right arrow is
			// hidden because 1 >= 0.
			int count = Userlist.Count % 10 == 0 ? Userlist.Count / 10 : Userlist.Count / 10 + 1;
			if (currentPage >= count)
			{
				Btn_Right.gameObject.SetActive(false);
			}
			else
			{
				Btn_Right.gameObject.SetActive(true);
			}

			ApplyPageText.text = $"{(count == 0 ? "0" : currentPage.ToString())}/{count}";

			RemoveAllChild(Grid);
			// Page p covers indexes (p-1)*10 up to 10 items. Page 3 of 23 applicants therefore
			// shows indexes 20 to 22.
			for (int i = (currentPage - 1) * 10; i < (currentPage - 1) * 10 + 10; i++) 
			{
				if(i >= Userlist.Count)
					break;
				var item = CreateUi("GUI/Society/ApplyDetail", Grid);
				item.GetComponent<ApplyDetail>().Init(Userlist[i], this);
			}
		}
		
		void RecruitMember()
		{
			_recruit();
			close();
		}

		/// <summary>
		/// The applicant is matched by parsing each uid string. Agree also passes the name. The
		/// entry is then removed and its row object destroyed, without rebuilding the page.
		/// </summary>
		public void ChildClickBtn(long UID, GameObject GO, bool isAgree)
		{
			var temvo = Userlist.Find((vo) =>
			{
				if(long.Parse(vo.uid) == UID)
					return true;
				return false;
			});
			
			if (isAgree)
			{
				_agree(UID, temvo.name);
			}
			else
			{
				_reject(UID);
			}
			Userlist.Remove(temvo);
			Destroy(GO);
		}

		/// <summary>
		/// With sendMsg the new state is posted and the knob slides over 0.5 seconds. Without it
		/// the knob jumps straight to the matching side. The lit side has no material and the other
		/// side is greyed.
		/// </summary>
		void SetApplyBtn(bool sendMsg = true)
		{
			var grayMat = Resources.Load<Material>("Materials/Grey Material");
			if (_isApplyOpen)
			{
				ApplyOpen.material = null;
				ApplyClose.material = grayMat;
				if(sendMsg)
				{
					ClickApplyOpen(1);
					ApplyOpenBtnImg.transform.DOLocalMoveX(ApplyOpen.transform.localPosition.x, 0.5f);
				}
				else
				{
					ApplyOpenBtnImg.transform.localPosition = ApplyOpen.transform.localPosition;
				}
			}
			else
			{
				ApplyOpen.material = grayMat;
				ApplyClose.material = null;
				if(sendMsg)
				{
					ClickApplyOpen(0);
					ApplyOpenBtnImg.transform.DOLocalMoveX(ApplyClose.transform.localPosition.x, 0.5f);
				}
				else
				{
					ApplyOpenBtnImg.transform.localPosition = ApplyClose.transform.localPosition;
				}
			}
		}

		void ClickApplyOpen(int apply)
		{
			WWWForm form = new WWWForm();
			// needApply is 1 when applications are required and 0 when they are not.
			form.AddField("needApply", apply);
            HTTP.JsonAct("?act=Sociaty.updateNeedApply", form, ret =>
            {
                SocietyController.Instance.SetApplyOpen(apply);
            }, true, false);
		}

		/// <summary>
		/// The local scale, position, rotation and sizeDelta are reset after reparenting, so each
		/// row takes its layout from the grid rather than from the prefab's values.
		/// </summary>
		public GameObject CreateUi(string prefabPath, GameObject parent)
		{
			var prefab = Resources.Load(prefabPath);
			var go = Instantiate(prefab) as GameObject;
			if (parent != null)
			{
				go.transform.SetParent(parent.transform);
			}

			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			go.transform.localEulerAngles = Vector3.zero;
			go.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
			return go;
		}

		/// <summary>
		/// Destroy only takes effect at the end of the frame. Detaching the child first lowers
		/// childCount now; without it this loop would never end.
		/// </summary>
		public void RemoveAllChild(GameObject parentGameObject)
		{
			while (parentGameObject.transform.childCount > 0)
			{
				var child = parentGameObject.transform.GetChild(0);
				child.SetParent(null);
				GameObject.Destroy(child.gameObject);
			}
		}

		protected override void Awake()
		{
			base.Awake();
			transform.Find("Apply/TopName/name").GetComponent<Text>().text =
				Singleton<LanguageSystem>.Instance.getText("SocietyApply", "title");
			transform.Find("Apply/btns/ApplyOpen/Text").GetComponent<Text>().text =
				Singleton<LanguageSystem>.Instance.getText("SocietyApply", "tips");
		}
	}
}

/*
 * Shows the friend list. Init asks FriendModel for the list, and RefreshFriendList rebuilds the
 * grid with one FriendDetail row per entry and updates the count label. The search dialog's
 * callback reloads the list the same way.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Social{
	public class FriendsView : MonoView
	{
		public GameObject FriendGrid;

		public Text FriendNumText;

		public Button SearchFriendBtn;

		private FriendModel _friendModel = Singleton<FriendModel>.Instance;

		protected override void Awake()
		{
			base.Awake();
			SearchFriendBtn.transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("social","search friend");
		}

		public void Init () 
		{
			_friendModel.GetFriendList(RefreshFriendList);

			// btn
			SearchFriendBtn.onClick.RemoveAllListeners();
			SearchFriendBtn.onClick.AddListener(ClickSearchBtn);
		}

		public void RefreshFriendList(List<JsonData> friendList)
		{
			DisplayUtils.DestoryAllChildren(FriendGrid.transform);

			// The count gets the first colour below 50 friends and the second from 50 upward; the
			// format string takes the colour as {0} and the count as {1}.
			string color = friendList.Count < 50 ? "#57F10B" : "#E41401";
            FriendNumText.text = string.Format(LanguageSystem.Instance.getText("FriendsView", "hylb"), color, friendList.Count); 
			for (int index = 0; index < friendList.Count; index++) 
			{
				GameObject obj = Util.DisplayUtils.CreateUiToParent("GUI/Social/FriendDetail", FriendGrid.transform);
				obj.GetComponent<FriendDetail>().InitInfo(friendList[index]);
			}
		}

		void ClickSearchBtn()
		{
			DialogSystem.Instance.ShowSearchFriendDialog(()=>
			{
				// Reloads and rebuilds the list whenever the search dialog runs its callback.
				_friendModel.GetFriendList(RefreshFriendList);	
			});
		}
	}
}

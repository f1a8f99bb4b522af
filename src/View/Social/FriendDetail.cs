/*
 * Fills one friend row from a server JSON object, showing the VIP badge, level, name, power text
 * and last-login date. It also wires the delete and private-chat buttons to act on that stored
 * object.
 */
using UnityEngine;

using UnityEngine.UI;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using LitJson;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Model.Friends;

namespace Galletor.Hunter.View.Social
{
	public class FriendDetail : MonoBehaviour
	{
		public GameObject VIPGO;
		public Text LevelText;
		public Text NameText;
		public Text BattleText;
		public Text LastLoginText;

		public Button DeleteButton;
		public Button PrivateChatButton;

		/// <summary>
		/// Server object kept by InitInfo; the button handlers read lv, name and uid from it, so
		/// InitInfo must run before any click.
		/// </summary>
		private JsonData _friendInfo;

		void Awake()
		{
			string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-shanchu");
			this.transform.Find("Btn_Delete/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
			path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-siliao");
			this.transform.Find("Btn_Chat/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
		}
		 
		public void InitInfo(JsonData info)
		{
			_friendInfo = info;

			BindBtn();

			// A positive viplv shows the VIP2 badge and hides VIP, and zero or less does the
			// reverse; the digit sprite is loaded by the raw viplv in both cases.
			if((int)info["viplv"]>0)
			{
				VIPGO.transform.Find("VIP").gameObject.SetActive(false);

                VIPGO.transform.Find("VIP2").gameObject.SetActive(true);

			}
			else 
			{
				VIPGO.transform.Find("VIP2").gameObject.SetActive(false);

				VIPGO.transform.Find("VIP").gameObject.SetActive(true);
			}
            VIPGO.transform.Find("Num/0").GetComponent<UnityEngine.UI.Image>().overrideSprite = Resources.Load<Sprite>("icon/VipNum/" + info["viplv"]);
			NameText.text = info["name"].GetType<string>();
			LevelText.text = string.Format("{0}级", info["lv"]); 

			BattleText.text = LanguageSystem.Instance.getReplaceTxt("FriendDetail", "BattleText", info["fightVal"]); 

            // loginct is read as seconds since 1970. Appending seven zeros multiplies it by 10^7,
            // turning seconds into 100 ns ticks, and these are added to the epoch shifted to the
            // local zone. Example: loginct 86400 gives 864000000000 ticks, one day after the
            // epoch.
            System.DateTime dt = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
			long lTime = long.Parse(info["loginct"]+"0000000");
			System.TimeSpan toNow = new System.TimeSpan(lTime);
			System.DateTime targetDt = dt.Add(toNow);

			LastLoginText.text = LanguageSystem.Instance.getReplaceTxt("FriendDetail", "LastLoginText", targetDt.Year, targetDt.Month, targetDt.Day);  
		}

		void BindBtn()
		{
			// Delete
			DeleteButton.onClick.RemoveAllListeners();
			DeleteButton.onClick.AddListener(DelFriend);

			// Chat
			PrivateChatButton.onClick.RemoveAllListeners();
			PrivateChatButton.onClick.AddListener(PrivateChat);
		}

		void DelFriend()
		{
			string msg = LanguageSystem.Instance.getReplaceTxt("FriendDetail", "DelFriend", _friendInfo["lv"], _friendInfo["name"].GetType<string>());
			DialogSystem.Instance.ShowAffirmDialog(msg, LanguageSystem.Instance.getText("FriendDetail", "Tip"), () =>
			{
				// The completion callback is empty, so this row is not removed here.
				Singleton<FriendModel>.Instance.DelFriend((long)_friendInfo["uid"], () =>
				{ 
				});
			});
		}

		void PrivateChat()
		{
			// 打开主界面
			MainInterfaceController.Instance.Show();
			MainInterfaceController.Instance.PrivateChat(_friendInfo["uid"].GetType<string>(), _friendInfo["name"].GetType<string>());
		}
	}
}

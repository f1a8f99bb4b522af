/*
 * Renders one leaderboard entry as a reusable row. SetData stores the board type and the entry,
 * then UpdateView writes the name, power, level, rank colour and badge, avatar, outbreak bonus and
 * VIP icon. Tapping the row opens a member button list for viewing the player or adding a friend.
 * The challenge button is visible only on the Challenge board and sends LeaderChallenge with the
 * rank to whichever ancestor handles it, such as LeaderboardView.
 */
using UnityEngine;
using Galletor.Hunter.Model.Leaderboard;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Framework.Common;
using Util = Galletor.Hunter.Util.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Controller.Attribute;
using UnityEngine.UI;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Leaderboard
{
	public class ChallengeItem : MonoBehaviour 
	{
		public Text Txt_Name;
		public Text Txt_Level;
		public Text Txt_Rank;
		public Text Txt_OutBreak;
		public Button Btn_Challenge;
		public ImgStrView Isv_Power;
		public Transform[] GO_Badge;
		public Image PhotoImg;
		public GameObject VipGO;

		private Galletor.Hunter.Controller.Leaderboard.LeaderboardType _type;
		private LeaderChallengeEnemyVO _data;

		private void Awake()
		{
			//Power
			string path = ResourceManager.GetPath(false, true, "Leaderboard/zi-zongzhanli-xiao");
			transform.Find("Power/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
			//Btn_Challenge
			path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-tiaozhan-red");
			transform.Find("Btn_Challenge/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
		}
		
		/// <summary>
		/// Rows are reused across refreshes, so old click handlers are removed first; without that,
		/// each SetData call would add another handler and one tap would open the list several
		/// times.
		/// </summary>
		public void SetData(Galletor.Hunter.Controller.Leaderboard.LeaderboardType type, LeaderChallengeEnemyVO data)
		{
			_type = type;
			_data = data;
			UpdateView();
			
			GetComponent<Button>().onClick.RemoveAllListeners();
			GetComponent<Button>().onClick.AddListener(clickChallenge);
		}
		
		public void UpdateView()
		{
			Isv_Power.SetValue(_data.totalForce, false, ImgStrView.PivotType.Left);
			// The NPC placeholder name is swapped for a fixed display title.
			if(_data.name == "【Npc】")
			{
				Txt_Name.text = "【天榜守护者】";
			}
			else
			{
				Txt_Name.text = _data.name;
			}
			string color = "#ffffff";
			// Ranks 1 to 3 get their own colour and the badge whose index equals the rank; any
			// other rank keeps white and passes null, so no badge is picked.
			switch (_data.rank)
			{
			case 1:
				color = "#b81313";
				DisplayUtils.ActiveAllChild(GO_Badge[0], false, GO_Badge[1]);
				break;
			case 2:
				color = "#ff7800";
				DisplayUtils.ActiveAllChild(GO_Badge[0], false, GO_Badge[2]);
				break;
			case 3:
				color = "#57f10b";
				DisplayUtils.ActiveAllChild(GO_Badge[0], false, GO_Badge[3]);
				break;
			default:
				DisplayUtils.ActiveAllChild(GO_Badge[0], false, null);
				break;
			}
			Txt_Level.text = string.Format ("{0}级", _data.level);
			// The numeric rank text is hidden below rank 4, which covers the badge ranks and also
			// zero or negative ranks.
			if(_data.rank<4)
			{
				Txt_Rank.gameObject.SetActive(false);
			}
			else
			{
				Txt_Rank.gameObject.SetActive(true);
			}
	
			Txt_Rank.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("ChallengeItem", "Txt_Rank", color, _data.rank);
			string url = "";
			// Sex codes 1, 2 and 3 pick an avatar; any other value falls back to the man icon.
			switch(_data.sex)
			{
			case 1:
				url = "icon/man_74";
				break;
			case 2:
				url = "icon/woman_74";
				break;
			case 3:
				url = "icon/barbarian_74";
				break;
			default:
				url = "icon/man_74";
				break;
			}
			PhotoImg.overrideSprite = Resources.Load<Sprite> (url);
			// Outbreak is shown as a percentage of 100 plus 10 per level, e.g. outbreak 3 gives
			// 130.
			Txt_OutBreak.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("ChallengeItem", "Txt_OutBreak", 100+10*_data.outbreak);
			Btn_Challenge.gameObject.SetActive(_type == LeaderboardType.Challenge);

			if(_data.viplv>0)
			{
				VipGO.transform.Find("VIP").gameObject.SetActive(false);
				VipGO.transform.Find("VIP2").gameObject.SetActive(true);
			}
			else{
				VipGO.transform.Find("VIP").gameObject.SetActive(true);
				VipGO.transform.Find("VIP2").gameObject.SetActive(false);
			}
			VipGO.transform.Find("Num/0").GetComponent<Image>().overrideSprite = Resources.Load<Sprite> ("icon/VipNum/"+_data.viplv);
		}
		
		private void clickChallenge()
		{
			Vector3 screenPos = Input.mousePosition;	
			
			bool[] arr = new bool[]{true, false, false, false, true};
			DialogSystem.Instance.ShowSocietyMemberBtnList(screenPos, null, (MemberBtnListDialog.ButtonName name)=>{
				// Only ViewInfo and AddFriend are handled; any other button name does nothing.
				switch(name)
				{
				case MemberBtnListDialog.ButtonName.ViewInfo:
					AttributeController.Instance.ShowUser(_data.uid, LeaderboardController.Instance.Show);
					break;
				case MemberBtnListDialog.ButtonName.AddFriend:
                        // The uid is held as a string, and int.Parse throws if it is not numeric.
                        Singleton<FriendModel>.Instance.AddFriend(int.Parse(_data.uid));
                        break;
				}
			}, arr);
		}
		
		void Start () 
		{
			// Added once in Start, but it reads _data at click time, so the rank it sends comes
			// from the latest SetData.
			Btn_Challenge.onClick.AddListener (
				() => {
					SendMessageUpwards ("LeaderChallenge", _data.rank.ToString(),SendMessageOptions.DontRequireReceiver);
				}
			);
		}

		/// <summary>
		/// Reapplies button visibility whenever a pooled row is re-enabled; LeaderboardView enables
		/// rows before calling SetData, so at that point this sees the previous type, and SetData
		/// then sets it again.
		/// </summary>
		void OnEnable()
		{
			Btn_Challenge.gameObject.SetActive(_type == LeaderboardType.Challenge);
		}
	}
}

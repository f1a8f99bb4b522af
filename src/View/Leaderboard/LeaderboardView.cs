/*
 * Drives the leaderboard scene, whose four panels in GO_Children are switched by Show.
 * UpdateChallengeView fills the challenge panel and keeps the LeaderChallengeVO that
 * UpdateOutbreak, ShowOutBreakTips, LeaderChallenge and the cooldown countdown in Update all read.
 * UpdateTotalView and UpdataRewardView fill the total and reward panels. Each list creates a fixed
 * pool of row objects on first use; later calls only activate, fill or hide those rows. Show
 * should run before the list updates, because every row is handed the stored board type.
 */
using UnityEngine;
using Galletor.Hunter.Model.Leaderboard;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Framework.GameTime;
using System.Collections.Generic;
using UnityEngine.UI;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Leaderboard
{
    [Framework.RequirePrefab("GUI/Leaderboard/LeaderboardView")]
	public class LeaderboardView : SceneBase
	{
	    
		public ImgStrView Isv_Power;
		public Text Txt_Rank;
		public Text Txt_Time;
		public Text Txt_CD;
		public Text Txt_Outbreak;
		public Button Btn_Outbreak;
		public Button Btn_Refresh;

		public SelectBar SBar;
		public Transform Tf_ItemList;
		public GameObject Prefab_ChallengeItem;
		public GameObject Prefab_RewardItem;

		public GameObject[] GO_Children;
		
		GameObject[] _ChallengeItems;
		LeaderChallengeVO _vo;
		Galletor.Hunter.Controller.Leaderboard.LeaderboardType _type;
		public Button Btn_OutBreakImg;

		public Text RewardText;
		public Button ExchangeBtn;


		/// <summary>
		/// Loads the localized label sprites into fixed child paths; if a child is renamed, Find
		/// returns null and that line throws.
		/// </summary>
		protected override void Awake()
		{
		    string path = ResourceManager.GetPath(false, true, "Leaderboard/zi-duihuan-bai");
            CachedTransform.Find("Center/SelectBar/ExchangeBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Leaderboard/zi-zongzhanli");
            CachedTransform.Find("Top/Power/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Leaderboard/zi-zongbang-bai");
            CachedTransform.Find("Center/SelectBar/TotalListBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Leaderboard/zi-tiaozhan-bai");
            CachedTransform.Find("Center/SelectBar/ChallengeBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Leaderboard/zi-huanyipi");
            CachedTransform.Find("Center/Content/Challenge/Btns/RefreshBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Leaderboard/zi-paimingjiangli-bai");
            CachedTransform.Find("Center/SelectBar/RewardBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Leaderboard/zi-baofa");
            CachedTransform.Find("Center/Content/Challenge/Btns/OutburstBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
		
		/// <summary>
		/// The enum's integer value picks the panel by index, so GO_Children needs at least four
		/// entries, and a value outside 0 to 3 hides every panel.
		/// </summary>
		public void Show(Galletor.Hunter.Controller.Leaderboard.LeaderboardType type)
		{
			_type = type;
			int t = (int)type;
			for(int i=0; i<4; i++)
			{
				GO_Children[i].SetActive(t == i);
			}
		}
		
		public void UpdateChallengeView(LeaderChallengeVO vo)
		{
			_vo = vo;
			Isv_Power.SetValue(vo.totalForce.ToString(), ImgStrView.PivotType.Left);
			Txt_Rank.text = string.Format(Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "dqpm"), vo.rank, vo.score);
			Txt_Time.text = string.Format(Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "cytzcs"), vo.remainBattleTimes,vo.maxBattleTimes);
			
			UpdateOutbreak();
			
			// The pool is built on the first call only. Cell height splits the parent's height
			// minus 24 into five rows, e.g. a 524-pixel parent gives 100-pixel cells; width is
			// fixed at 610.
			if(_ChallengeItems == null)
			{
				Tf_ItemList.GetComponent<GridLayoutGroup>().cellSize = new Vector2(610,(Tf_ItemList.parent.GetComponent<RectTransform>().rect.height-24)/5);
				_ChallengeItems = new GameObject[5];
				for(int i=0;i<5;i++)
				{
					GameObject go = UnityEngine.Object.Instantiate(Prefab_ChallengeItem);
					_ChallengeItems[i] = go;
					go.transform.SetParentTo(Tf_ItemList);
				}
			}
			
			// Entries past the fifth are ignored, and rows without an entry are hidden.
			for(int i=0; i<5;i++)
			{
				if(i<vo.list.Length)
				{
					_ChallengeItems[i].SetActive(true);
					_ChallengeItems[i].GetComponent<ChallengeItem>().SetData(_type, vo.list[i]);
				}
				else
				{
					_ChallengeItems[i].SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// Reads _vo, so UpdateChallengeView must have run first.
		/// </summary>
		public void UpdateOutbreak()
		{
			Txt_Outbreak.text = string.Format("X{0}", _vo.outBreak);
		}
		
		/// <summary>
		/// Called by name from a ChallengeItem's challenge button, and does nothing when special
		/// combat is not allowed. When a cooldown must be cleared, the player confirms the cost and
		/// is stopped if diamonds are short. The battle request is sent only from the buy-cooldown
		/// callback, so it always follows the purchase.
		/// </summary>
		public void LeaderChallenge(string rank)
		{
			if(!CombatUIController.Instance.CanCombatSpecial)
			{
				return;
			}
			if(LeaderboardModel.Instance.NeedClearCd)
			{
				DialogSystem.Instance.ShowAffirmDialog(string.Format(Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "qc"), _vo.clearCdCash.ToString()), Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "ts"), (()=>
				{
					if(UserModel.Instance.Diamond < _vo.clearCdCash)
					{
						DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "zsbz"), Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "cz"));
						return;
					}
					LeaderboardModel.Instance.RequestArenaBuycd(()=>LeaderboardModel.Instance.RequestBattle(rank));
				}));
			}
			else
			{
				LeaderboardModel.Instance.RequestBattle(rank);
			}
		}
		
		public void ShowOutBreakTips()
		{
			// The bonus percentage uses the same rule as the rows: outbreak 2 gives 120.
			string tips = string.Format(Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "qlbf"), 100+_vo.outBreak*10);
			tips+= Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "sm");
			tips+= Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "xhzs");
            tips += string.Format(Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "bfcs"), _vo.outBreak);
			DialogSystem.Instance.ShowTipsDialog(tips);
		}

		/// <summary>
		/// Rewrites the cooldown label every frame while the Challenge board is active and
		/// challenge data exists.
		/// </summary>
		void Update()
		{
			if(_type==Galletor.Hunter.Controller.Leaderboard.LeaderboardType.Challenge && _vo!=null)
			{
				string str = "00:00";
				// time is the seconds left until CdEndTime by the server clock. A CdEndTime of 0,
				// an end already past, or an empty formatted string all keep the default 00:00.
				int time = _vo.CdEndTime-TimeManager.NowServer;
				if(_vo.CdEndTime!=0 && time>=0)
				{
					string timeStr = TimeUtil.FormatSeconds(time);
					if(timeStr.Length>0)
					{
						str = string.Format("<color=red>{0}</color>", timeStr);
					}
				}
				Txt_CD.text = string.Format(Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "lqsj"), str);
			}
		}


		public Transform Tf_TotalList;
		GameObject[]    _totalItems;
		public Transform Tf_RewardList;
		GameObject[]    _rewardsItems;

		public Button Btn_Prev;
		public Button Btn_Next;
		public Text PageText;
		/// <summary>
		/// currentPage is zero-based and shown plus one. The pool holds ten rows while the cell
		/// height is still computed for five, and entries past the tenth are ignored.
		/// </summary>
		public void UpdateTotalView(List<LeaderChallengeEnemyVO> list,int currentPage)
		{

			PageText.text=(currentPage+1).ToString();
			if(_totalItems == null)
			{
				Tf_TotalList.GetComponent<GridLayoutGroup>().cellSize = new Vector2(610,(Tf_TotalList.parent.GetComponent<RectTransform>().rect.height-24)/5);
				_totalItems = new GameObject[10];
				for(int i=0;i<10;i++)
				{
					GameObject go = UnityEngine.Object.Instantiate(Prefab_ChallengeItem);
					_totalItems[i] = go;
					go.transform.SetParentTo(Tf_TotalList);
				}
			}
			
			for(int i=0; i<10;i++)
			{
				if(i<list.Count)
				{
					_totalItems[i].SetActive(true);
					_totalItems[i].GetComponent<ChallengeItem>().SetData(_type, list[i]);
				}
				else
				{
					_totalItems[i].SetActive(false);
				}
			}

		}
		/// <summary>
		/// Builds thirteen reward rows once; each call then enables all of them and gives each its
		/// 1-based tier number, so RewardItem.SetData is asked for tiers 1 to 13.
		/// </summary>
		public void UpdataRewardView()
		{
			if(_rewardsItems == null)
			{
				Tf_RewardList.GetComponent<GridLayoutGroup>().cellSize = new Vector2(610,(Tf_RewardList.parent.GetComponent<RectTransform>().rect.height-24)/5);
				_rewardsItems = new GameObject[13];
				for(int i=0;i<13;i++)
				{
					GameObject go = UnityEngine.Object.Instantiate(Prefab_RewardItem);
					_rewardsItems[i] = go;
					go.transform.SetParentTo(Tf_RewardList);
				}
			}
			RewardText.text="<color=#ff7700>排名奖励每天21：00通过邮件发放</color>";
			for(int i=0; i<13;i++)
			{
				_rewardsItems[i].SetActive(true);
				_rewardsItems[i].GetComponent<RewardItem>().SetData(i+1);
			}
		}

	}
}

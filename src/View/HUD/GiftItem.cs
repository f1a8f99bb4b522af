/*
 * One claimable gift row inside the gift dialog's grid. A Set method fills the title and the
 * reward icons in ItemGrid and binds AwardButton to a claim request. On the server reply the award
 * dialog is shown and package changes are applied. The row then moves to the next queued artifact
 * or recharge entry, or destroys itself. The state shared across calls is the current sid plus the
 * queue handed in by the dialog, which this row drains; when the last row goes, DestoryItem tells
 * HUDController to hide the gift icon.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;
using LitJson;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Net.Service;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.VO.Common;
using System;
using System.Collections.Generic;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Controller.HUD;

namespace Galletor.Hunter.View.HUD
{
	public class GiftItem :MonoBehaviour
	{
		public Text TitleText;

		public GameObject ItemGrid;

		public Button AwardButton;

		/// <summary>
		/// Pending artifact sids; SetArtifactAward dequeues from it, so its head is always the next
		/// one to show.
		/// </summary>
		private Queue<int> ArtifactAwardList;

        /// <summary>
        /// Pending recharge entries, drained the same way by SetRechargeItem.
        /// </summary>
        private Queue<JsonData> RechargeAwardList;


		/// <summary>
		/// sid of the gift now shown; every claim request sends it.
		/// </summary>
		private int sid = 0;
        /// <summary>
        /// How many more claims the current recharge entry allows, taken from the entry's
        /// remainNum.
        /// </summary>
        private int remainNum = 0;

		void Awake()
		{
			string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-lingqu");
			this.transform.Find("GetGiftBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
		}

        /// <summary>
        /// Clears the icons, then shows the seven-day login award for sid: one icon for each
        /// positive gold, diamond or exp amount, plus the parsed item list. RemoveAllListeners
        /// keeps a reused row from sending more than one claim per click.
        /// </summary>
        public void SetSevenLogin(int sid)
        {
            this.sid = sid;
            DisplayUtils.DestoryAllChildren(ItemGrid.transform);
            LoginAwardVO loginVO = Singleton<StaticHttpData>.Instance.GetSevenLoginAward(sid);
            TitleText.text = LanguageSystem.Instance.getReplaceTxt("GiftItem", "seven_gift", sid);

            if (loginVO.gold > 0) CreateGoldGO(loginVO.gold);
            if (loginVO.diamond > 0) CreateDiamondGO(loginVO.diamond);
            if (loginVO.exp > 0) CreateExpGO(loginVO.exp);
            if (!string.IsNullOrEmpty(loginVO.item)) CreateItemGO(loginVO.item);

            AwardButton.onClick.RemoveAllListeners();
            AwardButton.onClick.AddListener(() => {
                // The status is set to 2 on click, before the server replies.
                ActivityController.Instance.login_week_status = 2;
                 RewardLoginItem(1);
            });
        }


        /// <summary>
        /// Same layout as SetSevenLogin for the monthly award; the title also takes the current
        /// local month, and the claim uses type 2.
        /// </summary>
        public void SetMonthLogin(int sid)
        {
            this.sid = sid;
            DisplayUtils.DestoryAllChildren(ItemGrid.transform);
            LoginAwardVO loginVO = Singleton<StaticHttpData>.Instance.GetMonthLoginAward(sid);
            TitleText.text = LanguageSystem.Instance.getReplaceTxt("GiftItem", "login_gift", System.DateTime.Now.Month, sid);

            if (loginVO.gold > 0) CreateGoldGO(loginVO.gold);
            if (loginVO.diamond > 0) CreateDiamondGO(loginVO.diamond);
            if (loginVO.exp > 0) CreateExpGO(loginVO.exp);
            if (!string.IsNullOrEmpty(loginVO.item)) CreateItemGO(loginVO.item);

            AwardButton.onClick.RemoveAllListeners();
            AwardButton.onClick.AddListener(() =>
            {
                ActivityController.Instance.login_month_status = 2;
                 RewardLoginItem(2);
            });
        }

		/// <summary>
		/// Takes the shared queue and shows its next sid, or removes the row when the queue is
		/// empty. RewardArtifactItem calls this again with the same queue, so [5, 8] shows 5, then
		/// 8 after one claim, and the row goes after the second claim.
		/// </summary>
		public void SetArtifactAward(Queue<int> sidList)
		{
			ArtifactAwardList = sidList;
			if(ArtifactAwardList.Count<1)
			{
				DestoryItem();
			}
			else 
			{
	            sid = ArtifactAwardList.Dequeue();
				DisplayUtils.DestoryAllChildren(ItemGrid.transform);
				ArtifactRewardVO vo = Singleton<StaticHttpData>.Instance.GetArtifactRewardBySid(this.sid);

				TitleText.text = LanguageSystem.Instance.getReplaceTxt("GiftItem", "advance_gift",vo.name);
				CreateItemGO(vo.item_id);
				AwardButton.onClick.RemoveAllListeners();
				AwardButton.onClick.AddListener(RewardArtifactItem);
			}
		}


        /// <summary>
        /// Shows the next queued recharge entry, or removes the row when none is left; remainNum is
        /// kept so RewardRechargeItem knows when to move on.
        /// </summary>
        public void SetRechargeItem(Queue<JsonData> rechargeList)
		{
			RechargeAwardList = rechargeList;
			
			if(RechargeAwardList.Count<1)
			{
				DestoryItem();
			}
			else 
			{
				DisplayUtils.DestoryAllChildren(ItemGrid.transform);
                JsonData info = RechargeAwardList.Dequeue();
                sid = (int)info["sid"];
                remainNum = (int)info["remainNum"];

                RechargeActivityVO vo = Singleton<StaticHttpData>.Instance.GetRechargeBySid(sid);
                // A type other than 1, 2 or 3 leaves the title as it was.
                switch (vo.type)
                {
		            case 1:
                        TitleText.text = LanguageSystem.Instance.getReplaceTxt("GiftItem", "recharge_return", vo.diamond_misc);
			            break;
		            case 2:
                        TitleText.text = LanguageSystem.Instance.getReplaceTxt("GiftItem", "tyrant", vo.diamond_misc);
			            break;
		            case 3:
                        TitleText.text = LanguageSystem.Instance.getReplaceTxt("GiftItem", "consume_return", vo.diamond_misc);
			            break;
                }
				
				CreateItemGO(vo.item);

				AwardButton.onClick.RemoveAllListeners();
				AwardButton.onClick.AddListener(RewardRechargeItem);
			}
		}

		/// <summary>
		/// Each of the gold, diamond and exp builders adds one icon prefab with a fixed sprite and
		/// a '×N' count.
		/// </summary>
		private void CreateGoldGO(int gold)
		{
			GameObject item = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon",ItemGrid.transform);

			item.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_gold_88x88", typeof(Sprite)) as Sprite;
			item.transform.Find("Image").GetComponent<Image>().SetNativeSize();

			item.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", gold);
		}

		private void CreateDiamondGO(int diamond)
		{
			GameObject item = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon",ItemGrid.transform);

			item.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_diamond_88x88", typeof(Sprite)) as Sprite;
			item.transform.Find("Image").GetComponent<Image>().SetNativeSize();

			item.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", diamond);
		}

		private void CreateExpGO(int exp)
		{
			GameObject item = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon",ItemGrid.transform);

			item.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_EXP_88x88", typeof(Sprite)) as Sprite;
			item.transform.Find("Image").GetComponent<Image>().SetNativeSize();

			item.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", exp);
		}

		/// <summary>
		/// Parses a ';'-separated list of itemId_num or itemId_num_level, where level defaults to
		/// 0. Example: '1001_5;2002_1_3' gives item 1001 ×5 and item 2002 ×1 at level 3. The loop
		/// stops at the first blank segment, and int.Parse throws on a non-numeric part.
		/// </summary>
		private void CreateItemGO(string itemstring)
		{
			string[] items = itemstring.Split(new char[]{';'});
			foreach(string item in items)
			{
				if(item.Trim().Length==0)
				{
					break;
				}
				string[] strs = item.Split('_');
				PackageInfoVO vo = new PackageInfoVO();
				vo.itemId = int.Parse(strs[0]);
				vo.num = int.Parse(strs[1]);
				vo.level = strs.Length == 3 ? int.Parse(strs[2]) : 0;

				GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon",ItemGrid.transform);
				// Tapping an icon opens the item tips dialog for that item.
				go.GetComponent<ItemIconView>().Init(vo,(PackageInfoVO itemvo,object extra)=>{
					DialogSystem.Instance.ShowItemTipsDialog(itemvo,null);
				});
			}
		}



		/// <summary>
		/// Claims a login gift: type is 1 for the seven-day gift and 2 for the monthly one, and sid
		/// goes in the date field. On the reply the award dialog shows, package changes are applied
		/// and the row is removed.
		/// </summary>
		private void RewardLoginItem(int type)
		{
			WWWForm form = new WWWForm();
			form.AddField("type", type);
			form.AddField("date", sid);
			HTTP.JsonAct("?act=User.getGiftAward", form, (GameResponse ret) =>
			{
				if(ret.data["award"]!=null)
				{
					DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], 
						LanguageSystem.Instance.getReplaceTxt("GiftItem", "received"), 
						LanguageSystem.Instance.getReplaceTxt("GiftItem", "congratulations"), 
						() => {
						Singleton<TopMsgController>.Instance.ShowSlide(ret.data["award"]);
					});
				}

				if(ret.Data.Contains("packageChange"))
				{
					PackageChangeVO vo = ret.Data["packageChange"].GetType<PackageChangeVO>();
					Singleton<Model.Package.PackageModel>.Instance.ModifyPackage(vo);
				}
                DestoryItem();
			});
		}

		/// <summary>
		/// After the claim the same queue is passed back to SetArtifactAward, which shows the next
		/// artifact or removes the row.
		/// </summary>
		private void RewardArtifactItem()
		{
			WWWForm form = new WWWForm();
			form.AddField("sid", sid);
			HTTP.JsonAct("?act=ArtifactReward.getAward", form, (GameResponse ret) =>
            {
				if(ret.data["award"]!=null)
				{
					DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], 
						LanguageSystem.Instance.getReplaceTxt("GiftItem", "received"), 
						LanguageSystem.Instance.getReplaceTxt("GiftItem", "congratulations"), 
						() => {
						Singleton<TopMsgController>.Instance.ShowSlide(ret.data["award"]);
					});
				}

				if(ret.Data.Contains("packageChange"))
				{
					PackageChangeVO vo = ret.Data["packageChange"].GetType<PackageChangeVO>();
					Singleton<Model.Package.PackageModel>.Instance.ModifyPackage(vo);
				}
				SetArtifactAward(ArtifactAwardList);
			});
		}

        /// <summary>
        /// Each claim uses up one of remainNum, and the row moves to the next entry only when the
        /// count drops below 1. Example: with remainNum 2 the entry stays after the first claim (1
        /// left) and the row advances after the second (0).
        /// </summary>
        private void RewardRechargeItem()
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", sid);
            HTTP.JsonAct("?act=Recharge.award", form, (GameResponse ret) =>
            {
                if (ret.data["award"] != null)
                {
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"],
                        LanguageSystem.Instance.getReplaceTxt("GiftItem", "received"),
                        LanguageSystem.Instance.getReplaceTxt("GiftItem", "congratulations"));
                }

                if (ret.Data.Contains("packageChange"))
                {
                    PackageChangeVO vo = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<Model.Package.PackageModel>.Instance.ModifyPackage(vo);
                }
                remainNum--;
                if (remainNum < 1)
                    SetRechargeItem(RechargeAwardList);
            });
        }

		/// <summary>
		/// Destroy takes effect at the end of the frame, so the parent's child count still includes
		/// this row. A count below 2 means this is the last row, and the HUD gift icon is turned
		/// off.
		/// </summary>
		private void DestoryItem()
		{
			if(this.transform.parent.childCount<2)
			{
				HUDController.Instance.showGiftIcon = false;
				HUDController.Instance.CheckToGift(false);
			}
			else 
			{
				HUDController.Instance.showGiftIcon = true;
			}
			Destroy(this.gameObject);
		}

	}
}

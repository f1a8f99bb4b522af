/*
 * Runs a special-offer dialog: it lists discount packs of type 1 as clickable icons, shows the
 * selected pack's picture, price and contents, lets the player buy it with diamonds and counts
 * down the offer's remaining time. Selection and purchase are linked through PlayerPrefs:
 * GetGiftprize stores the chosen pack id under "id", BuyGiftBtn reads it back and records a
 * purchase under "succeed", and the countdown reads its seconds from "time". Init sizes the panel,
 * builds the icons and selects pack 1, while the per-pack purchase counts arrive from the server
 * into data.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.Common;
using LitJson;

#endregion

namespace Galletor.Hunter.View.Dialog
{
	[RequirePrefab("GUI/Special/SpecialPackageDialog")]
	public class SpecialDialog : DialogBase
	{
		private List<DiscountsVO> disVOs = new List<DiscountsVO>();
		private Dictionary<int, int> buyGift = new Dictionary<int, int>();
		public Transform Gift;
		public Transform GiftGrid;
		public Button mBuy;
		public Text mTime;
		public Transform HuaFei;
		private List<int> buysLists = new List<int>();
		private int overTime;
		private int actResidueTime;

		private struct BuyInfo
		{
			public int id;
			public int buyNum;
		}

		/// <summary>
		/// Holds the purchase count for each type-1 pack, filled from the SpecialOfferCtrl.main
		/// reply and checked by GetGiftprize against each pack's personal limit.
		/// </summary>
		private List<BuyInfo> data = new List<BuyInfo>();

		protected override void Awake()
		{
			base.Awake();
			Gift = transform.Find("Panel/Scroll/GiftBag");
			mTime = transform.Find("TimeText").GetComponent<Text>();
			GiftGrid = transform.Find("GiftBagContent").GetComponent<Transform>();
			mBuy.onClick.AddListener(BuyGiftBtn);
		}

		/// <summary>
		/// Prices the pack id last saved by GetGiftprize; without that key a new DiscountsVO is
		/// used. Of the four diamond and bag combinations, only enough diamonds together with a bag
		/// that is not full makes a purchase. The success message, the bought button state and the
		/// "succeed" key are all set before the buy request is sent, and the request's reply is not
		/// read.
		/// </summary>
		private void BuyGiftBtn()
		{
			DiscountsVO vo = new DiscountsVO();
			int haveDiamond = Singleton<UserModel>.Instance.Diamond;
			if (PlayerPrefs.HasKey("id"))
			{
				int id = PlayerPrefs.GetInt("id");
				vo = Singleton<StaticHttpData>.Instance.GetDiscounts(id);
			}

			WWWForm form = new WWWForm();
			form.AddField("id", vo.id);

			if ((haveDiamond < vo.price) && (Singleton<PackageModel>.Instance.IsFull == true))
			{
				DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "no diamond"));
				SetBuyButton(0);
				return;
			}
			else if ((haveDiamond < vo.price) && (Singleton<PackageModel>.Instance.IsFull == false))
			{
				DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "no diamond"));
				SetBuyButton(0);
				return;
			}
			else if ((haveDiamond >= vo.price) && (Singleton<PackageModel>.Instance.IsFull == false))
			{
				DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("dialog", "buy success"));
				SetBuyButton(1);
				PlayerPrefs.SetInt("succeed", vo.id);
				HTTP.JsonAct("?act=SpecialOfferCtrl.buy", form, (ret) => { }, true, false);
			}
			else if ((haveDiamond >= vo.price) && (Singleton<PackageModel>.Instance.IsFull == true))
			{
				DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "bag full"));
				SetBuyButton(0);
				return;
			}
		}

		/// <summary>
		/// State 0 shows the enabled buy button at a fixed 110 by 32 size, state 1 shows the
		/// disabled bought sprite at native size, and other values change nothing.
		/// </summary>
		private void SetBuyButton(int state)
		{
			if (state == 0)
			{
				mBuy.interactable = true;
				mBuy.transform.Find("Image").GetComponent<Image>().overrideSprite = (Sprite)Resources.Load("icon/Special/LJGM", typeof(Sprite));
				mBuy.transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(110, 32);
			}
			if (state == 1)
			{
				mBuy.interactable = false;
				mBuy.transform.Find("Image").GetComponent<Image>().overrideSprite = (Sprite)Resources.Load("icon/Special/YGM", typeof(Sprite));
				mBuy.transform.Find("Image").GetComponent<Image>().SetNativeSize();
			}
		}

		/// <summary>
		/// Selecting a pack sets the buy button only once purchase counts are in data. A pack
		/// missing from data yields a default BuyInfo with buyNum 0, which counts as still buyable.
		/// The id is saved to PlayerPrefs so that the buy button prices this pack.
		/// </summary>
		public void GetGiftprize(int id)
		{
			disVOs = Singleton<StaticHttpData>.Instance.GetAllDiscounts();
			if ((null != disVOs) && (disVOs.Count > 0))
			{
				DiscountsVO dis1 = disVOs.Find((s) =>
				{
					return s.id == id;
				});

				if (data != null && data.Count > 0)
				{
					BuyInfo info = new BuyInfo();
					info = data.Find(a => a.id == id);
					if (info.buyNum < dis1.personal_limit)
					{
						SetBuyButton(0);
					}
					else
					{
						SetBuyButton(1);
					}
				}
				transform.Find("Huafei/GiftImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/" + dis1.name_pic);
				SetItemGrid(dis1.item_num);
				PlayerPrefs.SetInt("id", dis1.id);
				transform.Find("Huafei/Num").GetComponent<ImgStrView>().SetValue(dis1.price, false, ImgStrView.PivotType.Left);
			}
		}

		/// <summary>
		/// Only a value of 1 stored under "succeed" puts the button into its bought state here. The
		/// icons are built from the cached discount list right away, while data is filled only
		/// inside the server reply, from ret.data["buy"] keyed by the pack id as a string.
		/// </summary>
		private void InitGift()
		{
			int index = PlayerPrefs.GetInt("succeed");
			if (index == 1)
			{
				SetBuyButton(1);
			}
			disVOs = Singleton<StaticHttpData>.Instance.GetAllDiscounts();
			HTTP.JsonAct("?act=SpecialOfferCtrl.main", null, (ret) =>
			{
				if ((null != disVOs) && (disVOs.Count > 0))
				{
					foreach (DiscountsVO vo in disVOs)
					{
						if (vo.type == 1)
						{

							BuyInfo info;
							info = new BuyInfo();
							info.id = vo.id;
							info.buyNum = (int)ret.data["buy"][vo.id.ToString()];
							data.Add(info);
						}
					}
				}
			}, true, false);
			if ((null != disVOs) && (disVOs.Count > 0))
			{
				foreach (DiscountsVO dis in disVOs)
				{
					if (1 == dis.type)
					{
						GameObject ItemIcon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIconSpecial", Gift);
						ItemIcon.transform.Find("GiftImage/Icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/" + dis.name_pic);
						ItemIcon.transform.Find("GiftImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/" + dis.icon);
						// Each lambda captures the dis of its own foreach iteration, so every icon
						// selects its own pack.
						ItemIcon.GetComponent<Button>().onClick.AddListener(() =>
						{
							GetGiftprize(dis.id);
						});

					}
				}
			}

		}

		public void Init()
		{
			transform.Find("Panel").GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 450);
			transform.Find("Panel").GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 191);
			transform.Find("Panel/Scroll").GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 470);
			transform.Find("Panel/Scroll").GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 191);
			InitGift();
			GetGiftprize(1);
		}

		/// <summary>
		/// Rebuilds the contents grid from a string such as '3001_5;3002_1;', which gives two icons
		/// showing ×5 and ×1; the empty piece left by a trailing ';' is skipped.
		/// </summary>
		private void SetItemGrid(string item)
		{
			DisplayUtils.DestoryAllChildren(GiftGrid);
			string[] dImage = item.Split(';');       //物品包中的物品 格式 【id_数量;】
			for (int i = 0; i < dImage.Length; i++)
			{
				if (string.IsNullOrEmpty(dImage[i])) continue;
				string[] item1 = dImage[i].Split('_');
				ItemVO vo = new ItemVO();
				vo = Singleton<StaticHttpData>.Instance.GetItem(int.Parse(item1[0]));
				var go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", GiftGrid);
				go.transform.Find("Image").GetComponent<Image>().overrideSprite = (Sprite)Resources.Load("icon/" + vo.icon, typeof(Sprite));
				go.transform.Find("NumText").GetComponent<Text>().text = "×" + item1[1];
				PackageInfoVO info = new PackageInfoVO();
				info.itemId = int.Parse(item1[0]);
				info.num = int.Parse(item1[1]);
				// The tips listener is attached from inside the callback given to
				// ItemIconView.Init, not directly on the button.
				go.GetComponent<ItemIconView>().Init(info, (clickInfo, obj) =>
				{
					go.GetComponent<Button>().onClick.AddListener(() =>
					{
						DialogSystem.Instance.ShowItemTipsDialog(clickInfo);
					});
				});
			}

		}

		#region  显示特惠条剩余时间及状态
		protected override void OnStart()
		{
			base.OnStart();
			SpecialCountDownDialog();
		}

		public void SpecialCountDownDialog()
		{
			StartCoroutine(changeTime());
		}

		/// <summary>
		/// Counts down from the seconds saved under "time"; without that key the count stays 0 and
		/// the loop never runs. Each second the value drops by one and is shown as hours, minutes
		/// and seconds, so 3725 reads 01:02:05. Reaching 0 shows the activity-over dialog once and
		/// ends the loop.
		/// </summary>
		IEnumerator changeTime()
		{
			if (PlayerPrefs.HasKey("time") == true)
			{
				actResidueTime = PlayerPrefs.GetInt("time");
			}

			while (actResidueTime > 0)
			{
				yield return new WaitForSeconds(1);
				actResidueTime--;
				if (actResidueTime == 0)
				{
					DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "activityOver"));
				}
				mTime.text = string.Format("{0:d2}:{1:d2}:{2:d2}" + Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "laterOver"), actResidueTime / 60 / 60, (actResidueTime / 60) % 60, actResidueTime % 60);
			}
		}

		/// <summary>
		/// Returns the current server time unchanged.
		/// </summary>
		public int GetSpecialGiftTime()
		{
			int serverNowTime = TimeManager.NowServer;
			return serverNowTime;
		}
		#endregion

	}
}

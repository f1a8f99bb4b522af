/*
 * Asks the server which gifts are waiting and builds one GiftItem row in GiftItemGrid for each
 * kind present: seven-day login, monthly login, artifact rewards and up to three recharge groups.
 * Each row later claims its gift and removes itself. Once the rows are built, Init sets the HUD
 * gift-icon flag from whether the grid has any rows. The callback given to Init runs when the
 * dialog closes.
 */
using UnityEngine;
using System.Collections.Generic;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using LitJson;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Model.Net.Service;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Model.Log;

namespace Galletor.Hunter.View.HUD
{
	[RequirePrefab("GUI/HUD/GiftInfoDialog")]
	public class GiftInfoDialog : DialogBase
	{
		public GameObject GiftItemGrid;

		/// <summary>
		/// Set by Init and run on close after the base close logic; a null callback is skipped.
		/// </summary>
		private System.Action CallBack = null;
		public void Init(System.Action callback)
		{
			CallBack = callback;
			// Rows are built only inside the response handler, so the grid stays empty until the
			// server answers.
			HTTP.JsonAct("?act=User.quickGift", null, (GameResponse ret) =>
			{
				// Only the first element is used; a null or empty array adds no row for this gift
				// kind.
				int[] seven_login = ret.data["LOGIN_GIFT_7"].GetType<int[]>();
				if(seven_login!=null&&seven_login.Length>0)
				{
				    GameObject go = DisplayUtils.CreateUiToParent("GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
					go.GetComponent<GiftItem>().SetSevenLogin(seven_login[0]);
					Debug.Log("CheckToShowGift2 七日登陆");
				}
				
		
				int[] month_login = ret.data["LOGIN_GIFT_31"].GetType<int[]>();
				if(month_login!=null&&month_login.Length>0)
				{
				    GameObject go = DisplayUtils.CreateUiToParent("GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
					go.GetComponent<GiftItem>().SetMonthLogin(month_login[0]);
					Debug.Log("CheckToShowGift2 每日登陆");
				}
				
				// All artifact sids go into one queue given to a single row, which shows them one
				// at a time and moves on after each claim.
				int[] new_artifact = ret.data["ArtifactReward"].GetType<int[]>();
				if(new_artifact!=null&&new_artifact.Length>0)
				{
					Queue<int> sidQueue = new Queue<int>();
					foreach(int sid in new_artifact)
					{
						sidQueue.Enqueue(sid);
					}
				    GameObject go = DisplayUtils.CreateUiToParent("GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
					go.GetComponent<GiftItem>().SetArtifactAward(sidQueue);
					Debug.Log("CheckToShowGift2 进阶日");
				}
				
				// Recharge entries are grouped by their configured type, which adds up to three
				// more rows.
				JsonData[] datas = ret.data["Recharge"].GetType<JsonData[]>();
				if(datas!=null&&datas.Length>0)
				{
					SetRechargeDatas(datas);
					Debug.Log("CheckToShowGift2 进阶日");
				}

				// With no row created, the gift-icon flag is cleared and the HUD told to recheck;
				// otherwise the flag is set so the icon stays.
				if (GiftItemGrid.transform.childCount < 1)
				{
                    HUDController.Instance.showGiftIcon = false;
                    HUDController.Instance.CheckToGift(false);
                }
			    else 
				{
					Debug.Log("CheckToShowGift2 GiftItemGrid.transform.childCount");
                    HUDController.Instance.showGiftIcon = true;
                }
			},true);
		}

		/// <summary>
		/// Looks up each entry's sid in the static recharge table and queues entries of type 1, 2
		/// and 3 separately, in server order; entries of any other type are dropped. Example: types
		/// [1, 3, 1] give a type-1 queue of two entries and a type-3 queue of one, so two rows.
		/// </summary>
		private void SetRechargeDatas(JsonData[] datas)
		{
		    Queue<JsonData> type1Queue = new Queue<JsonData>();
            Queue<JsonData> type2Queue = new Queue<JsonData>();
            Queue<JsonData> type3Queue = new Queue<JsonData>();
            foreach (JsonData info in datas) 
			{
                RechargeActivityVO rechargeVO = Singleton<StaticHttpData>.Instance.GetRechargeBySid((int)info["sid"]);
                switch (rechargeVO.type)
                {
                    case 1:
                        type1Queue.Enqueue(info);
                    break;
                case 2:
                        type2Queue.Enqueue(info);
                    break;
                case 3:
                        type3Queue.Enqueue(info);
                    break;
                }
			}
			if(type1Queue.Count>0)
			{
                GameObject go = DisplayUtils.CreateUiToParent("GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
                go.GetComponent<GiftItem>().SetRechargeItem(type1Queue);
			}
			if(type2Queue.Count>0)
			{
                GameObject go = DisplayUtils.CreateUiToParent("GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
                go.GetComponent<GiftItem>().SetRechargeItem(type2Queue);
			}
            if (type3Queue.Count > 0)
            {
                GameObject go = DisplayUtils.CreateUiToParent("GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
                go.GetComponent<GiftItem>().SetRechargeItem(type3Queue);
            }
		}

		public override void close ()
		{
			base.close();
            if (CallBack != null)
            {
                CallBack();
            }
		}

		protected override void Awake()
		{
			base.Awake();
			transform.Find("TitleText").GetComponent<Text>().text = LanguageSystem.Instance.getText("HUD", "GiftTitle");
			transform.Find("TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("RankActiveDialog", "closeTips");
		}
	}
}

/*
 * Builds one row of the VIP gift list: for a given VIP level it shows an intro text, one icon per
 * reward item and a claim button whose look and clickability follow a status code. Init must run
 * first; it looks up the level's config, parses its reward string into item records, fills the
 * icons and sets the button, in that order. Claiming posts the stored VIP level to the server,
 * shows the returned items and then runs the refresh callback the caller supplied, which lets the
 * owning list reload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Model.Vip;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Activity
{
    public class VipGiftBagRebateDetail : MonoBehaviour
    {
        public Text IntroText;
        public GameObject IconGrid;
        public Button RewardBtn;
        public Text RewardText;

        private VIPVo _recharge;
        private PackageInfoVO[] _itemInfo;
        private int _receive;
        private UserVO _vipLv;
        private Action _refreshCallback;
        private int _UserVipLev;

        /// <summary>
        /// Order matters here: _recharge is needed by SetInfo and GetItem, and _itemInfo must be
        /// parsed before SetItem runs. _UserVipLev only has to be set before a click, because
        /// RewardItem reads it when the button fires.
        /// </summary>
        public void Init(int vip, int status, int receive, Action callback)
        {
            _recharge = Singleton<StaticHttpData>.Instance.GetVipByVipLevel(vip);
            _receive = receive;
            _itemInfo = GetItem(_recharge.item.ToString());
            _refreshCallback = callback;
            SetInfo();
            SetItem();
            _UserVipLev = vip;
            SetButton(status);
		}

		private void SetInfo()
		{
			IntroText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "vip intro", _recharge.vip);
		}

		/// <summary>
		/// Parses a reward string of entries joined by ';', each 'id_count' or 'id_count_level'.
		/// For '101_2;205_1_3' the result is {id 101, num 2} and {id 205, num 1, level 3}. Empty
		/// entries and entries with fewer than two fields are skipped, and a non-numeric field
		/// makes int.Parse throw.
		/// </summary>
		private PackageInfoVO[] GetItem(string item)
		{
			string[] _item = item.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
			List<PackageInfoVO> _itemInfo = new List<PackageInfoVO>();
			for (int i = 0; i < _item.Length; i++)
			{
				string[] _allItem = _item[i].Split('_');
				if (_allItem.Length < 2) continue;
				PackageInfoVO info = new PackageInfoVO();
				info.itemId = int.Parse(_allItem[0]);
				info.num = int.Parse(_allItem[1]);
				if (_allItem.Length > 2)
				{
					info.level = int.Parse(_allItem[2]);
				}
				_itemInfo.Add(info);
			}
			return _itemInfo.ToArray();
		}

		private void SetItem()
		{
			for (int i = 0; i < _itemInfo.Length; i++)
			{
				GameObject _itemIcon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", IconGrid.transform);
				SetItemIcon(_itemIcon,_itemInfo[i]);
			}
		}

		private void SetItemIcon(GameObject ItemIcon, PackageInfoVO itemInfo)
		{
			Image icon = ItemIcon.transform.Find("Image").GetComponent<Image>();
			if (itemInfo.ItemVO.icon == "0")
			{
				icon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
			}
			else
			{
				icon.overrideSprite = Resources.Load("icon/" + itemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
			}
			icon.SetNativeSize();
			UIUVEffectItem _uvItem = ItemIcon.GetComponent<UIUVEffectItem>();
			_uvItem.GetComponent<Button>().onClick.AddListener(() =>
			{
				DialogSystem.Instance.ShowItemTipsDialog(itemInfo);
			});


			// The frame sprite is reset and any earlier effect removed before the quality switch,
			// so a quality outside 1 to 5 leaves the plain frame with no effect.
			ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
			if (_uvItem != null)
			{
				_uvItem.DestoryEffect();
			}
			// Qualities 3, 4 and 5 also configure an animated effect on the frame; 1 and 2 only
			// swap the frame colour.
			switch (itemInfo.ItemVO.quality)
			{
				case 1:
					ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
					break;
				case 2:
					ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
					break;
				case 3:
					ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
					_uvItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
					break;
				case 4:
					ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
					_uvItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
					break;
				case 5:
					ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
					_uvItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25, 14);
					break;
			}
			// A level from 1 up to one below the forge maximum shows as '+level', and a level at
			// or above the maximum shows the diamond marker instead; while the maximum is above 0,
			// a level of 0 shows neither.
			if (itemInfo.level < ForgeController.Instance.nMaxLev && itemInfo.level > 0)
			{
				ItemIcon.transform.Find("LevelText").gameObject.SetActive(true);
				ItemIcon.transform.Find("LevelText").GetComponent<Text>().text = string.Format("+{0}", itemInfo.level);
			}
			else if (itemInfo.level >= ForgeController.Instance.nMaxLev)
			{
				ItemIcon.transform.Find("Diamond").gameObject.SetActive(true);
			}
			// NumText is shown in both branches: a count above 1 reads like '×3', and otherwise it
			// shows the item's configured level with a level suffix.
			if (itemInfo.num > 1)
			{
				ItemIcon.transform.Find("NumText").gameObject.SetActive(true);
				ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", itemInfo.num);
			}
			else
			{
				ItemIcon.transform.Find("NumText").gameObject.SetActive(true);
				ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("{0}级", itemInfo.ItemVO.level);
			}
		}

		/// <summary>
		/// Status 1 means claimable: the button is enabled and gets the claim sprite and the click
		/// handler. Status 0 and 2 disable it with a not-yet or an already-claimed sprite, and any
		/// other value disables it without changing the sprite.
		/// </summary>
		private void SetButton(int status)
		{
			if (status != 1)
			{
				RewardBtn.interactable = false;
				if (status == 0)
				{
					string _notPath1 = ResourceManager.GetPath(false, true, "Activity/NotAward-2");
                    RewardBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(_notPath1);
                }
                else if (status == 2)
                {
                    string _hasPath = ResourceManager.GetPath(false, true, "Activity/HasAward-2");
                    RewardBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(_hasPath);
                    RewardBtn.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                }
			}
			else
			{ 
				RewardBtn.interactable = true;
                string _getPath = ResourceManager.GetPath(false, true, "Activity/GetAward-2");
                RewardBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(_getPath);
                RewardBtn.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                RewardBtn.onClick.AddListener(RewardItem);
			}
		}

		/// <summary>
		/// The reply is only acted on when it carries getVipGift. The slide message and the refresh
		/// callback run from the callback handed to ShowGetItemDialog, not directly on the reply.
		/// </summary>
		private void RewardItem()
		{
            WWWForm form = new WWWForm();
                form.AddField("vip",_UserVipLev);
                HTTP.JsonAct("?act=Vip.getVipGift", form, (ret) =>
                {
                    if (ret.data["getVipGift"] != null)
                    {
						DialogSystem.Instance.ShowGetItemDialog(ret.data["getVipGift"], Singleton<LanguageSystem>.Instance.getText("activity", "vip title"), Singleton<LanguageSystem>.Instance.getText("common", "get item"), () =>
						{
                            Singleton<TopMsgController>.Instance.ShowSlide(ret.data["getVipGift"]);
                            _refreshCallback.Invoke();
                        });
                    }
                }, true, false);
		}
	}
}

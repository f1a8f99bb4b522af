/*
 * Shows one recharge-rebate entry: Init looks up the recharge record by sid in StaticHttpData,
 * takes its first reward item, then fills the intro text, the item icon and the reward button in
 * that order. Records of type 2 use the "AllServer" child layout and all others the "Single"
 * layout, which also shows how many times the reward was received. The status value picks the
 * button state, and only status 1 wires RewardItem, which posts the sid to the server. When the
 * reward dialog is closed, a type 2 entry greys its own button, while other types hand the refresh
 * to the owner's callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.TopMsg;


using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Activity
{
    public class RebateDetailView : MonoBehaviour
    {
        /// <summary>
        /// Frame object whose own Image carries the quality background; its children "Image",
        /// "LevelText", "Diamond" and "NumText" are found by name in SetItemIcon.
        /// </summary>
        public GameObject ItemIcon;
        public Text IntroText;
        /// <summary>
        /// Assigned in SetInfo from whichever layout is activated, so SetButton only works after
        /// SetInfo has run.
        /// </summary>
        private Button _rewardBtn;

        private RechargeActivityVO _recharge;
        private PackageInfoVO _itemInfo; 
        /// <summary>
        /// Times already received, shown against the record's receive_num in the single layout
        /// only.
        /// </summary>
        private int _receive;

        /// <summary>
        /// Called after a non-type-2 reward is claimed, so the owner can rebuild its list.
        /// </summary>
        private Action _refreshCallback;

        /// <summary>
        /// Status is read only by SetButton: 1 enables claiming, 0 and 2 disable with their own
        /// sprites, and any other value disables without changing the sprite.
        /// </summary>
        public void Init(int sid, int status, int receive = 0, Action callback = null)
        {
            _recharge = Singleton<StaticHttpData>.Instance.GetRechargeBySid(sid);
            _receive = receive;
            // Only the first entry of the record's item string becomes the displayed item.
            _itemInfo =  GetItem(_recharge.item);
            _refreshCallback = callback;

            SetInfo();
            SetItemIcon();
            SetButton(status);
        }

        private void SetInfo()
        {
            // Only one of the two layouts is switched on here; the other keeps whatever active
            // state the prefab gave it.
            if(_recharge.type == 2) {
                base.transform.Find("AllServer").gameObject.SetActive(true);
                _rewardBtn = base.transform.Find("AllServer/Button").GetComponent<Button>();
                IntroText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "all rebate intro", _recharge.diamond_misc);
            }
            else
            {
                base.transform.Find("Single").gameObject.SetActive(true);
                _rewardBtn = base.transform.Find("Single/Button").GetComponent<Button>();
                IntroText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "consume rebate intro", _recharge.diamond_misc, _recharge.receive_num);
                // Shows the received count against the allowed count, e.g. 1 of 3.
                base.transform.Find("Single/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "award time", _receive, _recharge.receive_num);
            }
        }
        private PackageInfoVO GetItem(string item)
        {
            // Entries are split on ';' with empty ones dropped, so "1001_5;;2002_1;" yields two
            // entries and only "1001_5" is used. Each entry has the form id_count with an optional
            // third level field: "1001_5_3" gives itemId 1001, num 5, level 3.
            var itemArray = item.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
       
            var countArray = itemArray[0].Split('_');
            // An entry without a count field produces no item.
            if (countArray.Length < 2)
            {
                return null;
            }

            PackageInfoVO item_one = new PackageInfoVO();
            item_one.itemId = int.Parse(countArray[0]);
            item_one.num = int.Parse(countArray[1]);
            if (countArray.Length > 2)
            {
                item_one.level = int.Parse(countArray[2]);
            }
            return item_one;
        }
        private void SetItemIcon()
        {
            var image = ItemIcon.transform.Find("Image").GetComponent<Image>();
            // An icon value of the string "0" selects a fixed fallback sprite instead of a path
            // built from the icon name.
            if (_itemInfo.ItemVO.icon == "0")
            {
                image.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                image.overrideSprite = Resources.Load("icon/" + _itemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            // Resizes the inner image to the loaded sprite's pixel size.
            image.SetNativeSize();

			// The frame is reset to its base sprite and any running UV effect destroyed before the
			// quality switch, so a reused view does not keep the previous item's effect.
			UIUVEffectItem uv = ItemIcon.GetComponent<UIUVEffectItem>();
			ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
			if(uv != null)
			{
				uv.DestoryEffect();
			}
			// Qualities 1 to 5 pick a frame sprite, and 3 to 5 also start an animated effect when
			// the component exists; any other quality keeps the base frame with no effect.
			switch (_itemInfo.ItemVO.quality)
			{
			case 1:
				ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
				break;
			case 2:
				ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
				break;
			case 3:
				ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
				if (uv != null) uv.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4,4, new Vector3(1.2f,1.2f,1.2f),16,14,true,false);
				break;
			case 4:
				ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
				if (uv != null) uv.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4,4, new Vector3(1.2f,1.2f,1.2f),16,14,true,false);

				break;
			case 5:
				ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
				if (uv != null) uv.SetConfig (Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3 (1f, 1f, 1f), 25, 14, true, false);
				break;
			}

            // With nMaxLev 10, level 3 shows "+3", level 10 or more shows the Diamond marker, and
            // level 0 shows neither.
            if (_itemInfo.level < ForgeController.Instance.nMaxLev && _itemInfo.level > 0)
            {
                ItemIcon.transform.Find("LevelText").gameObject.SetActive(true);
                ItemIcon.transform.Find("LevelText").GetComponent<Text>().text = string.Format("+{0}", _itemInfo.level);
            }
            //满级 钻石图标 
            else if (_itemInfo.level >= ForgeController.Instance.nMaxLev)
            {
                ItemIcon.transform.Find("Diamond").gameObject.SetActive(true);
            }
            // A count above one shows "×num"; otherwise the same label shows the item definition's
            // level (ItemVO.level, not the parsed level) with a level suffix.
            if (_itemInfo.num > 1)
            {
                ItemIcon.transform.Find("NumText").gameObject.SetActive(true);
                ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", _itemInfo.num);
            }
            else
            {
                ItemIcon.transform.Find("NumText").gameObject.SetActive(true);
                ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("{0}级", _itemInfo.ItemVO.level);
            }
            // The view's first child is the tap target for item tips; its listeners are cleared
            // first so repeated Init calls do not stack tip dialogs.
            var btn = base.gameObject.transform.GetChild(0).gameObject; 
            btn.GetComponent<Button>().onClick.RemoveAllListeners();
            btn.GetComponent<Button>().onClick.AddListener(() =>
            {
                DialogSystem.Instance.ShowItemTipsDialog(_itemInfo);
            });
        }


        private void SetButton(int status)
        {
            if(status != 1)
            {
                _rewardBtn.interactable = false;
                if(status == 0)
                {
                    string path = ResourceManager.GetPath(false, true, "Activity/NotAward-2");
                    _rewardBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                    
                }
                else if(status == 2)
                {
                    string path = ResourceManager.GetPath(false, true, "Activity/HasAward-2");
                    _rewardBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                    // Only the status 2 and status 1 branches resize the image to the new sprite.
                    _rewardBtn.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                }
            }
            else
            {
                _rewardBtn.interactable = true;
                string path = ResourceManager.GetPath(false, true, "Activity/GetAward-2");
                _rewardBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                _rewardBtn.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                _rewardBtn.onClick.AddListener(RewardItem);
            }
        }
        private void RewardItem()
        {
            // The claim request carries only the record's sid as a form field.
            var data = new WWWForm();
            data.AddField("sid", _recharge.sid);

            HTTP.JsonAct("?act=Recharge.award", data, (ret) =>
            {
                // A response without an award entry leaves the button and view unchanged.
                if (ret.data["award"] != null)
                {
                    var titleName = (_recharge.type == 2) ? "all rebate title" : "consume rebate title";
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], Singleton<LanguageSystem>.Instance.getText("activity", titleName)
                    , Singleton<LanguageSystem>.Instance.getText("common", "get item"), () =>
                    {
                        // Runs when the reward dialog's callback fires, after the award list has
                        // been shown.
                        Singleton<TopMsgController>.Instance.ShowSlide(ret.data["award"]);
                    
                        // A type 2 entry updates in place by switching to the status 2 look; other
                        // types rely on the owner's callback to redraw.
                        if(_recharge.type == 2) {
                            SetButton(2);

                        }
                        else if(_refreshCallback != null)
                        {
                            _refreshCallback();
                        }
                    });
                }
            });
        }
    }
}

/*
 * Builds one reward row of a recharge activity panel: a view calls Init or InitRecharge with a
 * recharge id, the player's status, the claim count and a refresh callback. Both entry points load
 * the static recharge config, parse its item string into PackageInfoVO entries, fill the intro and
 * claim-count texts, spawn one icon per item under IconGrid and set up the claim button. The two
 * differ only in the intro text key. Claiming posts the id to the server, shows the awarded items
 * and then invokes the stored callback so the owning view can reload.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

// ReSharper disable once CheckNamespace
namespace Galletor.Hunter.View.Activity
{
    public class SingleRebateDetail : MonoBehaviour
    {
        public Text         IntroText;

        public GameObject   IconGrid;

        public Button       RewardBtn;

        public Text         RewardText;

        /// <summary>
        /// Static config for this row, looked up by sid; its item, diamond_misc, receive_num, sid
        /// and type fields drive the texts, icons, request and dialog title.
        /// </summary>
        private RechargeActivityVO _recharge;
        private PackageInfoVO[] _itemInfo;
        /// <summary>
        /// Claim count reported by the server, shown against the config's receive_num.
        /// </summary>
        private int _receive;

        /// <summary>
        /// Run after a successful claim once the reward dialog closes; the views pass their own
        /// Init here so the list is rebuilt.
        /// </summary>
        private Action _refreshCallback;

        /// <summary>
        /// Order matters: _recharge and _itemInfo must be set before SetInfo, SetItem and SetButton
        /// read them.
        /// </summary>
        public void Init(int sid, int status, int receive, Action callback)
        {
            _recharge = StaticHttpData.Instance.GetRechargeBySid(sid);
            _receive = receive;
            _itemInfo = GetItem(_recharge.item);

            _refreshCallback = callback;

            SetInfo();

            SetItem();

            SetButton(status);
        }

        /// <summary>
        /// Same steps as Init, but the intro uses the single recharge key instead of the single
        /// rebate key.
        /// </summary>
        public void InitRecharge(int sid, int status, int receive, Action callback)
        {
            _recharge = StaticHttpData.Instance.GetRechargeBySid(sid);
            _receive = receive;
            _itemInfo = GetItem(_recharge.item);

            _refreshCallback = callback;

            SetRechargeInfo();

            SetItem();

            SetButton(status);
        }

        void SetInfo()
        {
            IntroText.text = LanguageSystem.Instance.getReplaceTxt("activity", "single rebate intro", _recharge.diamond_misc, _recharge.receive_num);

            // Shows claims made against the allowed count, for example 1 of 3.
            transform.Find("Back/Single/Text").GetComponent<Text>().text =
                LanguageSystem.Instance.getReplaceTxt("activity", "award time", _receive, _recharge.receive_num);
        }

        void SetRechargeInfo()
        {
            IntroText.text = LanguageSystem.Instance.getReplaceTxt("activity", "single recharge intro", _recharge.diamond_misc, _recharge.receive_num);

            transform.Find("Back/Single/Text").GetComponent<Text>().text =
                LanguageSystem.Instance.getReplaceTxt("activity", "award time", _receive, _recharge.receive_num);
        }

        /// <summary>
        /// Parses entries separated by ';', each shaped 'itemId_num' or 'itemId_num_level'. For
        /// example "101_5;202_1_3" gives item 101 with num 5, and item 202 with num 1 and level 3.
        /// Entries with fewer than two parts are skipped, an empty string yields an empty array,
        /// and a non-numeric part makes int.Parse throw.
        /// </summary>
        PackageInfoVO[] GetItem(string item)
        {
            var items = item.Split(new []{";"}, StringSplitOptions.RemoveEmptyEntries);
            var retinfo = new List<PackageInfoVO>();

            for (int i = 0; i < items.Length; i++)
            {
                var one = items[i].Split('_');
                if(one.Length < 2)
                    continue;

                var info = new PackageInfoVO();
                info.itemId = int.Parse(one[0]);
                info.num = int.Parse(one[1]);
                if (one.Length > 2)
                {
                    info.level = int.Parse(one[2]);
                }

                retinfo.Add(info);
            }

            return retinfo.ToArray();
        }

        /// <summary>
        /// Adds one ItemIcon prefab under IconGrid per parsed item, in the order they appear in the
        /// item string.
        /// </summary>
        void SetItem()
        {
            for (int i = 0; i < _itemInfo.Length; i++)
            {
                var itemIcon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", IconGrid.transform);
                SetItemIcon(itemIcon, _itemInfo[i]);
            }
        }

        void SetItemIcon(GameObject ItemIcon, PackageInfoVO itemInfo)
        {
            var image = ItemIcon.transform.Find("Image").GetComponent<Image>();
            // An icon name of "0" falls back to the icon/item_1 sprite.
            if (itemInfo.ItemVO.icon == "0")
            {
                image.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                image.overrideSprite = Resources.Load("icon/" + itemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            image.SetNativeSize();

            //设置静态品质效果
            UIUVEffectItem cloneEffect = ItemIcon.GetComponent<UIUVEffectItem>();
            cloneEffect.GetComponent<Button>().onClick.AddListener(() =>
            {
                DialogSystem.Instance.ShowItemTipsDialog(itemInfo, null, PropsController.PropsButton.NullBtn);
            });

            // The frame is reset to icon/0 and any old effect is removed before the quality
            // switch, so qualities outside 1 to 5 keep the plain frame and no effect.
            ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (cloneEffect != null)
            {
                cloneEffect.DestoryEffect();
            }

            // Qualities 1 and 2 only change the frame colour; 3 to 5 also configure the animated
            // effect, each with its own texture and parameters.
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
                    cloneEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 4:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    cloneEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 5:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    cloneEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25, 14);
                    break;
            }

            // A level above 0 and below ForgeController's nMaxLev shows as "+level"; a level at or
            // above the max shows the Diamond marker instead.
            if (itemInfo.level < ForgeController.Instance.nMaxLev && itemInfo.level > 0)
            {
                ItemIcon.transform.Find("LevelText").gameObject.SetActive(true);
                ItemIcon.transform.Find("LevelText").GetComponent<Text>().text = string.Format("+{0}", itemInfo.level);
            }
            else if (itemInfo.level >= ForgeController.Instance.nMaxLev)
            {
                ItemIcon.transform.Find("Diamond").gameObject.SetActive(true);
            }
            // More than one item shows the count as "×num"; a single item shows the item config's
            // own level with a level suffix instead.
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
        /// Status 1 means claimable: the button is enabled, shows the claim sprite and gets
        /// RewardItem as its listener. Status 0 and 2 disable it and show the not-reached or
        /// already-claimed sprite; any other value only disables it and leaves the sprite as is.
        /// </summary>
        void SetButton(int status)
        {
            if (status == 1)
            {
                RewardBtn.interactable = true;

                var path = ResourceManager.GetPath(false, true, "Activity/GetAward-2");
                RewardBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                RewardBtn.transform.Find("Image").GetComponent<Image>().SetNativeSize();

                RewardBtn.onClick.AddListener(RewardItem);
            }
            else
            {
                RewardBtn.interactable = false;
                if (status == 0)
                {
                    var path = ResourceManager.GetPath(false, true, "Activity/NotAward-2");
                    RewardBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                }
                else if (status == 2)
                {
                    var path = ResourceManager.GetPath(false, true, "Activity/HasAward-2");
                    RewardBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                    RewardBtn.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                }
            }
        }

        /// <summary>
        /// Sends sid to Recharge.award. Only a response with an award field opens the dialog;
        /// otherwise nothing changes on screen and the callback is not run.
        /// </summary>
        void RewardItem()
        {
            WWWForm data = new WWWForm();
            data.AddField("sid", _recharge.sid);

            HTTP.JsonAct("?act=Recharge.award", data, (ret) =>
            {
                if (ret.data["award"] != null)
                {
                    // Recharge types 2 and 4 use the all-rebate title, every other type the
                    // consume-rebate title.
                    var title = (_recharge.type == 2 || _recharge.type == 4) ? "all rebate title" : "consume rebate title";
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], LanguageSystem.Instance.getText("activity", title),
                        LanguageSystem.Instance.getText("common", "get item"), () =>
                        {
                            //tips
                            TopMsgController.Instance.ShowSlide(ret.data["award"]);

                            // Runs after the slide message so the owning view reloads its data and
                            // rebuilds the rows.
                            _refreshCallback();
                        }, false, false);
                }
            }, true, false);
        }
    }
}

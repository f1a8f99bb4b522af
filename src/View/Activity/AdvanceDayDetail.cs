/*
 * One reward tier row of the advance-day activity. Init stores the tier sid and a refresh
 * callback, fills the title and item icons from the static reward config, and sets the claim
 * button for the given status. A click while claimable posts the sid. The response shows the
 * award, applies package changes, marks the button claimed and then calls the refresh callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Activity
{
    /// <summary>
    /// 进阶日活动的一档奖励
    /// </summary>
    public class AdvanceDayDetail : MonoBehaviour
    {
        public Text NameText;
        public GameObject ItemGrid;
        public Button AwardBtn;

        private int _sid;
        private Action _refresh;

        /// <summary>
        /// status: 0 可领取，1 已领取，2 未达成
        /// </summary>
        public void Init(int sid, int status, Action refresh)
        {
            _sid = sid;
            _refresh = refresh;
            ArtifactRewardVO vo = Singleton<StaticHttpData>.Instance.GetArtifactRewardBySid(sid);
            NameText.text = LanguageSystem.Instance.getReplaceTxt("GiftItem", "advance_gift", vo.name);
            CreateItems(vo.item_id);
            SetButton(status);
        }

        /// <summary>
        /// 奖励物品：id_数量[_等级] 以分号分隔
        /// </summary>
        private void CreateItems(string itemString)
        {
            // Old icons are destroyed first so that calling Init again does not stack duplicates.
            DisplayUtils.DestoryAllChildren(ItemGrid.transform);
            foreach (string item in itemString.Split(';'))
            {
                if (item.Trim().Length == 0)
                {
                    continue;
                }
                // Example: "1001_5;2002_1_3;" gives item 1001 x5 at level 0 and item 2002 x1 at
                // level 3, and the empty piece after the last ';' is skipped. A level is read only
                // when there are exactly three parts. A non-numeric or absent id or count throws.
                string[] strs = item.Split('_');
                PackageInfoVO vo = new PackageInfoVO();
                vo.itemId = int.Parse(strs[0]);
                vo.num = int.Parse(strs[1]);
                vo.level = strs.Length == 3 ? int.Parse(strs[2]) : 0;
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                go.GetComponent<ItemIconView>().Init(vo, (itemvo, extra) =>
                {
                    DialogSystem.Instance.ShowItemTipsDialog(itemvo, null);
                });
            }
        }

        private void SetButton(int status)
        {
            string path;
            // Listeners are cleared on every call so RewardItem is never attached twice. Any
            // status other than 0 or 1 is shown as not reached.
            AwardBtn.onClick.RemoveAllListeners();
            if (status == 0)
            {
                AwardBtn.interactable = true;
                path = "Activity/GetAward-2";
                AwardBtn.onClick.AddListener(RewardItem);
            }
            else
            {
                AwardBtn.interactable = false;
                path = status == 1 ? "Activity/HasAward-2" : "Activity/NotAward-2";
            }
            // The state sprite goes on the child named Image, which the prefab must contain.
            Image image = AwardBtn.transform.Find("Image").GetComponent<Image>();
            image.overrideSprite = Resources.Load<Sprite>(ResourceManager.GetPath(false, true, path));
            image.SetNativeSize();
        }

        private void RewardItem()
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", _sid);
            HTTP.JsonAct("?act=ArtifactReward.getAward", form, (GameResponse ret) =>
            {
                if (ret.data["award"] != null)
                {
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"],
                        LanguageSystem.Instance.getReplaceTxt("GiftItem", "received"),
                        LanguageSystem.Instance.getReplaceTxt("GiftItem", "congratulations"),
                        () =>
                        {
                            // The slide notice is passed as the dialog's callback instead of being
                            // shown at once.
                            Singleton<TopMsgController>.Instance.ShowSlide(ret.data["award"]);
                        });
                }
                if (ret.data["packageChange"] != null)
                {
                    PackageChangeVO vo = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(vo);
                }
                // The button is set to claimed locally as soon as the response arrives, without
                // reading the status back from the server.
                SetButton(1);
                if (_refresh != null)
                {
                    _refresh();
                }
            });
        }
    }
}

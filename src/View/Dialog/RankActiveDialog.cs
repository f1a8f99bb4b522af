/*
 * Shows the current ranking activity: Init requests it from the server, uses the returned activity
 * type both to index the WorshipType table and to load the static RankActiveVO config, and stores
 * the countdown end time. From these it fills the title and first-place text, three reward grids
 * built from item strings, and a remaining-time label. Update refreshes that label about once a
 * minute by comparing against the last shown value. The view-rank button opens the social worship
 * view for the same type and closes the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.Social;

namespace Galletor.Hunter.View.Dialog
{
    [Galletor.Hunter.Framework.RequirePrefab("GUI/Activity/RankActiviDlg")]
    public class RankActiveDialog : DialogBase
    {
        public Text TitleText;
        public Text LastTimeText;
        public Text RankText;

        public Button ViewRankBtn;

        public GameObject FirstGrid;
        public Text SecondRankText;
        public GameObject SecondGrid;
        public Text ThirdRankText;
        public GameObject ThirdGrid;

        /// <summary>
        /// Absolute end time in the same seconds scale as TimeManager.NowServer.
        /// </summary>
        private int endTime;

        WorshipType currentType;
        RankActiveVO _rankActive;
        /// <summary>
        /// Seconds remaining at the last label refresh; Update compares against it.
        /// </summary>
        int lastTime;
        /// <summary>
        /// Position in this array must match the server's activity type number, e.g. 3 maps to
        /// mount and 0 to none.
        /// </summary>
        WorshipType[] types = new WorshipType[] 
        {
            WorshipType.none,
            WorshipType.lv,
            WorshipType.likewise,
            WorshipType.mount,
            WorshipType.eternal,
            WorshipType.godhead,
            WorshipType.fight,

        };
        public void Init()
        {
            HTTP.JsonAct("?act=Ranking.rankactivi", null, (ret) =>
            {
                currentType = types[(int)ret.data["activitype"]];
                _rankActive = Singleton<StaticHttpData>.Instance.GetRankActiveByType((int)ret.data["activitype"]);
                endTime = (int)ret.data["countdown"];
                // The server also returns the first-place player's name, which goes into the rank
                // text.
                SetInfoView(ret.data["firstname"].GetType<string>());

                SetGridInfo();
                SetCountDownTime();
                ViewRankBtn.onClick.RemoveAllListeners();
                ViewRankBtn.onClick.AddListener(() =>
                {
                    SocialController.Instance.Init(SocialController.SocialType.Worship,currentType);
                    base.close();
                });
            });
        }
        /// <summary>
        /// WorshipType.none has no case, so the title keeps the prefab's text and the type label
        /// stays empty.
        /// </summary>
        void SetInfoView(string name)
        {            
            string type = string.Empty;

            switch(currentType)
            {
                case WorshipType.lv :
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "level_activity");
                    type = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "level");
                    break;

                case WorshipType.fight :
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "fight_activity");
                      type = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "fight");
                    break;

                case WorshipType.likewise:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "likewise_activity");
                      type = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "likewise");
                    break;

                case WorshipType.mount:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "mount_activity");
                     type = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "mount");
                    break;

                case WorshipType.eternal:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "eternal_activity");
                    type = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "eternal");
                    break;

                case WorshipType.godhead:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "godhood_activity");
                    type = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "godhood");
                    break;
            }

             // The type label and first-place name fill the "rank1" template.
             RankText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("RankActiveDialog", "rank1", type, name);
        }
        void SetGridInfo()
        {
            
            SetItemGrid(_rankActive.item_1, FirstGrid);
            // The first two ';'-separated parts of the second-place ranking string fill the "rank"
            // template, so the string needs at least two parts.
            var second = _rankActive.ranking_2.Split(';');
            SecondRankText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("RankActiveDialog", "rank", second[0], second[1]);

            SetItemGrid(_rankActive.item_2, SecondGrid);
            var third = _rankActive.ranking_3.Split(';');           
            ThirdRankText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("RankActiveDialog", "rank", third[0], third[1]);
            SetItemGrid(_rankActive.item_3, ThirdGrid);
        }
        /// <summary>
        /// Clears the grid, then builds one icon for each non-empty ';' entry. A two-field entry
        /// "2001_3" gives count 3. With three or more fields, "2001_5_1" reads the second field as
        /// level 5 and leaves count 1, which is a different field order from
        /// RebateDetailView.GetItem.
        /// </summary>
        void SetItemGrid(string item, GameObject grid)
        {
            DisplayUtils.DestoryAllChildren(grid.transform);
            var nums = item.Split(';');
            foreach (var i in nums)
            {
                if (string.IsNullOrEmpty(i))
                    continue;
                var count = i.Split('_');
                var PIitem = new PackageInfoVO();
                PIitem.itemId = int.Parse(count[0]);
                PIitem.num = 1;
                if (count.Length > 2)
                {
                    PIitem.level = int.Parse(count[1]);
                }
                else
                {
                    PIitem.num = int.Parse(count[1]);
                }
                var go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", grid.transform);
                // The click handler ignores its arguments and shows tips for the PIitem it
                // captures; PIitem is declared inside the loop, so each icon gets its own item.
                go.GetComponent<ItemIconView>().Init(PIitem, (PackageInfoVO clickInfo, object obj) =>
                {
                    DialogSystem.Instance.ShowItemTipsDialog(PIitem);
                });
            }
        }

        void SetCountDownTime()
        {
            // Remaining seconds become days, hours and minutes: 90061 s shows 1 day, 1 hour, 1
            // minute.
            lastTime = endTime - TimeManager.NowServer;
            var timeSpan = new TimeSpan(0, 0, 0, lastTime);
            LastTimeText.text = string.Format(Singleton<LanguageSystem>.Instance.getReplaceTxt("RankActiveDialog", "LastTimeText", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes));
        }

        protected void Update()
        {
            // Refreshes only once the remaining time falls more than 60 s below the last shown
            // value: with lastTime 600, the label updates when 539 s are left.
            if (endTime - TimeManager.NowServer < lastTime - 60)
            {
                SetCountDownTime();          
            }
        }

        /// <summary>
        /// Fills the fixed rule, tip and close texts and loads the view-rank button image from a
        /// localized resource path.
        /// </summary>
        protected override void Awake()
        {
            this.CachedTransform.Find("RuleText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "rule");
            this.CachedTransform.Find("TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "tips");
            this.CachedTransform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "closeTips");

            string icon = ResourceManager.GetPath(false, true, "Activity/zi_chakanbangdan");
            base.transform.Find("FirstBG/ViewRankBtn/Image").GetComponent<Image>().sprite = UnityEngine.Resources.Load<Sprite>(icon);
        }
    }
}

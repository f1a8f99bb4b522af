/*
 * Shows the worship leaderboards, one per WorshipType, ten entries per page. ShowFirstPage binds
 * the tab and paging buttons and selects a tab. SetButton moves the highlight and calls Init,
 * which requests the board from the server. The response fills the entry list, the uids already
 * worshipped and the player's rank, then draws the rows, the pager, the worship count and the rank
 * text. Each row is a WorshipRankDetail that reads and appends to WorshipList through
 * GetWorshipTime and SetWorshipTime, so that list is the shared record of this session's worships.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.MsgIBikiniFramework;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Model;
using Galletor.Hunter.Framework.Modular.Bridge;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Social
{
    public class WorshipView : MonoView
    {
        public Button LevelBtn;
        public Button BattleNumBtn;
        public Button LikewiseBtn;
        public Button EternalBtn;
        public Button MountBtn;
        public Button GodHoodBtn;

        public GameObject RankListGrid;
        public Text MyRankText;
        public Text LastWorshipTimeText;
        public Text PageText;

        public Button LeftBtn;
        public Button RightBtn;

        /// <summary>
        /// currentList holds every entry of the selected board, and paging only slices it.
        /// WorshipList holds uids worshipped today, and its count is the number of worships used.
        /// </summary>
        private List<WorshipVO> currentList;
        private List<long> WorshipList;
        private int myRank;
        private WorshipType currentType;
        private int currentPage;
        private GameObject chooseBtn;

        /// <summary>
        /// Loads language-specific label sprites for five of the six tabs; the mount tab keeps its
        /// prefab image.
        /// </summary>
        protected override void Awake()
        {
            string lvPath = ResourceManager.GetPath(false, true, "Activity/zi_dengji");
            CachedTransform.Find("BtnGrid/LevelBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(lvPath);
            string gpPath = ResourceManager.GetPath(false, true, "Activity/zi_shenge");
            CachedTransform.Find("BtnGrid/GodHoodBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(gpPath);
            string likPath = ResourceManager.GetPath(false, true, "Activity/zi_shenqi");
            CachedTransform.Find("BtnGrid/LikewiseBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(likPath);
            string etPath = ResourceManager.GetPath(false, true, "Activity/zi_shenshou");
            CachedTransform.Find("BtnGrid/EternalBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(etPath);
            string fightPath = ResourceManager.GetPath(false, true, "Activity/zi_zhanli");
            CachedTransform.Find("BtnGrid/BattleNumBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(fightPath);
        }

        /// <summary>
        /// Entry point from outside and from a row's "view info" callback. It rebinds every button,
        /// then selects the tab for type; the default is the level board.
        /// </summary>
        public void ShowFirstPage(WorshipType type = WorshipType.lv)
        {
            OnBind();
            switch (type)
            {
                case WorshipType.lv:
                    SetButton(LevelBtn.gameObject, WorshipType.lv);
                    break;
                case WorshipType.fight:
                    SetButton(BattleNumBtn.gameObject, WorshipType.fight);
                    break;
                case WorshipType.likewise:
                    SetButton(LikewiseBtn.gameObject, WorshipType.likewise);
                    break;
                case WorshipType.mount:
                    SetButton(MountBtn.gameObject, WorshipType.mount);
                    break;
                case WorshipType.eternal:
                    SetButton(EternalBtn.gameObject, WorshipType.eternal);
                    break;
                case WorshipType.godhead:
                    SetButton(GodHoodBtn.gameObject, WorshipType.godhead);
                    break;
            }
        }

        /// <summary>
        /// Every tab switch resets to page 1 and refetches the board; the enum name is sent as the
        /// type field.
        /// </summary>
        private void Init(WorshipType type)
        {
            currentType = type;
            currentPage = 1;
            WWWForm form = new WWWForm();
            form.AddField("type",type.ToString());

            HTTP.JsonAct("?act=Ranking.main", form, (GameResponse ret) =>
            {
                // WorshipList must be assigned before SetRankGrid runs, because each row's greyed
                // state is read from it.
                currentList = ret.data["list"].GetType<WorshipVO[]>().ToList();
                WorshipList = ret.data["worship"].GetType<long[]>().ToList();
                myRank = ret.data["myrank"];
                SetRankGrid();
                SetPage();
                SetWorshipTime();
                SetMyRank();
            }, true, false);
        }

        private void SetPage()
        {
            // Page count is the ceiling of count / 10, e.g. 25 entries give 3 pages and 20 give 2.
            // An empty list gives 0 pages, so the pager reads "1/0" and both arrows are hidden.
            int pages = currentList.Count % 10 == 0 ? currentList.Count / 10 : (currentList.Count / 10 + 1);
            // The right arrow shows only while pages remain after the current one.
            if (pages <= currentPage)
            {
                RightBtn.gameObject.SetActive(false);
            }
            else
            {
                RightBtn.gameObject.SetActive(true);
            }

            if (currentPage == 1)
            {
                LeftBtn.gameObject.SetActive(false);
            }
            else
            {
                LeftBtn.gameObject.SetActive(true);
            }
            PageText.text = string.Format("{0}/{1}", currentPage, pages);
        }

        private void SetMyRank()
        {
            // A rank of 0 or less means the player is not on this board, shown in red with a
            // localized text.
            if (myRank > 0)
            {
                MyRankText.text = string.Format("<color=#57F10B>{0}</color>", myRank);
            }
            else
            {
                MyRankText.text = string.Format("<color=#E41401>{0}</color>", LanguageSystem.Instance.getText("activity", "not on list"));
            }
        }

        /// <summary>
        /// Used by rows as the daily cap check; a count above 9 blocks further worships.
        /// </summary>
        public int GetWorshipTime()
        {
            return WorshipList.Count;
        }

        /// <summary>
        /// Called with no uid to redraw only. A non-zero uid is appended first, so the count text
        /// and color reflect the new worship. The color turns red once 10 or more are used.
        /// </summary>
        public void SetWorshipTime(long uid = 0)
        {
            if( uid != 0 )
            {
                WorshipList.Add(uid);
            }
            string color = "#57F10B";
            if(WorshipList.Count > 9)
            {
                color = "#E41401";
            }
            LastWorshipTimeText.text = string.Format(LanguageSystem.Instance.getReplaceTxt("activity", "worship time", color, WorshipList.Count));
        }

        private void SetRankGrid()
        {
            DisplayUtils.DestoryAllChildren(RankListGrid.transform);
            // Page p covers indices (p - 1) * 10 to p * 10 - 1, e.g. page 2 shows entries 10 to 19
            // with ranks 11 to 20. The loop stops early on a short last page.
            int start = (currentPage - 1) * 10;
            for (int i = start; i < start + 10; i++)
            {
                if (i >= currentList.Count)
                {
                    break;
                }
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Social/Worship/WorshipRankDetail", RankListGrid.transform);
                go.GetComponent<WorshipRankDetail>().Init(currentType, currentList[i], WorshipList.Contains(currentList[i].uid), i + 1,this);
            }
        }

        /// <summary>
        /// The arrows are only shown when the move stays in range, so the page is changed without a
        /// bounds check.
        /// </summary>
        private void ClickLeftBtn()
        {
            currentPage--;
            SetPage();
            SetRankGrid();
        }

        private void ClickRightBtn()
        {
            currentPage++;
            SetPage();
            SetRankGrid();
        }

        /// <summary>
        /// Selecting the tab that is already chosen does nothing while the view is active. When the
        /// view is inactive, the same tab refetches, so reopening always reloads data.
        /// </summary>
        private void SetButton(GameObject btn, WorshipType type )
        {
            if (chooseBtn == btn && isActiveAndEnabled)
            {
                return;
            }
            if (chooseBtn != null)
            {
                chooseBtn.transform.Find("Select").gameObject.SetActive(false);
            }
            chooseBtn = btn;
            chooseBtn.transform.Find("Select").gameObject.SetActive(true);
            Init(type);
        }

        /// <summary>
        /// Listeners are cleared before each add, so calling ShowFirstPage again does not register
        /// duplicate handlers.
        /// </summary>
        protected void OnBind()
        {
            LevelBtn.onClick.RemoveAllListeners();
            LevelBtn.onClick.AddListener(() =>
            {
                SetButton(LevelBtn.gameObject, WorshipType.lv);
            });

            BattleNumBtn.onClick.RemoveAllListeners();
            BattleNumBtn.onClick.AddListener(() =>
            {
                SetButton(BattleNumBtn.gameObject, WorshipType.fight);
            });

            LikewiseBtn.onClick.RemoveAllListeners();
            LikewiseBtn.onClick.AddListener(() =>
            {
                SetButton(LikewiseBtn.gameObject, WorshipType.likewise);
            });

            EternalBtn.onClick.RemoveAllListeners();
            EternalBtn.onClick.AddListener(() =>
            {
                SetButton(EternalBtn.gameObject, WorshipType.eternal);
            });

            MountBtn.onClick.RemoveAllListeners();
            MountBtn.onClick.AddListener(() =>
            {
                SetButton(MountBtn.gameObject, WorshipType.mount);
            });

            GodHoodBtn.onClick.RemoveAllListeners();
            GodHoodBtn.onClick.AddListener(() =>
            {
                SetButton(GodHoodBtn.gameObject,WorshipType.godhead);
            });


            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(ClickLeftBtn);

            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(ClickRightBtn);
        }
    }
}

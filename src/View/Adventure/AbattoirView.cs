/*
 * Drives the Abattoir team screen, which has three panels: an intro with rules and rewards, a
 * paged list of joinable teams, and the current team's member slots. Each display path
 * (SetAbattoirMain, ShowTeams, UpdateMember) shows one of MainGO, AbattoirTeamGO and AddMemberGO
 * and hides the other two. Init picks the member panel when the model holds a team record, and the
 * intro otherwise. Button clicks are forwarded to the shared AbattoirModel singleton. While the
 * component is enabled, the model's ChangedEvent re-runs UpdateMember, which falls back to the
 * intro once the team record becomes null.
 */
using UnityEngine;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.View.Adventure.SenceCopy;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Dialog;

namespace Galletor.Hunter.View.Adventure
{
    //屠场组队
    public class AbattoirView : MonoBehaviour
    {
        public GameObject MainGO;
        public GameObject AwardItemList;
        public Button Btn_CreateTeam;
        public Text NotOpenText;
        public GameObject TeamListGrid;
        public GameObject AbattoirTeamGO;
        public Button AbattoirCreateBtn;
        public Button FastAddTeamBtn;
        public Text PageText;
        public Button PageLeftBtn;
        public Button PageRightBtn;
        public Text ScoreText;
        /// <summary>
        /// One-based page of the team list. ShowTeams resets it to 1, and only the arrow buttons
        /// change it after that.
        /// </summary>
        private int currentPage;

        public GameObject AddMemberGO;
        public GameObject MemberGrid;
        public Button Btn_ScoreRank;
        public Button Btn_StartBattle;
        public Button Btn_ExitTeam;

        /// <summary>
        /// Shared singleton holding the team state, the team list, the rewards and the score. Every
        /// request this view makes goes through it.
        /// </summary>
        private AbattoirModel _model = Singleton<AbattoirModel>.Instance;

        /// <summary>
        /// Runs once, before Init can be called. It replaces the label sprites with images loaded
        /// through ResourceManager paths and fills the static texts from the language table.
        /// </summary>
        private void Awake()
        {
            Transform trans = transform;
            string path = ResourceManager.GetPath(false,true, "Adventure/Abattoir/zi_chaungjianduiwu");
            trans.Find("Content/Main/Btn_SignUp/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_jifengpaiming");
            trans.Find("Content/AddMember/Btn_ScoreRank/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_kaishipipei");
            trans.Find("Content/AddMember/BtnList/Btn_StartBattle/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-tuichuduiwu");
            trans.Find("Content/AddMember/BtnList/Btn_ExitTeam/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Adventure/zi-chuangjianduiwu");
            trans.Find("Content/Team/Btn_CreateTeam/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            trans.Find("Content/Main/Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "title");
            trans.Find("Content/Main/MiddlePanel/Top/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "ruleTitle");
            trans.Find("Content/Main/MiddlePanel/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "rule");
            trans.Find("Content/Main/NotOpen").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "notOpen");
            trans.Find("Content/Team/Title/Txt_Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "title");
            trans.Find("Content/AddMember/Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "title");
            // The member grid is expected to hold three slots, the same fixed count that
            // UpdateMember fills.
            for (int i = 0; i < 3; i++)
            {
                MemberGrid.transform.GetChild(i).Find("AddMember/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "no member");
            }
        }

        /// <summary>
        /// Entry point: a non-null team record means the player is already in a team, so the member
        /// panel is shown directly.
        /// </summary>
        public void Init()
        {
            if (_model.AbattoirVO != null)
            {
                UpdateMember();
            }
            else
            {
                SetAbattoirMain();
            }
        }

        /// <summary>
        /// Shown when the player has no team. The reward icons are rebuilt on every call.
        /// </summary>
        private void SetAbattoirMain()
        {
            MainGO.SetActive(true);
            AddMemberGO.SetActive(false);
            AbattoirTeamGO.SetActive(false);
            SetItem();
            if (_model.IsOpen)
            {
                Btn_CreateTeam.gameObject.SetActive(true);
                NotOpenText.gameObject.SetActive(false);
                // Listeners are cleared before adding, so repeated calls do not stack handlers
                // that would fire the request several times per click.
                Btn_CreateTeam.onClick.RemoveAllListeners();
                Btn_CreateTeam.onClick.AddListener(() =>
                {
                    // ShowTeams is handed to the model as a callback rather than called here. It
                    // reads _model.AbattoirTeams whenever it runs.
                    _model.RequestTeamList(ShowTeams);
                });
            }
            else
            {
                Btn_CreateTeam.gameObject.SetActive(false);
                NotOpenText.gameObject.SetActive(true);
            }
            
        }

        /// <summary>
        /// Each reward entry is an underscore-separated string of item id, count and optional
        /// level. For example, "1001_5_2" gives itemId 1001, num 5, level 2, while "1001_5" leaves
        /// level at its default. int.Parse throws on non-numeric parts.
        /// </summary>
        private void SetItem()
        {
            // Old icons are destroyed first, so that calling SetItem again does not duplicate
            // rewards.
            DisplayUtils.DestoryAllChildren(AwardItemList.transform);
            string[] itemDesList = _model.AwardItem;
            if (itemDesList == null)
            {
                return;
            }
            for (int i = 0; i < itemDesList.Length; i++)
            {
                // RemoveEmptyEntries means doubled separators are ignored: "1001__5" parses the
                // same as "1001_5".
                string[] item = itemDesList[i].Split(new string[]{"_"},System.StringSplitOptions.RemoveEmptyEntries);
                var itemInfo = new PackageInfoVO();
                itemInfo.itemId = int.Parse(item[0]);
                itemInfo.num = int.Parse(item[1]);
                if (item.Length > 2)
                {
                    itemInfo.level = int.Parse(item[2]);
                }
                var itemObj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", AwardItemList.transform);
                // Clicking an icon opens the item tip dialog for the info it was built with.
                itemObj.GetComponent<ItemIconView>().Init(itemInfo, (PackageInfoVO info, object extra) =>
                {
                    DialogSystem.Instance.ShowItemTipsDialog(info);
                }, false);
            }
        }

        /// <summary>
        /// Switches to the list panel, starts at page 1, and rebinds every button. Each rebind
        /// clears first so handlers never accumulate across visits.
        /// </summary>
        public void ShowTeams()
        {
            MainGO.SetActive(false);
            AddMemberGO.SetActive(false);
            AbattoirTeamGO.SetActive(true);
            currentPage = 1;
            CreateTeamList();
            // The label text is followed directly by the model's current score.
            ScoreText.text = LanguageSystem.Instance.getText("Adventure", "AbattoirScore") + _model.currentScore;
            AbattoirCreateBtn.onClick.RemoveAllListeners();
            AbattoirCreateBtn.onClick.AddListener(CreateTeamClick);
            FastAddTeamBtn.onClick.RemoveAllListeners();
            FastAddTeamBtn.onClick.AddListener(_model.FastAddTeam);
            PageLeftBtn.onClick.RemoveAllListeners();
            PageLeftBtn.onClick.AddListener(LeftBtnClick);
            PageRightBtn.onClick.RemoveAllListeners();
            PageRightBtn.onClick.AddListener(RightBtnClick);
        }

        /// <summary>
        /// Shows up to 10 teams per page. The left arrow is hidden on page 1, and the right arrow
        /// is hidden on the last page.
        /// </summary>
        private void CreateTeamList()
        {
            if (currentPage == 1)
            {
                PageLeftBtn.gameObject.SetActive(false);
            }
            else
            {
                PageLeftBtn.gameObject.SetActive(true);
            }
            // Ceiling division of the team count by 10. With 25 teams, 25/10 = 2 plus one for the
            // remainder gives 3 pages; with 20 teams it gives 2. With 0 teams pageMax is 0, so the
            // right arrow stays hidden.
            var pageMax = _model.AbattoirTeams.Length%10 == 0 ? _model.AbattoirTeams.Length/10 : (_model.AbattoirTeams.Length/10 + 1);
            if (currentPage < pageMax)
            {
                PageRightBtn.gameObject.SetActive(true);
            }
            else
            {
                PageRightBtn.gameObject.SetActive(false);
            }
            DisplayUtils.DestoryAllChildren(TeamListGrid.transform);
            // Page 2 covers indices 10 to 19. The break below stops early on a partial last page,
            // for example after index 24 when there are 25 teams.
            for (int i = (currentPage - 1) * 10; i < currentPage * 10; i++)
            {
                if (i >= _model.AbattoirTeams.Length)
                {
                    break;
                }
                var go =  DisplayUtils.CreateUiToParent("GUI/Adventure/SenceCopy/SenceCopyTeamItem", TeamListGrid.transform);
                var item = go.GetComponent<SenceCopyTeamItem>();
                item.SetData(_model.AbattoirTeams[i]);
                // Items are recreated on every page change, so each new item gets exactly one
                // click handler.
                var btn = item.gameObject.AddComponent<ButtonExt>();
                btn.onClickExt += OnSenceTeamItemClick;
            }
            PageText.text = currentPage.ToString();
        }


        /// <summary>
        /// There is no bounds check here. The page stays within 1..pageMax only because
        /// CreateTeamList hides the arrow at each end.
        /// </summary>
        private void LeftBtnClick()
        {
            currentPage--;
            CreateTeamList();
        }

        private void RightBtnClick()
        {
            currentPage++;
            CreateTeamList();
        }

        /// <summary>
        /// Joins the clicked team. A locked team first asks for a password in an input dialog, and
        /// an unlocked team is joined with an empty password.
        /// </summary>
        private void OnSenceTeamItemClick(GameObject go)
        {
            var item = go.GetComponent<SenceCopyTeamItem>();
            var scv = item.SenceCopyTeamVO;
            if (scv == null)
            {
                return;
            }
            if (scv.isLock)
            {
                DialogSystem.Instance.ShowInputDialog(LanguageSystem.Instance.getText("AbattoirView","qsrmm"), LanguageSystem.Instance.getText("AbattoirView","zdmm"), inputType.password, pswd =>
                {
                    _model.AddTeam(scv.teamId, pswd);
                });
            }
            else
            {
                _model.AddTeam(scv.teamId, string.Empty);
            }
        }

        /// <summary>
        /// A fresh dialog is created per click, so the listener added below is its only Create
        /// handler. The dialog closes only after CreateTeam is called.
        /// </summary>
        private void CreateTeamClick()
        {
            AbattoirCreateTeamDlg dlg = AbattoirCreateTeamDlg.Create();
            dlg.Btn_Create.onClick.AddListener(() =>
            {
                var power = dlg.Input_Power.text.Trim();
                // An empty power field becomes 0, and " 1500 " trims to 1500. Non-numeric text
                // makes int.Parse throw, so CreateTeam is not called and the dialog stays open.
                int powerVal = string.IsNullOrEmpty(power) ? 0 : int.Parse(power);
                var pswd = dlg.Input_Pswd.text.Trim();
                if (string.IsNullOrEmpty(pswd))
                {
                    pswd = string.Empty;
                }
                _model.CreateTeam(powerVal, pswd);
                dlg.close();
            });
            DialogSystem.Instance.Show(dlg);
        }

        /// <summary>
        /// Also the ChangedEvent handler, so it runs whenever the model reports a change. A null
        /// team record returns the view to the intro panel.
        /// </summary>
        public void UpdateMember()
        {
            if (_model.AbattoirVO == null)
            {
                SetAbattoirMain();
                return;
            }
            MainGO.SetActive(false);
            AbattoirTeamGO.SetActive(false);
            AddMemberGO.SetActive(true);
            // Members fill the slots in list order, and every leftover slot up to three gets null
            // so it shows as empty. With 2 members, slots 0 and 1 show players and slot 2 is
            // initialised with null.
            for (int i = 0; i < _model.AbattoirVO.memberList.Length; i++)
            {
                var member = _model.AbattoirVO.memberList[i];
                MemberGrid.transform.GetChild(i).GetComponent<AbattoirMemberView>().Init(member,_model.GetLeaderId());
            }
            for (int i = _model.AbattoirVO.memberList.Length; i < 3; i++)
            {
                MemberGrid.transform.GetChild(i).GetComponent<AbattoirMemberView>().Init(null, _model.GetLeaderId());
            }

            SetButton();
        }

        private void GetRank()
        {
            DialogSystem.Instance.ShowAbattoirRankDlg(_model.GetCurrentUserInfo());
        }

        /// <summary>
        /// The start button is shown only to the leader, found by comparing the model's leader id
        /// as a string with the local user's Uid. The exit and rank buttons are bound for every
        /// member.
        /// </summary>
        private void SetButton()
        {
            if (_model.GetLeaderId().ToString() == UserModel.Instance.Uid)
            {
                Btn_StartBattle.gameObject.SetActive(true);
                Btn_StartBattle.onClick.RemoveAllListeners();
                Btn_StartBattle.onClick.AddListener(() =>
                {
                    _model.StartMatch();
                });
            }
            else
            {
                Btn_StartBattle.gameObject.SetActive(false);   
            }
            Btn_ExitTeam.onClick.RemoveAllListeners();
            Btn_ExitTeam.onClick.AddListener(_model.ExitTeam);
            Btn_ScoreRank.onClick.RemoveAllListeners();
            Btn_ScoreRank.onClick.AddListener(GetRank);
        }

        /// <summary>
        /// Subscribes only while enabled. This pairs with OnDisable so a hidden view is not
        /// refreshed.
        /// </summary>
        private void OnEnable()
        {
            _model.ChangedEvent += UpdateMember;
        }

        private void OnDisable()
        {
            // Without this removal the singleton would keep a reference to this view and keep
            // calling UpdateMember after it is disabled.
            _model.ChangedEvent -= UpdateMember;
        }
    }
}

/*
 * Shows the player's current manor team and its score, and it stays live while the panel is
 * active. OnEnable subscribes Init to the model's ChangedEvent, so each model change rebuilds the
 * member rows and the buttons. Awake caches the model before that subscription happens. When the
 * model reports no team, Init switches the society panel to the team list for the current map.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.ResourceUpdate;
using Galletor.Hunter.Framework.ResourceUpdate.Tools;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Society
{
    public class SocietyManorMyTeam : MonoBehaviour
    {
        public GameObject TeamGrid;
        public Button StartBattleBtn;
        public Button ExitTeamBtn;

        private SocietyManorModel _model;

        public Text ScoreText;

        /// <summary>
        /// Awake runs before OnEnable on the same object, so _model is already set here.
        /// </summary>
        void OnEnable()
        {
            _model.ChangedEvent += Init;
        }

        /// <summary>
        /// Unsubscribing on disable stops a hidden panel from rebuilding on model changes.
        /// </summary>
        void OnDisable()
        {
            _model.ChangedEvent -= Init;
        }

        void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Society/zi_kszd");
            StartBattleBtn.transform.Find("Image")
                .GetComponent<Image>()
                .sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-tuichuduiwu");
            ExitTeamBtn.transform.Find("Image")
                .GetComponent<Image>()
                .sprite = Resources.Load<Sprite>(path);
            _model = Singleton<SocietyManorModel>.Instance;
        }

        public void Init()
        {
            // This branch returns before touching the grid, so the old rows stay while the panel
            // switches to the team list view.
            if (!_model.hasTeam)
            {
                SocietyController.Instance.View.SocietyManorPanel.ShowTeamView(_model.GetCurrentMap());
                return;
            }
            // The grid is cleared before it is rebuilt, so repeated ChangedEvent calls do not pile
            // up rows.
            DisplayUtils.DestoryAllChildren(TeamGrid.transform);
            foreach (var memberInfo in _model.TeamMemberList.memberList)
            {
                GameObject a = DisplayUtils.CreateUiToParent("GUI/SOciety/Manor/ManorTeamMemberDetail", TeamGrid.transform);
                
                // Each member row gets the leader id, which decides whether that row shows the
                // leader icon or a kick button.
                a.GetComponent<ManorTeamMember>().Init(memberInfo, _model.GetLeaderId());
            }
            ScoreText.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "teamScore") + "\n" + _model.TeamMemberList.score;
            SetButton();
        }

        private void SetButton()
        {
            // The leader id is compared with the viewer's Uid as a string. Only the leader sees
            // and can use the start-battle button.
            if (_model.GetLeaderId().ToString() == Singleton<UserModel>.Instance.Uid)
            {
                StartBattleBtn.gameObject.SetActive(true);
                StartBattleBtn.onClick.RemoveAllListeners();
                StartBattleBtn.onClick.AddListener(() =>
                {
                    _model.StartMatch();
                });
            }
            else
            {
                StartBattleBtn.gameObject.SetActive(false);
            }
            // Every member, leader included, gets the exit button.
            ExitTeamBtn.onClick.RemoveAllListeners();
            ExitTeamBtn.onClick.AddListener(_model.ExitTeam);
        }
    }

}

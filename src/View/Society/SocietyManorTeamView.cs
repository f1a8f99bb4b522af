/*
 * Lists the joinable teams on one manor map and lets the player create or join one. Init records
 * the map both here and in SocietyManorModel, wires the arrows and the create button, and fetches
 * the map's whole team list over HTTP. When the list arrives, SetList pages it locally ten teams
 * at a time. Joining goes through AddTeamClick, which each ManorTeamItem calls with its team.
 * Creating goes through a ManorCreateTeamDlg whose confirm button calls the model with the stored
 * sid.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.ResourceUpdate;
using Galletor.Hunter.Framework.ResourceUpdate.Tools;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Adventure;

namespace Galletor.Hunter.View.Society
{
    public class SocietyManorTeamView : MonoBehaviour
    {
        public GameObject TeamGrid;
        public Text TitleText;

        public Button CreateTeamBtn;

        public Text PageText;
        public Button LeftBtn;
        public Button RightBtn;

        List<SocietyManorTeamVO> _SMTeamList;

        private int page ;
        private int sid;
        
        public void Init(int sid)
        {

            SocietyManorVO info = Singleton<StaticHttpData>.Instance.GetSocietyManorBySid(sid);
            // The model keeps the current map, so SocietyManorMyTeam can come back to this map
            // when the player has no team.
            Singleton<SocietyManorModel>.Instance.SetCurrentMap(sid);
            TitleText.text = info.name;
            this.sid = sid;
            page = 0;
            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(LeftClick);
            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(RightClick);
            WWWForm form = new WWWForm();
            form.AddField("sid", sid);
            // SetList runs only from this callback, so _SMTeamList is filled before the first page
            // is drawn.
            HTTP.JsonAct("?act=GulidFight.getTeamList", form,
            ret =>
            {
                _SMTeamList = ret.data["list"].GetType<SocietyManorTeamVO[]>().ToList();
                SetList();
            }, true, false);
            CreateTeamBtn.onClick.RemoveAllListeners();
            CreateTeamBtn.onClick.AddListener(CreateTeamClick);
        }

        private void SetList() 
        {
            PageText.text = (page + 1).ToString();
            LeftBtn.gameObject.SetActive(true);
            RightBtn.gameObject.SetActive(true);
            if (page < 1)
            {
                LeftBtn.gameObject.SetActive(false);
            }
            // The last page index is (Count - 1) / 10. With 23 teams that is 22 / 10 = 2, so the
            // right arrow hides on the third page.
            if (page >= ((_SMTeamList.Count - 1) / 10))
            {
                RightBtn.gameObject.SetActive(false);
            }
            DisplayUtils.DestoryAllChildren(TeamGrid.transform);
            // Each page holds up to ten items. With 23 teams, page 2 shows indexes 20 to 22, then
            // the loop stops at i = 3.
            for (int i = 0; i < 10; i++)
            {
                if ((page * 10 + i) >= _SMTeamList.Count)
                {
                    break;
                }
                GameObject a = DisplayUtils.CreateUiToParent("GUI/Society/Manor/ManorTeamItem", TeamGrid.transform);
                a.GetComponent<ManorTeamItem>().Init(_SMTeamList[page * 10 + i], AddTeamClick);
            }
        }

        private void LeftClick()
        {
            page--;
            SetList();
        }

        private void RightClick()
        {
            page++;
            SetList();
        }

        private void CreateTeamClick()
        {
            // Each click creates a new dialog, so its create button holds only this one listener.
            ManorCreateTeamDlg dlg = ManorCreateTeamDlg.Create();
            dlg.Btn_Create.onClick.AddListener(() =>
            {
                string power = dlg.Input_Power.text.Trim();
                // An empty power field sends 0 as the required hero power.
                int heroPower = string.IsNullOrEmpty(power) ? 0 : int.Parse(power);
                string pwd = dlg.Input_Pswd.text.Trim();
                if (string.IsNullOrEmpty(pwd))
                {
                    pwd = string.Empty;
                }
                // Teams are created on the map that Init stored.
                Singleton<SocietyManorModel>.Instance.CreateTeam(sid, heroPower, pwd);
                dlg.close();
            });
            DialogSystem.Instance.Show(dlg);
        }

        private void AddTeamClick(SocietyManorTeamVO info)
        {
            // When haspasswd is 0 the player joins at once with an empty password. Otherwise a
            // password dialog appears first, and joining happens only when the player submits it.
            if (info.haspasswd == 0)
            {
                Singleton<SocietyManorModel>.Instance.AddTeam(info.teamId, string.Empty);
            }
            else
            {
                DialogSystem.Instance.ShowInputDialog(Singleton<LanguageSystem>.Instance.getText("MainInterFaceView", "input_pwd"),
                    Singleton<LanguageSystem>.Instance.getText("MainInterFaceView", "team_pwd"),
                    inputType.password,
                    pwd =>
                    {
                        Singleton<SocietyManorModel>.Instance.AddTeam(info.teamId, pwd);
                    }, null);
            }
        }

        void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Adventure/zi-chuangjianduiwu");
            CreateTeamBtn.transform.Find("Image")
                .GetComponent<Image>()
                .sprite = Resources.Load<Sprite>(path);
        }
    }
}

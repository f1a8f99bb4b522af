/*
 * This is the society manor screen. It shows a map of manor items, a holdings count and a rules
 * dialog, and can swap to a team panel for a chosen manor. Awake caches SocietyManorModel and sets
 * the localized text and the rule icon, so it must run before Init. Init shows only the map and
 * asks the model for manor data. The model's callback builds one SocietyManorItem per entry and
 * writes the held count against the total. ShowTeamView uses the model's hasTeam to choose between
 * the team list and the user's own team.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using static Galletor.Hunter.Framework.MonoView;
using Galletor.Hunter.Framework.Pop;
using Galletor.Hunter.Framework.ScreenManager;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Society
{
    public class SocietyManorView : MonoBehaviour
    {
        public Button RuleBtn;
        public Text HoldText;
        public GameObject ScrollGO;

        /// <summary>
        /// 地图
        /// </summary>
        public GameObject MapGO;

        public SocietyManorTeamView TeamListGO;
        public SocietyManorMyTeam MyTeamGO;

        private SocietyManorModel _model;

        public void Init()
        {
            MapGO.gameObject.SetActive(true);
            TeamListGO.gameObject.SetActive(false);
            MyTeamGO.gameObject.SetActive(false);
            RuleBtn.onClick.RemoveAllListeners();
            RuleBtn.onClick.AddListener(() =>
            {
                DialogSystem.Instance.ShowLogScrollDialog(
                    Singleton<LanguageSystem>.Instance.getText("SocietyManor", "rule"),
                    Singleton<LanguageSystem>.Instance.getText("SocietyManor", "ruleTitle"), null);
            });
            // The callback receives the manor entries and the number held. The text shows that
            // number against the total manor count from static data.
            _model.InitManorMap((infoList, holdnum) =>
            {
                CreateMap(infoList);
                HoldText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt(
                    "SocietyManor", "holdNum", holdnum,
                    Singleton<StaticHttpData>.Instance.GetManorCount());
            });
        }

        /// <summary>
        /// Each entry's "sid" picks the matching static SocietyManorVO. The entry and the VO are
        /// passed together to the new item.
        /// </summary>
        private void CreateMap(List<JsonData> infoList)
        {
            foreach (var info in infoList)
            {
                var tem = DisplayUtils.CreateUiToParent("GUI/Society/Manor/SocietyManorItem",
                    ScrollGO.transform);
                SocietyManorVO svo =
                    Singleton<StaticHttpData>.Instance.GetSocietyManorBySid((int) info["sid"]);

                tem.GetComponent<SocietyManorItem>().Init(info, svo);
            }
        }


        /// <summary>
        /// Without a team, the team list opens for manor Sid. With a team, the user's own team
        /// panel opens and Sid is not used.
        /// </summary>
        public void ShowTeamView(int Sid)
        {
            if (!_model.hasTeam)
            {
                TeamListGO.gameObject.SetActive(true);
                MyTeamGO.gameObject.SetActive(false);
                TeamListGO.Init(Sid);
            }
            else
            {
                TeamListGO.gameObject.SetActive(false);
                MyTeamGO.gameObject.SetActive(true);
                MyTeamGO.Init();
            }
        }


        void Awake()
        {
            transform.Find("MainView/TopInfo/TipsText").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("SocietyManor", "tips");
            var spPath = ResourceManager.GetPath(false, true, "Society/zi_guize");
            RuleBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(spPath);
            
            _model = Singleton<SocietyManorModel>.Instance;
        }
    }
}

/*
 * Shows a society's per-team scores ten teams at a time, fetching each page from
 * SocietyManorModel. Init resets to page 0 and wires the arrow buttons. Each arrow click moves the
 * page and calls SetList, which sets the arrows, clears the grid and requests that page's range.
 * The model callback GetPageInfo then adds one ScoreDetail row per returned team.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Society
{
    [RequirePrefab("GUI/Society/Manor/ManorScoreDlg")]
    public class ManorScoreDlg : DialogBase
    {
        public GameObject Grid;
        public Text PageText;
        public Button LeftBtn;
        public Button RightBtn;
        private int page;


        private int _sid;
        private int _sociatyId;
        private string _societyName;
        private int _maxteam;

        public void Init(int sid, int sociatyId, string societyName, int maxteam)
        {
            _sid = sid;
            _sociatyId = sociatyId;
            _societyName = societyName;
            _maxteam = maxteam;
            page = 0;
            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(LeftClick);
            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(RightClick);
            transform.Find("TitleText").GetComponent<Text>().text = string.Format("[{0}]", _societyName);
            SetList();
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

        private void SetList()
        {
            // The page index is zero-based, but the label shows it one-based.
            PageText.text = (page + 1).ToString();
            LeftBtn.gameObject.SetActive(true);
            RightBtn.gameObject.SetActive(true);
            if (page < 1)
            {
                LeftBtn.gameObject.SetActive(false);
            }
            // (_maxteam - 1) / 10 is the last page index. With 25 teams it is 24 / 10 = 2, so the
            // right arrow hides on the third page. With 0 teams, C# truncates -1 / 10 to 0, so the
            // right arrow hides on the first page.
            if (page >= ((_maxteam - 1) / 10))
            {
                RightBtn.gameObject.SetActive(false);
            }
            // The old rows are cleared before the request, so the rows the callback adds are the
            // only ones in the grid.
            DisplayUtils.DestoryAllChildren(Grid.transform);
            // This requests the half-open range page*10 to (page+1)*10. Page 1, for example, asks
            // for 10 to 20.
            Singleton<SocietyManorModel>.Instance.GetSociatyScoreDetail(_sid, _sociatyId, page * 10, (page + 1) * 10, GetPageInfo);
        }

        private void GetPageInfo(List<SocietyManorTeamVO> teamList)
        {
            foreach (var team in teamList)
            {
                GameObject t = DisplayUtils.CreateUiToParent("GUI/Society/Manor/ScoreDetail", Grid.transform);
                t.GetComponent<ScoreDetail>().Init(team, _societyName);
            }
        }
    }

}

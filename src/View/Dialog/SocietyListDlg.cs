/*
 * Shows a paged list of societies in a dialog, ten per page. Init sets page 1, wires the arrow
 * buttons and requests the list from the server; the response is stored in list and SetGrid draws
 * the current page. The arrow handlers only move _currentPage and redraw, so Init's response must
 * have arrived before they are used.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using UnityEngine;
using UnityEngine.UI;

using System;
using Galletor.Hunter.Controller.Battle;
using Galletor.Hunter.Model;
using Galletor.Hunter.Config;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Society/SocietyListDialog")]
    public class SocietyListDlg : DialogBase
    {
        protected override void Awake()
        {
            base.Awake();
            // Title text is taken from the language table under SocietyInfoView/SocietyList.
            this.transform.Find("Apply/TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView", "SocietyList");
            
        }

        public GameObject Grid;
        public Button LeftBtn;
        public Button RightBtn;
        public Text PageText;

        private int _currentPage;

        SocietyVO[] list;

        public void Init()
        {
            _currentPage = 1;
            // Listeners are cleared before adding so that calling Init again does not stack
            // duplicate handlers.
            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(LeftBtnClick);
            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(RightBtnClick);
			// SetGrid runs only inside the response callback, after list has been filled.
			HTTP.JsonAct( "?act=Sociaty.main", null, ret => {
				list = ret.data["list"].GetType<SocietyVO[]>();
                SetGrid();
            });
        }

        private void SetGrid()
        {
            if (_currentPage == 1)
                LeftBtn.gameObject.SetActive(false);
            else
                LeftBtn.gameObject.SetActive(true);
            // Page count rounds up: 23 entries give 23/10 = 2 plus 1 for the remainder, so 3
            // pages; an empty list gives 0 pages, which hides the right arrow and shows 1/0.
            int maxpage;
            if (list.Length%10==0)
            {
                maxpage = list.Length/10;
            }
            else
            {
                maxpage = list.Length/10+1;
            }
            if (_currentPage>=maxpage)
                RightBtn.gameObject.SetActive(false);
            else
                RightBtn.gameObject.SetActive(true);
            PageText.text = String.Format("{0}/{1}", _currentPage, maxpage);
            // Old rows are hidden first because Destroy only takes effect at the end of the frame;
            // that deferral also keeps this foreach over the transform valid.
            foreach (Transform child in Grid.transform)
            {
                child.gameObject.SetActive(false);
                Destroy(child.gameObject);
            }
            // Covers indices (page-1)*10 up to page*10-1 and stops at the list end; on page 3 of
            // 23 entries it builds rows 20 to 22.
            for (int i = (_currentPage - 1) * 10; i < _currentPage * 10; i++)
            {
                if (i >= list.Length)
                    break;
                var obj=DisplayUtils.CreateUiToParent("GUI/Society/SocietyDlgDetail", Grid.transform);
                obj.transform.Find("Name").GetComponent<Text>().text = String.Format("<color=#57F10B>{0}级</color> <color=#ffc051>{1}</color>", list[i].level, list[i].name);
                obj.transform.Find("MemberNum").GetComponent<Text>().text = String.Format("({0}/100)", list[i].memberNum);
                obj.transform.Find("BattleAll/Num").GetComponent<ImgStrView>().SetValue(list[i].fightVal, false, ImgStrView.PivotType.Left);
            }
        }

        private void LeftBtnClick()
        {
            _currentPage--;
            SetGrid();
        }

        private void RightBtnClick()
        {
            _currentPage++;
            SetGrid();
        }
    }
}

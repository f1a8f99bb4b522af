/*
 * Opens the abattoir ranking dialog. The player's own row is shown at once without rank colours. A
 * request for ranks 1 to 20 then fills the grid with coloured rows when the reply arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/Abattoir/AbattoirRankDlg")]
    public class AbattoirRankDlg : DialogBase
    {
        public GameObject Grid;
        public AbattoirRankDetail UserRank;

        private AbattoirMemberVO[] _ranklist;

        public void Init(AbattoirMemberVO Userinfo)
        {
            UserRank.Init(Userinfo, false);

            WWWForm form = new WWWForm();
            // The start and end fields ask the server for ranks 1 through 20.
            form.AddField("start", 1);
            form.AddField("end", 20);
            HTTP.JsonAct("?act=Abattoir.getRankList",
            form,
            (ret) =>
            {
                // The list is kept in a field for SetGrid, which runs only from this reply
                // callback.
                _ranklist = ret.data["list"].GetType<AbattoirMemberVO[]>();
                SetGrid();
            });
        }

        private void SetGrid()
        {
            // Each entry instantiates a new row prefab under Grid without removing existing
            // children, so calling Init twice appends a second list.
            for (int i = 0; i < _ranklist.Length; i++)
            {
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Adventure/Abattoir/AbattoirRankDetail", Grid.transform);
                go.GetComponent<AbattoirRankDetail>().Init(_ranklist[i], true);
            }
        }

        protected override void Awake()
        {
            transform.Find("Titles").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "abattoirRankTitle");
            transform.Find("TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "RankDlgTitle");
        }
    }
}

/*
 * Fills one row of a society ranking from a JSON record and lets the player open that society's
 * team score breakdown. Init must run before the button is clicked, because the click handler
 * reads the stored record and map id. The record's "teamNums" value becomes the team count that
 * ManorScoreDlg uses to size its pages.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.ResourceUpdate;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Society
{
    public class ManorDlgRankDetail : MonoBehaviour
    {
        public Text RankText;
        public Text SocietyNameText;
        public Text ScoreText;
        public Button DetailBtn;

        private JsonData _societyDetail;

        private int _sid;

        public void Init(JsonData data, int sid)
        {
            _societyDetail = data;
            _sid = sid;
            string path = ResourceManager.GetPath(false, true, "Society/zi_xiangxi");
            DetailBtn.transform.Find("Image")
                .GetComponent<Image>()
                .sprite = Resources.Load<Sprite>(path);
            // The first-ranked society shows the RankImg graphic instead of a number. Every other
            // rank shows its number and hides the image.
            if ((int) data["rank"] == 1)
            {
                RankText.gameObject.SetActive(false);
                transform.Find("RankImg").gameObject.SetActive(true);
            }
            else
            {
                RankText.text = data["rank"].GetType<string>();
                transform.Find("RankImg").gameObject.SetActive(false);
            }
            SocietyNameText.text = string.Format("{0}级 [{1}]", _societyDetail["level"], _societyDetail["sociatyName"]);
            ScoreText.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "score") + _societyDetail["score"];
            // Clearing the listeners first means that calling Init again on a reused row still
            // opens only one dialog per click.
            DetailBtn.onClick.RemoveAllListeners();
            DetailBtn.onClick.AddListener(DetailBtnClick);
        }

        private void DetailBtnClick()
        {

            DialogSystem.Instance.ShowManorScoreDetail(_sid,
                (int)_societyDetail["sociatyId"],
                _societyDetail["sociatyName"].GetType<string>(),
                (int) _societyDetail["teamNums"]);
        }
    }
}

/*
 * Places one manor marker on the map from its static record and shows who holds it. A marker the
 * player's level can reach is clickable. A click fetches the manor's society ranking over HTTP and
 * opens the detail dialog with the stored JSON, the static record and the returned list.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Society
{
    public class SocietyManorItem : MonoBehaviour
    {
        public Text ManorText;
        public Text HoldText;

        private SocietyManorVO _societyManorInfo;

        private JsonData _manorInfo;

        public void Init(JsonData manorInfo, SocietyManorVO SMInfo)
        {
            _societyManorInfo = SMInfo;
            _manorInfo = manorInfo;

            // The marker's position comes straight from the static record's x and y.
            transform.localPosition = new Vector3(_societyManorInfo.x, _societyManorInfo.y);
            ManorText.text = string.Format("{0}级 {1}", _societyManorInfo.lv, _societyManorInfo.name);
            // An empty or null holder name shows the localized "not held" text instead of a
            // bracketed name.
            if (string.IsNullOrEmpty(_manorInfo["sociatyName"].GetType<string>()))
            {
                HoldText.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "noHold");
            }
            else
            {
                HoldText.text = string.Format("<color=#E30BFD>[{0}]</color>", _manorInfo["sociatyName"].GetType<string>());
            }
            // A player below the manor's level sees the marker greyed out. No click listener is
            // added in that case, so the marker does nothing when pressed.
            if (Singleton<UserModel>.Instance.Level < _societyManorInfo.lv)
            {
                GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else
            {
                GetComponent<Button>().onClick.RemoveAllListeners();
                GetComponent<Button>().onClick.AddListener(ClickBtn);
            }
            
        }

        private void ClickBtn()
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", _societyManorInfo.sid);
            // The request sends only the manor's sid. The dialog opens from the response callback,
            // so nothing shows until the ranking arrives.
            HTTP.JsonAct("?act=GulidFight.getGulidRank", form,
            ret =>
            {
                DialogSystem.Instance.ShowManorDetailDlg(_manorInfo, _societyManorInfo, ret.data["list"].asList());
            }, true, false);
        }
    }
}

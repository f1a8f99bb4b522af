/*
 * Renders one joinable team in the team list: the leader's level and name, the viewer's society
 * name with the leader's office, fight power and member count. A click hands the team record to
 * the callback the list supplied.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Society
{
    public class ManorTeamItem : MonoBehaviour
    {
        public Text Txt_Name;
        public Text Txt_Power;
        public Text Txt_Num;
        public Text Txt_Click;
        public Text Txt_SocietyName;

        SocietyManorTeamVO _info;
        System.Action<SocietyManorTeamVO> onClick;

        public void Init(SocietyManorTeamVO team, System.Action<SocietyManorTeamVO> callback)
        {
            _info = team;
            Txt_Name.text = string.Format("<color=#57F10B>{0}级</color> {1}", _info.leaderlv, _info.leaderName);
            Txt_SocietyName.text = string.Format("[{0}]{1}", Singleton<UserModel>.Instance.SocietyName, _info.officeString);
            Txt_Power.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("SenceCopyTeamItem", "Txt_Power", _info.fightVal); ;
            // The count is shown against a fixed maximum of five members.
            Txt_Num.text = string.Format("({0}/5)", _info.members.Length);
            Txt_Click.text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "Txt_Click");

            Debug.Log(" _info.officeString=" + _info.officeString);
            onClick = callback;
            GetComponent<Button>().onClick.RemoveAllListeners();
            // The lambda reads the onClick field when it runs, so each click uses the callback
            // from the latest Init.
            GetComponent<Button>().onClick.AddListener(() => { onClick(_info); });

        }
    }
}

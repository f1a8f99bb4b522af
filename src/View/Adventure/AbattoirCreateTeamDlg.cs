/*
 * Builds the team-creation dialog. On Awake it swaps the create button's label for a localized
 * sprite and fills the static labels and the two input placeholders from the language table.
 * Create opens a new instance through the view framework and returns it to the caller.
 */
using Connector;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Util;

using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/Abattoir/AbattoirTeamCreateDialog")]
    public class AbattoirCreateTeamDlg : DialogBase
    {
        public Text[] Texts;

        public InputField Input_Power;
        public InputField Input_Pswd;

        public Button Btn_Create;

        protected override void Awake()
        {
            Transform trans = transform;
            // The button label is an image rather than text, so its sprite path is resolved
            // through ResourceManager.GetPath and then loaded from Resources.
            var path = ResourceManager.GetPath(false, true, "Adventure/SenceCopy/zi-quedingchuangjian");
            trans.Find("Content/Btn_Create/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            // Txt_1 to Txt_3 take CreatContent1, CreatContent3 and CreatContent4 from the
            // SenceCopyTeamItem section. The placeholders below take their hints from the same
            // section.
            trans.Find("Content/Txt_1").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent1");
            trans.Find("Content/Txt_2").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent3");
            trans.Find("Content/Txt_3").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent4");
            trans.Find("Content/Input_Power/Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "powerTips");
            trans.Find("Content/Input_Pswd/Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "pwdTips");
        }

        public static AbattoirCreateTeamDlg Create()
        {
            // The dialog is the view held by the creation request, so callers receive the instance
            // the framework built.
            MonoView.CreateViewRequest<AbattoirCreateTeamDlg> request = MonoView.Create<AbattoirCreateTeamDlg>();
            AbattoirCreateTeamDlg dlg = request.View;
            return dlg;
        }
    }
}

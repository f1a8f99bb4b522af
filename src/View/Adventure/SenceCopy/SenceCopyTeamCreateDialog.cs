/*
 * Dialog for creating a team for one scene copy. Awake fills the fixed labels, the input
 * placeholders and the create button's image from localized text and resources. The static Create
 * builds the view and sets its title from the scene copy's static config for the given sid.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
    /// <summary>
    /// 创建副本队伍：战力要求和密码，由调用者处理创建按钮
    /// </summary>
    [RequirePrefab("GUI/Adventure/SenceCopy/SenceCopyTeamCreateDialog")]
    public class SenceCopyTeamCreateDialog : DialogBase
    {
        public Text Txt_Title;
        public InputField Input_Power;
        public InputField Input_Pswd;
        public Button Btn_Create;

        protected override void Awake()
        {
            base.Awake();
            Transform trans = transform;
            // The child paths below must match the prefab hierarchy. A renamed node makes Find
            // return null, and Awake then throws.
            string path = ResourceManager.GetPath(false, true, "Adventure/SenceCopy/zi-quedingchuangjian");
            trans.Find("Content/Btn_Create/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            trans.Find("Content/Txt_1").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent1");
            trans.Find("Content/Txt_2").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent3");
            trans.Find("Content/Txt_3").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent4");
            Input_Power.transform.Find("Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "powerTips");
            Input_Pswd.transform.Find("Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "pwdTips");
        }

        /// <summary>
        /// 为副本 sid 创建队伍的对话框
        /// </summary>
        public static SenceCopyTeamCreateDialog Create(int sid)
        {
            SenceCopyTeamCreateDialog dlg = MonoView.Create<SenceCopyTeamCreateDialog>().View;
            // The title is the only per-copy value this dialog sets; the input values are read by
            // the caller.
            dlg.Txt_Title.text = Singleton<StaticHttpData>.Instance.GetSenceCopy(sid).name;
            return dlg;
        }
    }
}

/*
 * Labels a team creation dialog that has a power field and a password field, and creates its
 * instance. Awake only fills in the create button's image, the captions and the placeholders from
 * the language table. Create asks MonoView to build the dialog and returns the view from that
 * request.
 */
using UnityEngine;
using UnityEngine.UI;

using Galletor.Hunter.View.Adventure;

using Galletor.Hunter.Util;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Society
{
    using Galletor.Hunter.Framework.Language;

    /// <summary>
    /// 创建队伍-弹出框
    /// </summary>
    [RequirePrefab("GUI/Society/Manor/ManorTeamCreateDialog")]
    public class ManorCreateTeamDlg : DialogBase
    {
        /// <summary>
        /// 文本
        /// </summary>
        public Text[] Texts;
        /// <summary>
        /// 战力
        /// </summary>
        public InputField Input_Power;
        /// <summary>
        /// 密码
        /// </summary>
        public InputField Input_Pswd;
        /// <summary>
        /// 创建
        /// </summary>
        public Button Btn_Create;

        /// <summary>
        /// Every element is found by path under Content. The prefab therefore needs Txt_1 to Txt_3,
        /// both inputs with Placeholder children, and Btn_Create with an Image child named Text.
        /// </summary>
        protected override void Awake()
        {
            Transform tf = this.transform;

            string path = ResourceManager.GetPath(isAssetBundle: false, extensionName: true, resourceName: "Adventure/SenceCopy/zi-quedingchuangjian");
            tf.Find("Content/Btn_Create/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            tf.Find("Content/Txt_1").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent1");
            tf.Find("Content/Txt_2").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent3");
            tf.Find("Content/Txt_3").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent4");
            tf.Find("Content/Input_Power/Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "powerTips");
            tf.Find("Content/Input_Pswd/Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "pwdTips");
        }

        /// <summary>
        /// Returns the view from the creation request directly, so callers get the dialog instance
        /// without handling the request themselves.
        /// </summary>
        public static ManorCreateTeamDlg Create()
        {
            var request = MonoView.Create<ManorCreateTeamDlg>();
            ManorCreateTeamDlg dlg = request.View;
            return dlg;
        }
    }
}

/*
 * Main society screen built from the SocietyView prefab. It holds references to the society tab
 * buttons, the create, list, search and welfare panels, and the member, info, scene and manor
 * sub-views for other code to drive. While the screen is enabled, changes to the user data are
 * forwarded to the welfare contribution display, and Awake fills localized hint texts.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Society
{
    [RequirePrefab("GUI/Society/SocietyView")]
    public class SocietyView : SceneBase
    {
		public Button Btn_SocietyList;
		public Button Btn_CreateSociety;
		public Button Btn_SearchSociety;
		public Button Btn_Info;
        public Button Btn_Manage;
        public Button Btn_Dup;
        public Button Btn_Welfare;
        public Button Btn_Manor;
		
		public GameObject CreateSocietyPanel;
        public Button Create_CreateSocietyBtn;
        public InputField Create_Input;
        public GameObject CreateInfoText;
		
		public GameObject SocietyListPanel;
		public GameObject List_SocietyList;
		public Button Btn_Left;
		public Button Btn_Right;
        public Text SocietyListPage;
		
		public GameObject SearchSocietyPanel;
		public InputField SearchInput;
		public Button Btn_Search;
		public GameObject SearchGridList;
        
        public SocietyMemberView SocietyMemberPanel;
        public SocietyInfoView SocietyInfoPanel;
        public GameObject WelfarePanel;
        public GameObject WelfareGrid;
        public Text Wel_ContributeText;

        public SocietySenceView SocietySencePanel;
        public SocietyManorView SocietyManorPanel;

        /// <summary>
        /// Paired with OnDisable, so the handler is attached once per enable and stops receiving
        /// user changes while the screen is inactive.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            UserModel.Instance.userVOChanged += SocietyController.Instance.SetWelfareContri;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Without this, a disabled or destroyed screen would keep SetWelfareContri subscribed
            // to UserModel.
            UserModel.Instance.userVOChanged -= SocietyController.Instance.SetWelfareContri;
        }

        /// <summary>
        /// The input fields share the same placeholder and label keys for create and search, and
        /// each TipsText child is expected inside its InputField.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Create_Input.transform.Find("Placeholder").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "Tips");
            Create_Input.transform.Find("TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "name");
            transform.Find("CreateSociety/CreateInfoPanel/CreateInfo").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "createInfo");
            SearchInput.transform.Find("Placeholder").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "Tips");
            SearchInput.transform.Find("TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "name");
            transform.Find("WelfarePanel/TopInfo/TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "WelfareTips");
            transform.Find("WelfarePanel/TopInfo/Contribute").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "currentContri");
        }
    }
}

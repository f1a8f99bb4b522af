/*
 * Hosts the adventure mode panels inside one scene. Show activates the child panel whose name
 * matches the requested module, ignoring case, then calls UpdateView to refresh it. Awake sets the
 * localized tab labels once. OnEnable runs on every enable and greys each tab icon whose unlock
 * level is above the player's current level.
 */
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Config;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Adventure.SenceCopy;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/AdventureView")]
    public class AdventureView : SceneBase
    {
        public SelectBar SBar;
        public GameObject[] GO_Children;
        public WorldBossView WorldBossView;
        public TowerView TowerView;
        public EndlessView EndlessView;
        public SenceCopyView SenceCopyView;
        public QuestionsView QuestionsView;
        public AbattoirView AbattoirView;
        public VipSenceView VipSenceView;


        /// <summary>
        /// The module most recently passed to Show, read by UpdateView.
        /// </summary>
        ModuleEnum _type;
        public void Show(ModuleEnum type)
        {
            _type = type;
            // The index is only used in the log line below.
            int index = System.Array.IndexOf((Controller as AdventureController).AdventureTypes, _type);
            Debug.Log("type=" + type + ",index=" + index);
            for (int i = 0; i < GO_Children.Length; ++i )
            {
                // ModuleEnum.WorldBoss matches a child named "WorldBoss" or "worldboss". Every
                // child that does not match is hidden, so if no name matches, all panels end up
                // hidden.
                if (GO_Children[i].name.ToLower() == _type.ToString().ToLower())
                {
                    GO_Children[i].SetActive(true);
                }
                else
                {
                    GO_Children[i].SetActive(false);
                }
            }


            UpdateView();
        }

        /// <summary>
        /// Recomputes lock state each time the view is enabled, so level-ups since the last visit
        /// are reflected. Tabs without a case below, such as Questions and VipSence, keep a null
        /// unlockSystem and are skipped, leaving their material unchanged.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            for (int i = 0; i < SBar.transform.childCount; i++)
            {
                var trans = SBar.transform.GetChild(i).gameObject;
                Model.VO.Common.UnlockSystemVO unlockSystem = null;
                switch (trans.name)
                {
                    case "Tower":
                        unlockSystem = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Tower);
                        break;
                    case "WorldBoss":
                        unlockSystem = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldBoss);
                        break;
                    case "Endless":
                        unlockSystem = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Endless);
                        break;
                    case "SenceCopy":
                        unlockSystem = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.SenceCopy);
                        break;
                    case "Abattoir":
                        unlockSystem = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Abattoir);
                        break;
                }
                if (unlockSystem == null)
                {
                    continue;
                }
                // At level 19 with unlock_lv 20 the tab is greyed; at level 20 it is restored.
                if (UserModel.Instance.Level < unlockSystem.unlock_lv)
                {
                    SetGrey(true, trans);
                }
                else
                {
                    SetGrey(false, trans);
                }
            }
        }

        /// <summary>
        /// Greying swaps the child Image's material. Setting it back to null returns the Image to
        /// its default UI material.
        /// </summary>
        private void SetGrey(bool isgrey, GameObject BtnGO)
        {
            if (isgrey)
            {
                BtnGO.transform.Find("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else
            {
                BtnGO.transform.Find("Image").GetComponent<Image>().material = null;
            }
        }

        /// <summary>
        /// Only the WorldBoss and Questions panels have a refresh here; the other listed modes and
        /// any unlisted module do nothing.
        /// </summary>
        public void UpdateView()
        {
            switch (_type)
            {
                case ModuleEnum.WorldBoss:
                    WorldBossView.UpdateView();
                    break;
                case ModuleEnum.Questions:
                    QuestionsView.UpdateView();
                    break;
                case ModuleEnum.Tower:
                    break;
                case ModuleEnum.Endless:
                    break;
                case ModuleEnum.SenceCopy:
                    break;
            }
        }
        /// <summary>
        /// Fills each tab's Text child from the language table. The lookups assume tabs named as in
        /// the paths below.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            SBar.transform.Find("Questions/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "Question");
            SBar.transform.Find("Tower/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "Tower");
            SBar.transform.Find("WorldBoss/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "WorldBoss");
            SBar.transform.Find("Endless/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "Endless");
            SBar.transform.Find("SenceCopy/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "SenceCopy");
            SBar.transform.Find("Abattoir/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "Abattoir");
            SBar.transform.Find("VipSence/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "VipSence");
        }
    }
}

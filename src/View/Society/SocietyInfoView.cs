/*
 * Drives the panel for the player's current society. InitPostView stores the SocietyVO, looks up
 * the level-up targets for its level, fills the two progress bars, the personal contribution texts
 * and the two contribution pickers, then gates and binds the buttons. Gold and item contributions,
 * applicant management, recruiting and quitting each post a Sociaty.* request through HTTP.JsonAct
 * and act only in its success callback. Info is the shared state those callbacks change before
 * they re-run the matching Set* methods. choose_gold and choose_item keep the picker selections
 * between clicks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Animation;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.ContainerExtension;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.UI;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Society
{
    public class SocietyInfoView : MonoBehaviour
    {
        /// <summary>
        /// 总贡献条
        /// </summary>
        public Slider ContributionBar;
        /// <summary>
        /// 金币贡献度条
        /// </summary>
        public Slider GoldContributionBar;
        /// <summary>
        /// 总贡献
        /// </summary>
        public Text AllContributionText;
        /// <summary>
        /// 金币贡献
        /// </summary>
        public Text GoldContributionText;
        /// <summary>
        /// 升级提示
        /// </summary>
        public Text LvUpDscText;

        /// <summary>
        /// 选择需要贡献的金币数量按钮
        /// </summary>
        public Button Btn_ChooseGoldContri;

        /// <summary>
        /// Dropdown panel for the gold amounts. Its children must be named "0", "1" and so on so
        /// Find can address them by index, and there must be no more children than entries in
        /// contriGold.
        /// </summary>
        public GameObject Grid_ChooseGoldContri;

        /// <summary>
        /// 选择需要贡献的物品数量按钮
        /// </summary>
        public Button Btn_ChooseItemContri;

        /// <summary>
        /// Dropdown panel for the token items. Its children are named by index the same way and are
        /// limited to the entries of contriItem.
        /// </summary>
        public GameObject Grid_ChooseItemContri;

        /// <summary>
        /// 贡献金币按钮
        /// </summary>
        public Button Btn_GoldContribute;

        /// <summary>
        /// 贡献物品按钮
        /// </summary>
        public Button Btn_ItemContribute;

        /// <summary>
        /// 申请入会申请管理按钮
        /// </summary>
        public Button Btn_ApplySociety;


        /// <summary>
        /// 帮会升级说明按钮
        /// </summary>
        public Button Btn_SocietyLvUp;
        /// <summary>
        /// 帮会详情列表按钮
        /// </summary>
        public Button Btn_SocietyList;
        /// <summary>
        /// 退会按钮
        /// </summary>
        public Button Btn_ExitSociety;
        /// <summary>
        /// 个人总贡献
        /// </summary>
        public Text SingleAllContri;
        /// <summary>
        /// 个人剩余贡献
        /// </summary>
        public Text SingleNowContri;

        /// <summary>
        /// Society shown by this panel. The contribution callbacks update its counters locally, so
        /// the bars refresh without fetching the society again.
        /// </summary>
        SocietyVO Info;
        /// <summary>
        /// Level-up requirements for Info.level, read once in InitPostView. Its contribution and
        /// gold targets are the denominators of the two bars.
        /// </summary>
        GulidVO lvUpInfo;
        /// <summary>
        /// Gold amounts offered by the gold picker, indexed by choose_gold.
        /// </summary>
        int[] contriGold = new int[]{200000, 1000000, 5000000, 10000000};
        /// <summary>
        /// Item ids offered by the item picker, indexed by choose_item. Each item contribution
        /// sends one of the chosen item.
        /// </summary>
        int[] contriItem = new int[] { ItemIdEnum.SocietyToken1, ItemIdEnum.SocietyToken2, ItemIdEnum.SocietyToken3, ItemIdEnum.SocietyToken4 };

        /// <summary>
        /// Indexes into contriGold and contriItem. The picker clicks set them from the clicked
        /// child's name, and both start on the first entry.
        /// </summary>
        int choose_gold = 0;
        int choose_item = 0;

        /// <summary>
        /// Must receive the society before any other member runs, since every Set* method and
        /// button handler reads Info. Calling it again does not stack listeners, because BindButton
        /// clears them first.
        /// </summary>
        public void InitPostView(SocietyVO info)
        {
            Info = info;
            lvUpInfo = Singleton<StaticHttpData>.Instance.getGulidBySid(Info.level);
            SetContributeBar();
            SetGoldContributeBar();
            // The description holds a literal backslash-n sequence, which is turned into a real
            // line break here for the Text component.
            LvUpDscText.text = lvUpInfo.desc.Replace("\\n", "\n");
            SetContributeNum();
            SetContriGoldMain();
            SetContriItemMain();
            SetButton();
            BindButton();
        }

        /// <summary>
        /// 设置总贡献条
        /// </summary>
        private void SetContributeBar()
        {
            // The cast to float keeps the ratio fractional, so 30 of 120 gives 0.25. A value past
            // the target, such as 150 of 120, is clamped to 1 so the slider stays full.
            float schedule = (float)Info.contribution / lvUpInfo.contribution;
            if (schedule > 1)
            {
                schedule = 1;
            }
            ContributionBar.value = schedule;
            AllContributionText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyInfoView", "AllContributionText", Info.contribution, lvUpInfo.contribution);
        }

        /// <summary>
        /// 设置金币贡献度条
        /// </summary>
        private void SetGoldContributeBar()
        {
            // Uses the same ratio and clamp as the total bar, measured against the gold target for
            // the level.
            float schedule = (float)Info.contribution_gold / (float)lvUpInfo.gold;
            if (schedule > 1)
            {
                schedule = 1;
            }
            GoldContributionBar.value = schedule;
            GoldContributionText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyInfoView", "AllContributionText", Info.contribution_gold, lvUpInfo.gold);
        }
        /// <summary>
        /// 设置默认贡献金币主按钮
        /// </summary>
        private void SetContriGoldMain()
        {
            var gold = contriGold[choose_gold];
            // Shows the amount in units of ten thousand with a w suffix, so 1000000 / 10000
            // renders as "100w". Integer division drops any remainder.
            Btn_ChooseGoldContri.transform.Find("Num").GetComponent<Text>().text = string.Format("{0}w", gold / 10000);

        }

        /// <summary>
        /// 点击选择贡献金币
        /// </summary>
        private void ClickContriGold()
        {
            // Toggles the dropdown, so a second click on the main button just closes it.
            if (Grid_ChooseGoldContri.gameObject.activeInHierarchy)
            {
                Grid_ChooseGoldContri.gameObject.SetActive(false);
            }
            else
            {
                Grid_ChooseGoldContri.gameObject.SetActive(true);
                // Each time the list opens, every option is activated again, its label is
                // rewritten from contriGold[i] and its click handler is assigned.
                for (int i = 0; i < Grid_ChooseGoldContri.transform.childCount; i++)
                {
                    Grid_ChooseGoldContri.transform.Find("" + i).gameObject.SetActive(true);
                    Grid_ChooseGoldContri.transform.Find(i + "/Num").GetComponent<Text>().text = string.Format("{0}w", contriGold[i] / 10000);
                    EventTriggerListener.Get(Grid_ChooseGoldContri.transform.Find("" + i).gameObject).onClick = ChooseContriGoldClick;
                }
                // Hides the option that is already selected, so the list offers only the other
                // amounts.
                Grid_ChooseGoldContri.transform.Find("" + choose_gold).gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// 选择需要贡献的金币具体数量
        /// </summary>
        /// <param name="o"></param>
        private void ChooseContriGoldClick(GameObject o)
        {
            // The option's GameObject name is its index, so parsing the name yields the new
            // choose_gold.
            choose_gold = int.Parse(o.name);
            Grid_ChooseGoldContri.gameObject.SetActive(false);
            SetContriGoldMain();
        }


        /// <summary>
        /// 设置物品主按钮
        /// </summary>
        private void SetContriItemMain()
        {
            var id = contriItem[choose_item];
            var item = Singleton<StaticHttpData>.Instance.GetItem(id);
            var num = Singleton<PackageModel>.Instance.GetItemNumById(id, true);
            // The label is the item name plus the owned count inside a rich-text color tag. The
            // first color is used when at least one is owned and the second when none is, so three
            // tokens render as the name with ×3 in the first color.
            var itemInfo = item.name + string.Format(" <color={0}>×{1}</color>", num > 0 ? "#57F10B" : "#FFFFFF", num);
            Btn_ChooseItemContri.transform.Find("Num").GetComponent<Text>().text = itemInfo;

        }


        /// <summary>
        /// 选择贡献物品数量
        /// </summary>
        private void ClickContriItem()
        {
            // Works like ClickContriGold, but each option label also shows the owned count read
            // from PackageModel when the list opens.
            if (Grid_ChooseItemContri.gameObject.activeInHierarchy)
            {
                Grid_ChooseItemContri.gameObject.SetActive(false);
            }
            else
            {
                Grid_ChooseItemContri.gameObject.SetActive(true);
                for (int i = 0; i < Grid_ChooseItemContri.transform.childCount; i++)
                {
                    Grid_ChooseItemContri.transform.Find("" + i).gameObject.SetActive(true);
                    var id = contriItem[i];
                    var item = Singleton<StaticHttpData>.Instance.GetItem(id);
                    var num = Singleton<PackageModel>.Instance.GetItemNumById(id, true);
                    var itemInfo = item.name + string.Format(" <color={0}>×{1}</color>", num > 0 ? "#57F10B" : "#FFFFFF", num);
                    Grid_ChooseItemContri.transform.Find(i + "/Num").GetComponent<Text>().text = itemInfo;
                    EventTriggerListener.Get(Grid_ChooseItemContri.transform.Find("" + i).gameObject).onClick = ChooseContriItemClick;
                }
                // Hides the currently selected item option, as the gold list does.
                Grid_ChooseItemContri.transform.Find("" + choose_item).gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// 选择贡献物品的数量
        /// </summary>
        /// <param name="o"></param>
        private void ChooseContriItemClick(GameObject o)
        {
            // Parses the index from the option name, closes the list and refreshes the main button
            // label.
            choose_item = int.Parse(o.name);
            Grid_ChooseItemContri.gameObject.SetActive(false);
            SetContriItemMain();
        }


        /// <summary>
        /// 贡献金币
        /// </summary>
        private void ContributeGold()
        {
            // Contribution points are the gold amount divided by 200000: 200000 gives 1, 1000000
            // gives 5, 5000000 gives 25 and 10000000 gives 50.
            var contriNum = contriGold[choose_gold] / 200000;

            WWWForm data = new WWWForm();
            data.AddField("contribution", contriNum);
            // The type field is 1 here and 2 in ContributeItem, which is what tells the two kinds
            // apart on the same action.
            data.AddField("type", 1);
            HTTP.JsonAct("?act=Sociaty.contribute", data, (ret) =>
            {
                // Runs only on success. It adds the gold and the points to Info locally instead of
                // reading them from ret.
                Info.contribution_gold += contriGold[choose_gold];
                Info.contribution += contriNum;
                SetContributeBar();
                SetGoldContributeBar();
                SetContributeNum();
            }, true, false);
        }


        /// <summary>
        /// 贡献物品
        /// </summary>
        private void ContributeItem()
        {
            // Checks the package before sending, so a player who owns none gets the not_enough
            // dialog and no request is made.
            if (Singleton<PackageModel>.Instance.GetItemNumById(contriItem[choose_item], true) < 1)
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("SocietyInfoView", "not_enough"), null, null);
                return;
            }

            WWWForm data = new WWWForm();
            data.AddField("contribution", 1);
            data.AddField("type", 2);
            data.AddField("itemId", contriItem[choose_item]);
            HTTP.JsonAct("?act=Sociaty.contribute", data, (ret) =>
            {
                // Each item contribution is worth one point, matching the contribution field that
                // was sent.
                Info.contribution++;
                // The reply carries the package change, which is applied to PackageModel before
                // SetContriItemMain so the shown owned count drops.
                PackageChangeVO package = ret.data["packageChange"].GetType<PackageChangeVO>();
                Singleton<PackageModel>.Instance.ModifyPackage(package);
                SetContributeBar();
                SetContriItemMain();
                SetContributeNum();
            }, true, false);

        }

        /// <summary>
        /// 绑定按钮
        /// </summary>
        private void BindButton()
        {
            // Each button is cleared before its handler is added, so repeated InitPostView calls
            // leave one handler per button.
            Btn_ChooseGoldContri.onClick.RemoveAllListeners();
            Btn_ChooseGoldContri.onClick.AddListener(ClickContriGold);

            Btn_ChooseItemContri.onClick.RemoveAllListeners();
            Btn_ChooseItemContri.onClick.AddListener(ClickContriItem);

            Btn_GoldContribute.onClick.RemoveAllListeners();
            Btn_GoldContribute.onClick.AddListener(ContributeGold);

            Btn_ItemContribute.onClick.RemoveAllListeners();
            Btn_ItemContribute.onClick.AddListener(ContributeItem);

            Btn_ApplySociety.onClick.RemoveAllListeners();
            Btn_ApplySociety.onClick.AddListener(ManageBtn);

            Btn_SocietyLvUp.onClick.RemoveAllListeners();
            Btn_SocietyLvUp.onClick.AddListener(()=> {
                DialogSystem.Instance.SocietyLvUpDialog(Info);
            });

            Btn_SocietyList.onClick.RemoveAllListeners();
            Btn_SocietyList.onClick.AddListener(() => {
                DialogSystem.Instance.ShowSocietyListDlg();
            });

            Btn_ExitSociety.onClick.RemoveAllListeners();
            Btn_ExitSociety.onClick.AddListener(ExitBtnClick);
        }

        /// <summary>
        /// 根据职位,设置帮派申请按钮是否可点击
        /// </summary>
        private void SetButton()
        {
            long selfuid = int.Parse(Singleton<UserModel>.Instance.Uid);
            // True when the player holds none of the leader, vice leader or deacon posts. Deacon
            // is a collection searched with Linq's Contains.
            bool bJob = (Info.leader != selfuid) && (Info.vice_leader != selfuid) && !Info.deacon.Contains(selfuid);
            if (bJob)
            {
                Btn_ApplySociety.interactable = false;

                // Applies the grey material to both the button image and its child Image, so the
                // disabled state can be seen as well as blocking clicks. Only this case is
                // handled, so officers keep the button as the prefab sets it.
                var gray = Resources.Load<Material>("Materials/Grey Material");
                Btn_ApplySociety.GetComponent<Image>().material = gray;
                Btn_ApplySociety.transform.Find("Image").GetComponent<Image>().material = gray;
            }
        }

        /// <summary>
        /// 设置贡献度
        /// </summary>
        private void SetContributeNum()
        {
            // The personal figures come from UserModel, not Info, so the local updates in the
            // contribute callbacks do not change them.
            SingleNowContri.text = Singleton<UserModel>.Instance.contribution.ToString();
            SingleAllContri.text = Singleton<UserModel>.Instance.allContribute.ToString();
        }

        /// <summary>
        /// 申请帮会管理
        /// </summary>
        private void ManageBtn()
        {
            // Requests the pending applicants, then opens the list dialog with a flag for whether
            // applying is required and the handlers for recruiting, accepting and rejecting.
            HTTP.JsonAct("?act=Sociaty.getApplyList", null, (ret) =>
            {
                UserVO[] infovo = ret.data["applyInfos"].GetType<UserVO[]>();
                DialogSystem.Instance.ShowSocietyApplyList(infovo, Info.needApply == 1, recruitMember, AgreeMember, RejectMember);
            }, true, false);
        }

        /// <summary>
        /// 统一修改视图是否收取申请
        /// </summary>
        /// <param name="apply"></param>
        public void SetApplyOpen(int apply) {
            // Updates the stored needApply flag, so the next ManageBtn call passes the new value
            // to the dialog.
            Info.needApply = apply;
        }

        /// <summary>
        /// 弹出填写的界面
        /// </summary>
        public void recruitMember() {
            // Builds the default recruit message from the society's level and name.
            var content = Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyInfoView", "recruit", Info.level, Info.name);
            DialogSystem.Instance.ShowInputDialog(content, Singleton<LanguageSystem>.Instance.getText("SmeltResultDialog", "zm"),40, (msg) =>
            {//招募帮众
                // Empty input falls back to the default message. The text then passes through
                // MsgJsonData.GetJsonString before it is posted.
                string str = msg == string.Empty ? content : msg;
                str = View.Attribute.MsgJsonData.GetJsonString(str);
                WWWForm data = new WWWForm();
                data.AddField("message", str);
                HTTP.JsonAct("?act=Sociaty.recruit", data, (ret) =>
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyInfoView", "start_recruit"), null, null);
                }, true, false);
            }, null);
        }

        /// <summary>
        /// 同意帮会加入
        /// </summary>
        /// <param name="uid"></param>
        public void AgreeMember(long uid,string name)
        {
            WWWForm data = new WWWForm();
            // Sends the applicant id as a string field. The name is used only in the success
            // message.
            data.AddField("applyId", uid.ToString());
            HTTP.JsonAct("?act=Sociaty.agree", data, (ret) =>
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyInfoView", "player_join",name), null, null);
            }, true, false);
        }

        /// <summary>
        /// 拒绝帮会加入
        /// </summary>
        public void RejectMember(long uid)
        {
            WWWForm data = new WWWForm();
            data.AddField("applyId", uid.ToString());
            // The success callback is empty, so nothing on this panel changes after a refusal.
            HTTP.JsonAct("?act=Sociaty.refuse", data, (ret) =>
            {

            }, true, false);
        }

        /// <summary>
        /// 退会按钮
        /// </summary>
        private void ExitBtnClick()
        {
            var content = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView", "confrim_quit");
            // Sends the quit request only after the player confirms, and a successful quit
            // re-initialises SocietyController.
            DialogSystem.Instance.ShowAffirmDialog(content, Singleton<LanguageSystem>.Instance.getText("SocietyInfoView", "quit"), () => {
                HTTP.JsonAct("?act=Sociaty.quit", null, (ret) => {
                    SocietyController.Instance.Init();
                }, true, false);
            }, null, false);
            
        }

        /// <summary>
        /// Fills the static labels from LanguageSystem by child path. Each path must exist under
        /// this object, or Find returns null and the GetComponent call throws.
        /// </summary>
        private void Awake()
        {
            transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView", "SocietyLvTitle");
            transform.Find("MiddlePanel/Top/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView", "lvUpinfo");
            transform.Find("SingelContribute/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView", "singelContri");
            transform.Find("AllContribute/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView", "currentContri");
            transform.Find("ContributeItems/ContributeGold/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView", "contribute");
            transform.Find("ContributeItems/ContributeItem/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView", "contribute");
            transform.Find("ContributeItems/ContributeGold/TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView", "goldTips");
            transform.Find("ContributeItems/ContributeItem/TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView", "itemTips");
        }

    }
}

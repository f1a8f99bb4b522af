/*
 * Runs the society screen. The single static instance wires view buttons to handlers in OnBind.
 * Init then opens the create panel when the user's society id is 0 and loads society details
 * otherwise. Each tab handler hides the other top-level view children through SetPanelAllOffExpact
 * and moves the "Choose" highlight to its button. It assigns CurrentBtn, which also swaps between
 * the no-society and has-society button groups, then fills its panel, often from an HTTP reply.
 * SocietyInfo and SocietyUsers are filled by GetSocietyInfo or RefreshSocietyInfo, and the getters
 * and several tabs read them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.MessageTips;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.View;
using Galletor.Hunter.Framework.View.TabView;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Society;
using Galletor.Hunter.View.Shop;

namespace Galletor.Hunter.Controller.Society
{
    public class SocietyController : BasicSceneController<SocietyView>
    {

        /// <summary>
        /// 公会ID
        /// </summary>
        private long SocietyId;

        //////////指引

        public bool sociaty_guide = false;
        /// <summary>
        /// 公会信息
        /// </summary>
        private SocietyVO SocietyInfo;

        /// <summary>
        /// 公会成员
        /// </summary>
        private List<UserVO> SocietyUsers;

        /// <summary>
        /// Backing field for CurrentBtn. It is null until the first tab is picked. Tab handlers
        /// compare against it so that clicking the already selected tab does nothing.
        /// </summary>
        private Button _currentBtn;

        /// <summary>
        /// 公会列表
        /// </summary>
        private List<SocietyVO> SocietyList;

        /// <summary>
        /// The instance is created during type initialization, so its constructor runs then and
        /// registers ValidateShowSociety for the Society_Sign icon tip.
        /// </summary>
        private static readonly SocietyController mInstance = new SocietyController();

        /// <summary>
        /// 记录当前页数
        /// </summary>
        private int currentPage = 0;

        /// <summary>
        /// 获取实例
        /// </summary>
        public static SocietyController Instance
        {
            get { return mInstance; }
        }
        public SocietyController()
        {
            // The registered check is ValidateShowSociety, which answers from UserModel.canSign
            // and ignores its JSON argument.
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Society_Sign.ToString(), ValidateShowSociety);
        }

        private Button CurrentBtn
        {
            get
            {
                return _currentBtn;
            }

            set
            {
                // Btn_CreateSociety, Btn_SearchSociety and Btn_SocietyList show the
                // CreateSocietyBtns group. Every other value, including null, shows
                // HasSocietyBtns, so the group follows whichever tab was chosen last.
                if (value == View.Btn_CreateSociety || value == View.Btn_SearchSociety || value == View.Btn_SocietyList)
                {
                    View.transform.Find("SocietyBtns/CreateSocietyBtns").gameObject.SetActive(true);
                    View.transform.Find("SocietyBtns/HasSocietyBtns").gameObject.SetActive(false);
                }
                else
                {
                    View.transform.Find("SocietyBtns/CreateSocietyBtns").gameObject.SetActive(false);
                    View.transform.Find("SocietyBtns/HasSocietyBtns").gameObject.SetActive(true);
                }
                _currentBtn = value;
            }
        }

        /// <summary>
        /// 公会初始化
        /// </summary>
        public void Init()
        {
            // Reread from UserModel on every Init, because membership can change between visits; 0
            // means the user has no society.
            SocietyId = UserModel.Instance.SocietyId;
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom, HUDViewTopsButtonState.MAIL | HUDViewTopsButtonState.FRIEND | HUDViewTopsButtonState.CHAT | HUDViewTopsButtonState.SETTING);

            // The view is shown before a panel is chosen. With a society, member data arrives
            // later in the HTTP callback of GetSocietyInfo.
            View.Show();
            if (SocietyId == 0)
            {
                SetCreateSocietyPanel();
            }
            else
            {
                GetSocietyInfo();
            }
        }

        /// <summary>
        /// Sends the same request as GetSocietyInfo and updates the same shared fields, but changes
        /// no tab or highlight and only redraws the management panel.
        /// </summary>
        public void RefreshSocietyInfo()
        {
            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=Sociaty.getSociaty", null, (ret) =>
             {
                 SocietyInfo = ret.data["sociatyInfo"].GetType<SocietyVO>();
                 SocietyUsers = ret.data["memberInfos"].GetType<UserVO[]>().ToList();
                 View.SocietyInfoPanel.InitPostView(SocietyInfo);
             });
        }

        /// <summary>
        /// Passes the caller's JSON straight through together with the cached SocietyInfo, so a
        /// society reply must already have been stored.
        /// </summary>
        public void RefreshSocietySence(LitJson.JsonData data)
        {
            View.Show();
            View.SocietySencePanel.InitWithJson(SocietyInfo, data);
        }

        /// <summary>
        /// 初始化创建公会界面
        /// </summary>
        private void SetCreateSocietyPanel()
        {
            // Reselecting the open create tab is ignored, which avoids rebuilding the condition
            // list.
            if (CurrentBtn != null && CurrentBtn == View.Btn_CreateSociety)
                return;
            SetPanelAllOffExpact(View.CreateSocietyPanel);
            if (CurrentBtn != null)
                CurrentBtn.transform.Find("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_CreateSociety;
            CurrentBtn.transform.Find("Choose").gameObject.SetActive(true);
            //设置创建条件
            SetSocietyCondition(0, "30", UserModel.Instance.Level >= 30); //玩家等级
            SetSocietyCondition(1, "9", UserModel.Instance.Viplv >= 9);//vip等级
            SetSocietyCondition(2, "3,000,000", UserModel.Instance.Gold >= 3000000); //金币
            SetSocietyCondition(3, "2000", UserModel.Instance.Diamond >= 2000); //钻石
        }

        /// <summary>
        /// 设置公会创建条件
        /// </summary>
        /// <param name="num">条件编号</param>
        /// <param name="condition">条件字符串</param>
        /// <param name="isComplete">条件是否完成(true=已完成,false=未完成)</param>
        private void SetSocietyCondition(int num, string condition, bool isComplete)
        {
            // The first colour is used for an unmet condition and the second for a met one.
            var statusColor = new string[] { "#E41401", "#57F10B" };
            var str = isComplete == false ? statusColor[0] : statusColor[1];

            // The text comes from the language template "create society" plus num, for example key
            // "create society2" for num 2. The colour and condition strings are substituted into
            // it. CreateInfoText needs children 0 to 3, each with an "Image" child.
            View.CreateInfoText.transform.GetChild(num).GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("society", "create society" + num, str, condition);

            // The "Image" child is the tick mark; it is shown only when the condition is met.
            if (isComplete)
            {
                View.CreateInfoText.transform.GetChild(num).Find("Image").gameObject.SetActive(true);//正确图片
            }
            else
            {
                View.CreateInfoText.transform.GetChild(num).Find("Image").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 创建公会
        /// </summary>
        private void CreateSocietyBtn()
        {
            var name = View.Create_Input.text;

            // Only an exactly empty name is rejected here, so a name of spaces passes this check.
            if (name == string.Empty)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("SocietyController", "mc"));
                return;
            }
            // Length counts UTF-16 characters, so seven characters pass and eight are rejected.
            if (name.Length > 7)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("SocietyController", "zgz"));
                return;
            }
            // The client-side gate checks level at least 30, VIP level at least 1 and gold at
            // least 3,000,000; any failure shows the "wfcj" dialog and sends nothing.
            if (UserModel.Instance.Level >= 30 && UserModel.Instance.Viplv >= 1 && UserModel.Instance.Gold >= 3000000)
            {
                WWWForm request = new WWWForm();
                request.AddField("name", name);

                HTTP.json(Framework.Config.Config.HTTPROOT + "?act=Sociaty.create", request, (ret) =>
                {
                    // GetSocietyInfo runs only from the dialog's callback after success.
                    // CurrentBtn is still Btn_CreateSociety at that point, so its guard lets it
                    // switch to the info tab.
                    DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("SocietyController", "cjcg"), () => GetSocietyInfo());
                });
            }
            else
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("SocietyController", "wfcj"));
                return;
            }
        }

        /// <summary>
        /// 显示公会列表
        /// </summary>
        private void ShowSocietyList()
        {
            // Reopening the list tab while it is open does nothing. Otherwise the page resets to 1
            // and the full list is fetched again.
            if (CurrentBtn != null && CurrentBtn == View.Btn_SocietyList)
                return;
            SetPanelAllOffExpact(View.SocietyListPanel);

            if (CurrentBtn != null)
                CurrentBtn.transform.Find("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_SocietyList;
            CurrentBtn.transform.Find("Choose").gameObject.SetActive(true);
            currentPage = 1;

            HTTP.JsonAct("?act=Sociaty.main", null, (ret) =>
            {
                // The whole list is kept in SocietyList, and paging is done locally by
                // CreateSocietyList without further requests.
                SocietyList = ret.Data["list"].GetType<SocietyVO[]>().ToList();
                CreateSocietyList();
            });
        }

        /// <summary>
        /// 生成公会列表
        /// </summary>
        private void CreateSocietyList()
        {
            //翻页按钮
            if (currentPage == 1)
            {
                // The left arrow is hidden on page 1, so LeftBtnClick cannot take currentPage
                // below 1.
                View.Btn_Left.gameObject.SetActive(false);
            }
            else
            {
                View.Btn_Left.gameObject.SetActive(true);
            }

            // Ceiling division by the page size of 10. For example, 25 entries give 25 % 10 = 5,
            // so 25 / 10 + 1 = 3 pages; 20 entries give 2 pages; an empty list gives 0 pages.
            var maxPage = SocietyList.Count % 10 == 0 ? SocietyList.Count / 10 : (SocietyList.Count / 10) + 1; //计算最大页数
            // With 0 pages, currentPage 1 is at least 0, so the right arrow is hidden; the label
            // below then reads "0/0".
            if (currentPage >= maxPage)
            {
                View.Btn_Right.gameObject.SetActive(false);
            }
            else
            {
                View.Btn_Right.gameObject.SetActive(true);
            }

            // Entries from the previous page are removed before the new page is built.
            RemoveAllChild(View.List_SocietyList);
            View.SocietyListPage.text = string.Format("{0}/{1}", maxPage == 0 ? "0" : currentPage.ToString(), maxPage);

            // Page p covers indexes (p-1)*10 to (p-1)*10+9; page 3, for example, covers 20 to 29.
            // The break stops early when the last page has fewer than ten entries.
            for (int i = (currentPage - 1) * 10; i < ((currentPage - 1) * 10) + 10; i++)
            {
                if (i >= SocietyList.Count)
                {
                    break;
                }
                GameObject societyDetail = CreateUi("GUI/Society/SocietyDetail", View.List_SocietyList);
                societyDetail.GetComponent<SocietyListDetail>().InitSociety(SocietyList[i]);
            }
        }

        private void LeftBtnClick()
        {
            // There is no clamping here; the range depends on CreateSocietyList hiding the arrow
            // at page 1.
            currentPage--;
            CreateSocietyList();
        }

        private void RightBtnClick()
        {
            // Likewise unclamped; the right arrow is hidden once currentPage reaches maxPage.
            currentPage++;
            CreateSocietyList();
        }

        /// <summary>
        /// Only switches to the search panel; results appear when SearchSociety runs from
        /// Btn_Search.
        /// </summary>
        private void InitSearchSociety()
        {
            if (CurrentBtn != null && CurrentBtn == View.Btn_SearchSociety)
                return;
            SetPanelAllOffExpact(View.SearchSocietyPanel);
            if (CurrentBtn != null)
                CurrentBtn.transform.Find("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_SearchSociety;
            CurrentBtn.transform.Find("Choose").gameObject.SetActive(true);
        }

        /// <summary>
        /// 搜索公会
        /// </summary>
        private void SearchSociety()
        {
            var name = View.SearchInput.text;

            // A null or empty query returns silently, with no dialog and no request.
            if (string.IsNullOrEmpty(name))
                return;

            WWWForm data = new WWWForm();
            data.AddField("name", name);

            HTTP.JsonAct("?act=Sociaty.search", data, (ret) =>
            {
                List<SocietyVO> societyList = ret.Data["list"].GetType<SocietyVO[]>().ToList();

                // Old results are cleared first. When nothing matches, the "rhgh" dialog is shown
                // and the grid stays empty because the loop does not run.
                RemoveAllChild(View.SearchGridList);
                if (societyList.Count < 1)
                {
                    DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("SocietyController", "rhgh"));
                }
                for (int i = 0; i < societyList.Count; i++)
                {
                    GameObject societyDetail = CreateUi("GUI/Society/SocietyDetail", View.SearchGridList);
                    societyDetail.GetComponent<SocietyListDetail>().InitSociety(societyList[i]);
                }
            });
        }

        /// <summary>
        /// 公会详情
        /// </summary>
        public void GetSocietyInfo()
        {

            // CurrentBtn lives on the singleton between visits. If the info tab was the last one
            // chosen, a later Init reaches this guard and returns without fetching again.
            if (CurrentBtn != null && CurrentBtn == View.Btn_Info)
                return;
            SetPanelAllOffExpact(View.SocietyMemberPanel.gameObject);

            if (CurrentBtn != null)
                CurrentBtn.transform.Find("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_Info;
            CurrentBtn.transform.Find("Choose").gameObject.SetActive(true);
            // The reply replaces both SocietyInfo and SocietyUsers. GetSocietyLv, GetAllBattleNum,
            // GetLeaderName and the management, dungeon and welfare-independent tabs rely on these
            // fields.
            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=Sociaty.getSociaty", null, (ret) =>
             {
                 SocietyInfo = ret.data["sociatyInfo"].GetType<SocietyVO>();
                 SocietyUsers = ret.data["memberInfos"].GetType<UserVO[]>().ToList();
                 View.SocietyMemberPanel.InitSocietyMember(SocietyInfo, SocietyUsers);
             });
        }

        /// <summary>
        /// 管理
        /// </summary>
        private void PostBtnClick()
        {
            if (CurrentBtn != null && CurrentBtn == View.Btn_Manage)
                return;
            SetPanelAllOffExpact(View.SocietyInfoPanel.gameObject);

            if (CurrentBtn != null)
                CurrentBtn.transform.Find("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_Manage;
            CurrentBtn.transform.Find("Choose").gameObject.SetActive(true);
            // Sends no request and renders the SocietyInfo already cached from the last society
            // reply.
            View.SocietyInfoPanel.InitPostView(SocietyInfo);
        }

        private void SocietyWealfare()
        {
            if (CurrentBtn != null && CurrentBtn == View.Btn_Welfare)
                return;
            SetPanelAllOffExpact(View.WelfarePanel.gameObject);

            if (CurrentBtn != null)
                CurrentBtn.transform.Find("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_Welfare;
            CurrentBtn.transform.Find("Choose").gameObject.SetActive(true);
            // Mall type 4 is the same type that RefreshMailInfo sends when refreshing this shop.
            WWWForm request = new WWWForm();
            request.AddField("type", 4);
            // The static labels are set from language text before the request, so they show even
            // while the reply is pending.
            View.WelfarePanel.transform.Find("RefreshInfo/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "jrsx");
            View.WelfarePanel.transform.Find("RefreshInfo/RefreshTimes").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "sxcscz");
            View.WelfarePanel.transform.Find("RefreshInfo/VIPinfo").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "tsvip");
            HTTP.JsonAct("?act=Mall.doGetMall", request, (ret) =>
            {
                List<JsonData> goodsList = ret.data["shop"].asList();
                var refreshInfo = View.WelfarePanel.transform.Find("RefreshInfo").transform;
                // Shows the refresh counter as currentRefreshNum/refreshNum, for example "1/5".
                refreshInfo.Find("Text/Num").GetComponent<Text>().text = ret.data["currentRefreshNum"] + "/" + ret.data["refreshNum"];
                const string iconURL = "icon/common/icon_contribute_60x60";
                View.WelfarePanel.transform.Find("Sale/Image").GetComponent<Image>().overrideSprite = Resources.Load(iconURL, typeof(Sprite)) as Sprite;
                View.WelfarePanel.transform.Find("Sale/Price").GetComponent<Text>().text = ret.data["refreshPrice"].ToString();
                var btnComponent = View.WelfarePanel.transform.Find("RefreshBtn").GetComponent<Button>();
                // Old listeners are cleared before adding the new one. Without this, each load
                // would add another handler and one press would send several refresh requests.
                btnComponent.onClick.RemoveAllListeners();
                btnComponent.onClick.AddListener(() =>
                {
                    RefreshMailInfo();
                });
                // Item rows are rebuilt from the reply before the contribution balance is shown.
                CreateExcItem(View.WelfareGrid.transform, goodsList);
                SetWelfareContri();
            });
        }

        /// <summary>
        /// Posts Mall.doRefresh instead of Mall.doGetMall, then redraws the welfare panel exactly
        /// as SocietyWealfare does and binds the refresh button to itself again.
        /// </summary>
        private void RefreshMailInfo()
        {
            WWWForm request = new WWWForm();
            request.AddField("type", 4);
            HTTP.JsonAct("?act=Mall.doRefresh", request, (ret) =>
            {
                List<JsonData> goodsList = ret.data["shop"].asList();
                var refreshInfo = View.WelfarePanel.transform.Find("RefreshInfo").transform;
                refreshInfo.Find("Text/Num").GetComponent<Text>().text = ret.data["currentRefreshNum"] + "/" + ret.data["refreshNum"];
                const string iconURL = "icon/common/icon_contribute_60x60";
                View.WelfarePanel.transform.Find("Sale/Image").GetComponent<Image>().overrideSprite = Resources.Load(iconURL, typeof(Sprite)) as Sprite;
                View.WelfarePanel.transform.Find("Sale/Price").GetComponent<Text>().text = ret.data["refreshPrice"].ToString();
                var btnComponent = View.WelfarePanel.transform.Find("RefreshBtn").GetComponent<Button>();
                btnComponent.onClick.RemoveAllListeners();
                btnComponent.onClick.AddListener(() =>
                {
                    RefreshMailInfo();
                });
                CreateExcItem(View.WelfareGrid.transform, goodsList);
                SetWelfareContri();
            });
        }
        /// <summary>
        /// Shows the contribution balance cached in UserModel; this method makes no request.
        /// </summary>
        public void SetWelfareContri()
        {
            var text = View.Wel_ContributeText;
            text.text = UserModel.Instance.contribution.ToString();
        }

        private void CreateExcItem(Transform parent, List<JsonData> goodsList)
        {
            // The grid is emptied first, so repeated loads replace rows rather than append to
            // them.
            DisplayUtils.DestoryAllChildren(parent);
            for (int i = 0; i < goodsList.Count; i++)
            {
                // Each goods entry is matched by its "id" to static shop data.
                var itemInfo = StaticHttpData.Instance.GetShopItem((int)goodsList[i]["id"]);
                // Entries whose static type is not Contribute are skipped, so only contribution
                // goods get a row.
                if (itemInfo.type != (int)ShopController.ShopType.Contribute) continue;

                // The reply's "count" for the entry is passed into the row as num.
                var num = (int)goodsList[i]["count"];
                var exItem = DisplayUtils.CreateUiToParent("GUI/Shop/SpecialItem", parent);
                exItem.GetComponent<ShopItemDetail>().SetExcItemInfo(itemInfo, ShopController.ShopType.Contribute, num);
            }
        }

        private void SocietySence()
        {
            if (CurrentBtn != null && CurrentBtn == View.Btn_Dup)
                return;
            SetPanelAllOffExpact(View.SocietySencePanel.gameObject);

            if (CurrentBtn != null)
                CurrentBtn.transform.Find("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_Dup;
            CurrentBtn.transform.Find("Choose").gameObject.SetActive(true);
            // Initializes the dungeon panel from the cached SocietyInfo; no request is made here.
            View.SocietySencePanel.InitSence(SocietyInfo);
        }

        public void SocietyManor()
        {
            if (CurrentBtn != null && CurrentBtn == View.Btn_Manor)
                return;
            SetPanelAllOffExpact(View.SocietyManorPanel.gameObject);

            if (CurrentBtn != null)
                CurrentBtn.transform.Find("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_Manor;
            CurrentBtn.transform.Find("Choose").gameObject.SetActive(true);
            // The manor panel initializes itself with no data passed from this controller.
            View.SocietyManorPanel.Init();
        }

        protected override void OnBind(SocietyView view)
        {
            base.OnBind(view);
            // Create and search buttons call handlers that read their input fields. The tab
            // buttons below all go through the shared select-and-highlight pattern.
            View.Create_CreateSocietyBtn.onClick.AddListener(CreateSocietyBtn);
            View.Btn_Search.onClick.AddListener(SearchSociety);

            view.Btn_CreateSociety.onClick.AddListener(SetCreateSocietyPanel);
            view.Btn_SocietyList.onClick.AddListener(ShowSocietyList);
            view.Btn_SearchSociety.onClick.AddListener(InitSearchSociety);
            view.Btn_Left.onClick.AddListener(LeftBtnClick);
            view.Btn_Right.onClick.AddListener(RightBtnClick);

            view.Btn_Info.onClick.AddListener(GetSocietyInfo);
            view.Btn_Manage.onClick.AddListener(PostBtnClick);
            view.Btn_Welfare.onClick.AddListener(SocietyWealfare);
            view.Btn_Dup.onClick.AddListener(SocietySence);
            view.Btn_Manor.onClick.AddListener(SocietyManor);
        }

        private void SetPanelAllOffExpact(GameObject expactGO)
        {
            // Only direct children of the view are visited. "background" and "SocietyBtns" are
            // always shown, the child whose name equals the target's name is shown, and every
            // other child is hidden.
            for (int i = 0; i < View.transform.childCount; i++)
            {
                var go = View.transform.GetChild(i).gameObject;
                if (go.name == "background" || go.name == "SocietyBtns")
                {
                    go.SetActive(true);
                }
                else if (expactGO.name == go.name)
                {
                    go.SetActive(true);
                    continue;
                }
                else
                {
                    go.SetActive(false);
                }
            }
        }

        public int GetSocietyLv()
        {
            // Reads the cached SocietyInfo, so a society reply must have arrived first; before
            // that the field is null.
            return SocietyInfo.level;
        }

        public int GetAllBattleNum()
        {
            // Sums MilitaryPower over the cached members; members with 100, 200 and 300 give 600.
            var battleNum = 0;
            for (int i = 0; i < SocietyUsers.Count; i++)
            {
                battleNum += SocietyUsers[i].MilitaryPower;
            }
            return battleNum;
        }

        public string GetLeaderName()
        {
            var name = string.Empty;
            foreach (var user in SocietyUsers)
            {
                // The leader id is compared as a string with each member's uid. The last match
                // wins, and an empty string is returned when nobody matches.
                if (user.uid == SocietyInfo.leader.ToString())
                {
                    name = user.name;
                }
            }
            return name;
        }

        public void SetApplyOpen(int apply)
        {
            // Updates only the cached needApply value and the panel; nothing is sent to the server
            // here.
            SocietyInfo.needApply = apply;
            View.SocietyInfoPanel.SetApplyOpen(apply);
        }

        public void ApplySocietyInChat(int societyId, string societyName)
        {
            // An id of 0 is ignored silently.
            if (societyId == 0)
            {
                return;
            }
            // Users below level 30 get the "wkq" dialog and no confirmation prompt.
            if (UserModel.Instance.Level < 30)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("SocietyController", "wkq"));
                return;
            }
            // The apply request is sent only from the confirmation dialog's callback. Its success
            // dialog appears after the server replies.
            DialogSystem.Instance.ShowAffirmDialog(
                LanguageSystem.Instance.getText("SocietyController", "sqjr") + societyName + LanguageSystem.Instance.getText("SocietyController", "m"),
                LanguageSystem.Instance.getText("SocietyController", "sqgh"),() =>
                {
                    WWWForm request = new WWWForm();
                    request.AddField("sociatyId", societyId);
                    HTTP.JsonAct("?act=Sociaty.apply", request, (ret) =>
                    {
                        DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("SocietyController", "sqcg"));
                    });
                });
        }

        public bool ValidateShowSociety(LitJson.JsonData jd)
        {
            // The icon tip validation is true exactly when UserModel reports the user cannot sign.
            return !UserModel.Instance.canSign;
        }

        public void InitSociety()
        {
        }

        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            // The prefab is loaded by its Resources path on every call.
            UnityEngine.Object prefabObject = Resources.Load(prefabPath);

            GameObject childUI = UnityEngine.Object.Instantiate(prefabObject) as GameObject;

            if (parent != null)
            {
                // After parenting, the local position, rotation, scale and size are reset, so
                // layout comes from the parent.
                childUI.transform.SetParent(parent.transform);
            }

            childUI.transform.localScale = Vector3.one;
            childUI.transform.localPosition = Vector3.zero;
            childUI.transform.localEulerAngles = Vector3.zero;
            // The prefab must have a RectTransform; a plain Transform would make GetComponent
            // return null here.
            childUI.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return childUI;
        }

        public void RemoveAllChild(GameObject parentGameObject)
        {
            // Each child is detached before Destroy. Destroy takes effect later in the frame, so
            // without SetParent(null) childCount would never drop and the loop would not end.
            while (parentGameObject.transform.childCount > 0)
            {
                Transform trans = parentGameObject.transform.GetChild(0);
                trans.SetParent(null);
                UnityEngine.Object.Destroy(trans.gameObject);
            }
        }
    }
}

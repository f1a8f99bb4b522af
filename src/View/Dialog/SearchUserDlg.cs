/*
 * Lets the player search for one user by name and send a friend request to the result. Init wires
 * the buttons. SearchName posts the name to the server and stores the returned user, and ShowGrid
 * redraws a single result row from that stored user. Tapping the row asks for confirmation before
 * the request is sent. Closing runs the optional callback first.
 */
namespace Galletor.Hunter.View.Dialog
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    using Galletor.Hunter.Framework;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Framework.Dialog;
    using Galletor.Hunter.Framework.Language;
    using Galletor.Hunter.Framework.Net;
    using Galletor.Hunter.Model.Friends;
    using Galletor.Hunter.Model.VO.User;
    using Galletor.Hunter.Util;

    [RequirePrefab("GUI/Social/SearchUserDialog")]
    public class SearchUserDlg : DialogBase
    {
        public Button BackMask;

        public InputField InputNameField;
        public GameObject NameGrid;

        public GameObject PageGO;
        public Text PageText;
        public Button LeftBtn;
        public Button RightBtn;

        public Button SearchBtn;

        /// <summary>
        /// The last search result. ShowGrid and ClickUser both read it, so both need a completed
        /// search first.
        /// </summary>
        private UserVO user;
        private int currentPage;

        private Action callback;

        public void Init(Action closeCallBack)
        {
            // The paging controls start hidden.
            PageGO.gameObject.SetActive(false);
            callback = closeCallBack;

            // Listeners are cleared before adding, so calling Init again does not register
            // duplicates.
            SearchBtn.onClick.RemoveAllListeners();
            SearchBtn.onClick.AddListener(SearchName);

            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(ClickLeftBtn);

            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(ClickRightBtn);

            BackMask.onClick.RemoveAllListeners();
            BackMask.onClick.AddListener(() =>
            {
                if (callback != null)
                {
                    callback();
                }
                this.close();
            });
        }

        private void SearchName()
        {
            // Empty input sends no request.
            if (string.IsNullOrEmpty(InputNameField.text))
            {
                return;
            }

            WWWForm form = new WWWForm();
            form.AddField("name", InputNameField.text);
            HTTP.JsonAct("?act=User.searchByName", form, (GameResponse ret) =>
            {
                // Replaces the previous result and resets the page to 1 before redrawing.
                user = ret.data["user"].GetType<UserVO>();
                currentPage = 1;

                ShowGrid();
            }, true, false);
        }

        private void ShowGrid()
        {
            // Old rows are destroyed first, so the grid holds at most the one row created below.
            DisplayUtils.DestoryAllChildren(NameGrid.transform);

            GameObject nameObj = DisplayUtils.CreateUiToParent("GUI/Social/SearchResultDetail", NameGrid.transform);
            nameObj.GetComponent<Text>().text = string.Format("<color=#57F10B>Lv.{0} {1}</color>  <color=#E30BFD>【{2}】</color>", user.lv, user.name, user.sociatyName);
            // The row is named by the uid, and the uid is copied into a local so each click
            // handler keeps its own row's id. The uid must be numeric for the int parse in
            // ClickUser.
            nameObj.name = user.uid;
            string uid = nameObj.name;
            nameObj.GetComponent<Button>().onClick.AddListener(() =>
            {
                ClickUser(uid);
            });
        }

        private void ClickLeftBtn()
        {
            // Changing the page redraws the grid from the stored user.
            currentPage--;
            ShowGrid();
        }

        private void ClickRightBtn()
        {
            currentPage++;
            ShowGrid();
        }

        private void ClickUser(string uid)
        {
            DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("social", "apply_confirm", user.name), Singleton<LanguageSystem>.Instance.getText("social", "search friend"), () =>
            {
                Singleton<FriendModel>.Instance.AddFriend(int.Parse(uid));
            }, null, false);
        }

        protected override void Awake()
        {
            base.Awake();

            this.transform.Find("TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("social", "search friend");
            this.InputNameField.transform.Find("Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("social", "search friend tips");
        }
    }
}

/*
 * Drives the social screen, which has a friends tab and a worship tab sharing one content area.
 * Init shows the view, sets the HUD bars and buttons, then builds the requested tab. Each tab
 * build clears BottomGO, instantiates that tab's prefab into it, and moves the "Icon/Choose"
 * marker from the previously selected button to the new one. ChooseBtn is the only state kept
 * between tab switches.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Prop;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Money;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Rune;
using Galletor.Hunter.Model.Social;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.Rune;
using Galletor.Hunter.View.Social;

namespace Galletor.Hunter.Controller.Social
{
    public class SocialController: BasicSceneController<SocialView>
    {
        private static readonly SocialController mInstance = new SocialController();
        /// <summary>
        /// The tab button whose marker is currently shown; it is null until the first tab is built.
        /// </summary>
        private GameObject ChooseBtn;
        public enum SocialType
        {
            Worship,
            Friend,
        }

        private SocialType currentType;
        public SocialController()
        {
            
        }

        public static SocialController Instance => mInstance;

        /// <summary>
        /// With no arguments this opens the friends tab; worshiptype only matters for the worship
        /// tab.
        /// </summary>
        public void Init(SocialType type = SocialType.Friend,WorshipType worshiptype = WorshipType.lv)
        {
            View.Show();
            HUDController.Instance.SetHudState(
                HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom,
                HUDViewTopsButtonState.Back | HUDViewTopsButtonState.Home);
            currentType = type;
            switch (currentType)
            {
                case SocialType.Friend:
                    SetFriendView();
                    break;
                case SocialType.Worship:
                    SetWorshipView(worshiptype);
                    break;
            }
        }

        private void SetFriendView()
        {
            // The old marker is hidden only when a different button was selected before, so
            // selecting the same tab again leaves its marker on.
            if (ChooseBtn!=View.FriendBtn.gameObject && ChooseBtn!=null)
            {
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(false);
            }
            ChooseBtn = View.FriendBtn.gameObject;
            ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(true);
            // Clearing first ensures only one tab's content lives under BottomGO.
            DisplayUtils.DestoryAllChildren(View.BottomGO.transform);
            GameObject go = CreateUi("GUI/Social/FriendsView", View.BottomGO);
            go.GetComponent<FriendsView>().Init();
        }

        private void SetWorshipView(WorshipType type)
        {
            if (ChooseBtn != View.WorshipBtn.gameObject && ChooseBtn != null)
            {
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(false);
            }
            ChooseBtn = View.WorshipBtn.gameObject;
            ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(true);
            DisplayUtils.DestoryAllChildren(View.BottomGO.transform);
            GameObject go = CreateUi("GUI/Social/Worship/WorshipView", View.BottomGO);
            go.GetComponent<WorshipView>().ShowFirstPage(type);
        }

        protected override void OnBind(SocialView view)
        {
            base.OnBind(view);
            view.FriendBtn.onClick.AddListener(SetFriendView);
            // Clicking the worship button always opens at WorshipType.lv; Init can open it at
            // another type.
            view.WorshipBtn.onClick.AddListener(() => SetWorshipView(WorshipType.lv));
        }

        //====================UI==============================
        public GameObject CreateUi(string prefabPath, GameObject parent) {
            // Same as SmeltController.CreateUi: the zero sizeDelta makes the new UI fill its
            // anchors within BottomGO.
            Object res = Resources.Load(prefabPath);
            GameObject gameObject = Object.Instantiate(res) as GameObject;
            if (parent != null) {
                gameObject.transform.SetParent(parent.transform);
            }
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localEulerAngles = Vector3.zero;
            gameObject.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return gameObject;
        }
    }
}

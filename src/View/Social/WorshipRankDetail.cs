/*
 * Fills one row of the worship leaderboard and handles the actions on that row. WorshipView
 * creates each row and calls Init with the entry, its rank, whether the player already worshipped
 * that user, and itself. SetCommonInfo draws the rank, VIP, name, worship count and button state.
 * SetSpecialInfo then fills the per-board detail line for the leaderboard type. Clicking the
 * worship button posts to the server and, on success, updates this row and the parent's shared
 * list of worshipped uids. Clicking the row opens a member menu whose "view info" path reopens the
 * parent on this row's board.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util.Config.VO;
using Galletor.Hunter.Util.Config;

namespace Galletor.Hunter.View.Social
{
    public class WorshipRankDetail : MonoBehaviour
    {
        public GameObject RankImageGo;
        public Text RankText;
        public GameObject VipGo;
        public Image VipLv;
        public Text UserInfoText;
        public Text WorshipText;
        public Text UserRankInfoText;
        public GameObject UserBattleNumGO;
        public ImgStrView UserBattleNumISV;
        public Button WorshipButton;
        public Text AddExpText;
        /// <summary>
        /// State set by Init. _view is the owning WorshipView, which holds the shared worship list
        /// and daily count.
        /// </summary>
        private WorshipVO worshipInfo;
        private WorshipType worshipType;
        private WorshipView _view;
        private int userRank;
        /// <summary>
        /// Eleven localized texts built when the component is created, so LanguageSystem must
        /// already be loaded by then. Levels used to index it (artifact.level, godlv) must lie in
        /// 0..10.
        /// </summary>
        private string[] numText = new string[] {  LanguageSystem.Instance.getText("WorshipRankDetail","ling"), LanguageSystem.Instance.getText("WorshipRankDetail","yi"), LanguageSystem.Instance.getText("WorshipRankDetail","er"), LanguageSystem.Instance.getText("WorshipRankDetail","san"), LanguageSystem.Instance.getText("WorshipRankDetail","si")
                                                , LanguageSystem.Instance.getText("WorshipRankDetail", "wu"), LanguageSystem.Instance.getText("WorshipRankDetail", "liu"), LanguageSystem.Instance.getText("WorshipRankDetail", "qi"), LanguageSystem.Instance.getText("WorshipRankDetail", "ba"), LanguageSystem.Instance.getText("WorshipRankDetail", "jiu"), LanguageSystem.Instance.getText("WorshipRankDetail", "shi") };


        /// <summary>
        /// Swaps in the language-specific sprites for the worship button label and the power label.
        /// </summary>
        private void Awake()
        {
            string wposhipPath = ResourceManager.GetPath(false, true, "Activity/zi_mobai");
            transform.Find("WorshipBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(wposhipPath);

            string wupwerPath = ResourceManager.GetPath(false, true, "Leaderboard/zi-zongzhanli");
            transform.Find("Power/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(wupwerPath);
        }

        /// <summary>
        /// Must be called once after instantiation, before any click. The HUD state is set again
        /// for every row that is created.
        /// </summary>
        public void Init(WorshipType type, WorshipVO info, bool hasWorship, int rank,WorshipView parent)
        {
            worshipType = type;
            worshipInfo = info;
            userRank = rank;
            _view = parent;
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom, HUDViewTopsButtonState.power | HUDViewTopsButtonState.returnToHome);
            SetCommonInfo(hasWorship);
            SetSpecialInfo();
            // Each Init call adds another ShowUserInfo listener on the row's own Button.
            GetComponent<Button>().onClick.AddListener(ShowUserInfo);
        }

        private void SetCommonInfo(bool hasWorship)
        {
            // Ranks 1 to 3 show a medal by enabling the child of RankImageGo named after the rank
            // ("1", "2", "3"). Rank 4 and up shows the number as text instead.
            if (userRank < 4)
            {
                RankImageGo.gameObject.SetActive(true);
                RankImageGo.transform.Find(userRank.ToString()).gameObject.SetActive(true);
                RankText.gameObject.SetActive(false);
            }
            else
            {
                RankImageGo.gameObject.SetActive(false);
                RankText.gameObject.SetActive(true);
                RankText.text = userRank.ToString();
            }

            // The VIP badge children are swapped only when viplv is above 0; at 0 the prefab's
            // default badge is left as is.
            if (worshipInfo.viplv > 0)
            {
                VipGo.transform.Find("VIP").gameObject.SetActive(false);
                VipGo.transform.Find("VIP2").gameObject.SetActive(true);
            }

            VipLv.overrideSprite = Resources.Load<Sprite>("icon/VipNum/" + worshipInfo.viplv.ToString());
            UserInfoText.text = string.Format("<color=#57F10B>{0}级</color> {1}", worshipInfo.lv, worshipInfo.name);
            WorshipText.text = string.Format(LanguageSystem.Instance.getText("WorshipRankDetail","bmb") , worshipInfo.worship);
            // An already-worshipped row gets a disabled, greyed button. Otherwise the materials
            // are cleared and a single click handler is attached.
            if (hasWorship)
            {
                WorshipButton.interactable = false;
                WorshipButton.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                WorshipButton.transform.Find("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else
            {
                WorshipButton.interactable = true;
                WorshipButton.GetComponent<Image>().material = null;
                WorshipButton.transform.Find("Image").GetComponent<Image>().material = null;
                // Removing the listeners first keeps repeated calls from stacking handlers, for
                // example a row worshipped earlier and redrawn later.
                WorshipButton.onClick.RemoveAllListeners();
                WorshipButton.onClick.AddListener(WorshipBtnClick);
            }
        }

        /// <summary>
        /// Types without a case leave the detail line as the prefab has it.
        /// </summary>
        private void SetSpecialInfo()
        {
            switch (worshipType)
            {
                case WorshipType.lv:
                    SetLv();
                    break;
                case WorshipType.fight:
                    SetBattleNum();
                    break;
                case WorshipType.likewise:
                    SetLikewise();
                    break;
                case WorshipType.eternal:
                    SetEternal();
                    break;
                case WorshipType.mount:
                    SetMount();
                    break;
                case WorshipType.godhead:
                    SetGodHood();
                    break;
            }
        }

        /// <summary>
        /// Worship flow: check the daily cap, post the target uid, then update local state only
        /// when the response arrives.
        /// </summary>
        private void WorshipBtnClick()
        {
            // More than 9 uids in the parent's list means 10 worships are used up, so a notice is
            // shown and no request is sent.
            if (_view.GetWorshipTime() > 9)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("WorshipRankDetail", "yyw"), null, null);
                return;
            }
            WWWForm form = new WWWForm();
            form.AddField("puid", worshipInfo.uid.ToString());
            HTTP.JsonAct("?act=Ranking.worShipOpt", form, (GameResponse ret) =>
            {
                // The local worship count and the shared list are updated without refetching.
                // Redrawing with hasWorship true greys and disables the button.
                worshipInfo.worship ++;
                SetCommonInfo(true);
                _view.SetWorshipTime(worshipInfo.uid);
                ShowAddExp();
            }, true,false);
        }

        private void ShowUserInfo()
        {
            Vector3 pos = Input.mousePosition;
            // Five flags passed through to the member button list dialog; only ViewInfo and
            // AddFriend are handled below.
            bool[] args = new bool[] { true, false, false, false, true };
            DialogSystem.Instance.ShowSocietyMemberBtnList(pos, null, (MemberBtnListDialog.ButtonName name) =>
            {
                switch (name)
                {
                    case MemberBtnListDialog.ButtonName.ViewInfo:
                        // After the user info view closes, the parent reloads on this row's
                        // leaderboard type.
                        AttributeController.Instance.ShowUser(worshipInfo.uid.ToString(), () =>
                        {
                            _view.ShowFirstPage(worshipType);
                        });
                        break;
                    case MemberBtnListDialog.ButtonName.AddFriend:
                        // The uid goes to a string and then to int, so a uid above int.MaxValue
                        // throws here.
                        FriendModel.Instance.AddFriend(int.Parse(worshipInfo.uid.ToString()));
                        break;
                }
            }, args);
        }

        /// <summary>
        /// Shows the exp text, floats it 20 units up over 0.5 seconds and hides it at the end. The
        /// position is not reset, so each later worship starts from wherever the text ended.
        /// </summary>
        private void ShowAddExp()
        {
            float originy = AddExpText.transform.localPosition.y;
            AddExpText.gameObject.SetActive(true);
            AddExpText.transform.DOLocalMoveY(originy + 20, 0.5f).OnComplete(() =>
            {
                AddExpText.gameObject.SetActive(false);
            });
        }

        private void SetLv()
        {
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            string socityName = string.IsNullOrEmpty(worshipInfo.sociatyName) ? LanguageSystem.Instance.getText("WorshipRankDetail", "zwgh") : worshipInfo.sociatyName;
            // The color argument is grey when there is no society and magenta otherwise; the
            // localized format string places the color and the name.
            UserRankInfoText.text = string.Format( LanguageSystem.Instance.getText("WorshipRankDetail","gh") ,string.IsNullOrEmpty(worshipInfo.sociatyName) ? "#B8B8B8" : "#E30BFD",socityName  );
        }

        /// <summary>
        /// The fight board shows the score as an image number instead of the text line.
        /// </summary>
        private void SetBattleNum()
        {
            UserRankInfoText.gameObject.SetActive(false);
            UserBattleNumGO.gameObject.SetActive(true);
            UserBattleNumISV.SetValue(worshipInfo.score);
        }

        private void SetLikewise()
        {
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            // Artifact boards look up the artifact by the id stored in the matching VO field and
            // use its level as an index into numText.
            ArtifactVO artifact = StaticHttpData.Instance.GetArtifact(worshipInfo.likewise);
            UserRankInfoText.text = string.Format( LanguageSystem.Instance.getText("WorshipRankDetail","sq") , numText[artifact.level], artifact.name);
        }

        private void SetEternal()
        {
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            ArtifactVO artifact = StaticHttpData.Instance.GetArtifact(worshipInfo.eternal);
            UserRankInfoText.text = string.Format(LanguageSystem.Instance.getText("WorshipRankDetail", "ss"), numText[artifact.level], artifact.name);
        }

        private void SetMount()
        {
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            ArtifactVO artifact = StaticHttpData.Instance.GetArtifact(worshipInfo.mount);
            UserRankInfoText.text = string.Format(LanguageSystem.Instance.getText("WorshipRankDetail", "sh"), numText[artifact.level], artifact.name);
        }

        private void SetGodHood()
        {
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            // The god head config is found by godheadini_id, and godlv indexes numText, so godlv
            // must be 0..10.
            GodHeadConfVO godhood = StaticHttpData.Instance.GetGodHeadByIniId(worshipInfo.godheadini_id);
            UserRankInfoText.text = string.Format(LanguageSystem.Instance.getText("WorshipRankDetail", "sg"), godhood.name, numText[worshipInfo.godlv].ToString(), worshipInfo.star);
        }
    }
}

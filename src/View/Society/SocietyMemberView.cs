/*
 * Shows a society's notice, its header info and a paged, sortable member list. InitSocietyMember
 * stores the society and its members. ShowSocietyInfo then fills the header and notice and calls
 * SortMember, which always ends by redrawing the current page through ShowMember. BindBtn wires
 * notice editing, column sorting and paging. The member list is shared state: sorting reorders or
 * replaces it, paging reads it in blocks of ten, and signing in edits one entry; the two HTTP
 * actions touch local state only in their success handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Controller.Society;

namespace Galletor.Hunter.View.Society
{
    public class SocietyMemberView : MonoBehaviour
    {

        public Text Info_NoticeText;
        public Button Info_AlterBtn;

        public GameObject Info_Column;
        public GameObject Info_MiddleGrid;

        public Text SocietyNameText;
        public Text ChairmanText;
        public Text LevelText;
        public Text MemberText;

        public ImgStrView BattleISV;
       

      

        public Button LeftBtn, RightBtn;
        public Text PageText;
        private SocietyVO _societyInfo;
        private List<UserVO> _societyUsers;
        /// <summary>
        /// There is one flag per sortable column. Index 4 (leader-first order) starts selected, so
        /// the first SortMember call uses that order, and SortClick keeps exactly one flag true.
        /// </summary>
        private List<bool> SortBool = new bool[] { false, false, false, false, true }.ToList();
        /// <summary>
        /// When true, SortMember reverses the list after sorting; clicking the column that is
        /// already selected toggles it.
        /// </summary>
        private bool Inverted = false;
        /// <summary>
        /// This is a 1-based page number, and InitSocietyMember resets it to 1.
        /// </summary>
        private int _currentPage;

        /// <summary>
        /// This must run before any paging or sorting, because those methods read the stored
        /// society and list. The list passed in is sorted in place, or replaced by a new list when
        /// the leader-first order is used.
        /// </summary>
        public void InitSocietyMember(SocietyVO info, List<UserVO> list)
        {
            _currentPage = 1;
            _societyInfo = info;
            _societyUsers = list;
            ShowSocietyInfo();
            BindBtn();
        }
        //显示工会信息
        private void ShowSocietyInfo()
        {
            if (!Singleton<UserModel>.Instance.canSign)
            {
                DialogSystem.Instance.ShowSocietySignDlg(SignBtn);
            }

            // The notice edit button is shown only to the leader or vice leader, found by parsing
            // the player's Uid string to an int.
            if (_societyInfo.leader == int.Parse(Singleton<UserModel>.Instance.Uid) ||
                _societyInfo.vice_leader == int.Parse(Singleton<UserModel>.Instance.Uid))
            {
                Info_AlterBtn.gameObject.SetActive(true);
            }
            else
            {
                Info_AlterBtn.gameObject.SetActive(false);
            }

            // An empty notice shows a localized placeholder instead.
            Info_NoticeText.text = _societyInfo.notice == string.Empty
                ? Singleton<LanguageSystem>.Instance.getText("SocietyMemberView", "no_notice")
                : _societyInfo.notice;
            SetSocietyInfo();
            SortMember();
            transform.Find("Notice").gameObject.SetActive(false);
        }

        private void SetSocietyInfo()
        {
            SocietyNameText.text = _societyInfo.name;
            ChairmanText.text = SocietyController.Instance.GetLeaderName();
            LevelText.text = string.Format("{0}级", _societyInfo.level);
            // The member count is shown against a fixed total of 100.
            MemberText.text = _societyUsers.Count + "/100";
            BattleISV.SetValue(SocietyController.Instance.GetAllBattleNum(), false, ImgStrView.PivotType.Left);
        }

        //显示成员详情
        private void ShowMember()
        {
            if (_currentPage == 1)
            {
                LeftBtn.gameObject.SetActive(false);
            }
            else
            {
                LeftBtn.gameObject.SetActive(true);
            }
            //总页数
            int MaxPage = _societyUsers.Count % 10 == 0 ? _societyUsers.Count / 10 : (_societyUsers.Count / 10) + 1;
            if (_currentPage >= MaxPage)
            {
                RightBtn.gameObject.SetActive(false);
            }
            else
            {
                RightBtn.gameObject.SetActive(true);
            }
            PageText.text = string.Format("{0}/{1}", _currentPage, MaxPage);
            // Old rows are removed before this page's rows are created.
            DisplayUtils.DestoryAllChildren(Info_MiddleGrid.transform);

            // Page p covers indices (p-1)*10 to p*10-1. For example, page 3 of 25 members covers
            // 20..29 but stops after 24 through the count check below.
            for (int i = (_currentPage - 1) * 10; i < _currentPage * 10; i++)
            {
                if (i >= _societyUsers.Count)
                    break;
                var Go = DisplayUtils.CreateUiToParent("GUI/Society/MemberDetail", Info_MiddleGrid.transform);
                Go.GetComponent<SocietyMember>().ShowMember(_societyUsers[i],_societyInfo);
            }
        }

        /// <summary>
        /// ShowMember hides this button on page 1 and hides the right button on the last page,
        /// which keeps _currentPage between 1 and MaxPage.
        /// </summary>
        private void LeftBtnClick()
        {
            _currentPage--;
            ShowMember();
        }

        private void RightBtnClick()
        {
            _currentPage++;
            ShowMember();
        }

        /// <summary>
        /// The first flag that is set picks the order. Level, military power and contribution sort
        /// descending, and name sorts ascending. List.Sort is not stable, so members with equal
        /// keys may change places.
        /// </summary>
        private void SortMember()
        {
            if (SortBool[0])
            {
                _societyUsers.Sort((vo, Uservo) =>
                {
                    return Uservo.lv - vo.lv;
                });
            }
            else if (SortBool[1])
            {
                _societyUsers.Sort((vo, Uservo) =>
                {
                    // Only the first character code is compared, so 'A' (65) comes before 'B' (66)
                    // and later characters are ignored.
                    return vo.name[0] - Uservo.name[0];
                });
            }
            else if (SortBool[2])
            {
                _societyUsers.Sort((vo, Uservo) =>
                {
                    return Uservo.MilitaryPower - vo.MilitaryPower;
                });
            }
            else if (SortBool[3])
            {
                _societyUsers.Sort((vo, Uservo) =>
                {
                    return Uservo.contribution - vo.contribution;
                });
            }
            else if (SortBool[4])
            {
                // Leader-first order puts the leader first, then the vice leader if one is found.
                // The remaining members follow, taken from the end of the list backwards, so their
                // previous order is reversed. Null entries are skipped and are dropped when the
                // list is replaced.
                var _SortSocietyList = new List<UserVO>();
                UserVO vo = _societyUsers.Find((vol) =>
                {
                    if (int.Parse(vol.uid) == _societyInfo.leader)
                    {
                        return true;
                    }
                    return false;
                });
                _SortSocietyList.Add(vo);
                _societyUsers.Remove(vo);
                UserVO OfficerUser = _societyUsers.Find((vol) =>
                {
                    if (int.Parse(vol.uid) == _societyInfo.vice_leader)
                    {
                        return true;
                    }
                    return false;
                });
                if (OfficerUser != null)
                {
                    _SortSocietyList.Add(OfficerUser);
                    _societyUsers.Remove(OfficerUser);
                }
                // Walking from the end means RemoveAt never shifts indices that are still to be
                // visited.
                for (int i = _societyUsers.Count; i > 0; i--)
                {
                    if (_societyUsers[i - 1] == null)
                        continue;
                    _SortSocietyList.Add(_societyUsers[i - 1]);
                    _societyUsers.RemoveAt(i - 1);
                }
                _societyUsers = _SortSocietyList;
            }
            // Inversion applies after every order, leader-first included, so a second click on the
            // same column flips the whole list.
            if (Inverted)
            {
                _societyUsers.Reverse();
            }
            ShowMember();
        }

        /// <summary>
        /// The clicked object's name must parse as an integer from 1 to 5 to index SortBool.
        /// Clicking the selected column toggles inversion; clicking a different column clears
        /// inversion and makes that column the only set flag. Either way the list is re-sorted and
        /// the page redrawn.
        /// </summary>
        private void SortClick(GameObject Go)
        {
            int value = int.Parse(Go.name);
            if (SortBool[value - 1])
            {
                Inverted = !Inverted;
            }
            else
            {
                Inverted = false;
                for (int i = 0; i < SortBool.Count; i++)
                {
                    SortBool[i] = false;
                }
                SortBool[value - 1] = true;
            }
            SortMember();

        }

        //签到
        private void SignBtn()
        {
            // On success, the local entry for this player gains 100 contribution and the page is
            // redrawn without re-sorting.
            var url = Framework.Config.Config.HTTPROOT + "?act=Sociaty.sign";
            HTTP.json(url, null, ret =>
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("SocietyMemberView", "sign_success"), null, null);
                var user = _societyUsers.Find((vo) =>
                {
                    if (vo.uid == Singleton<UserModel>.Instance.Uid)
                    {
                        return true;
                    }
                    return false;
                });
                user.contribution += 100;
                ShowMember();
            }, true, false);
        }
        //修改公告
        private void ChangeNoticeBtn(string Notice)
        {
            WWWForm form = new WWWForm();
            form.AddField("notice", Notice);
            var url = Framework.Config.Config.HTTPROOT + "?act=Sociaty.updateNotice";
            // The local notice and its text change only when the success confirm dialog's callback
            // runs, not directly on the server response.
            HTTP.json(url, form, ret =>
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("SocietyMemberView", "modify_success"), () =>
                {
                    _societyInfo.notice = Notice;
                    Info_NoticeText.text = _societyInfo.notice == string.Empty
                    ? Singleton<LanguageSystem>.Instance.getText("SocietyMemberView", "no_notice")
                    : _societyInfo.notice;
                }, null);
            }, true, false);
        }


        private void BindBtn()
        {
            // Existing listeners are removed first, so repeated InitSocietyMember calls don't
            // stack handlers on these buttons.
            Info_AlterBtn.onClick.RemoveAllListeners();
            Info_AlterBtn.onClick.AddListener(() =>
            {
                DialogSystem.Instance.ShowInputDialog(_societyInfo.notice,
                    Singleton<LanguageSystem>.Instance.getText("SocietyMemberView", "modify"), 30, ChangeNoticeBtn, null);
            });

            // The loop starts at child 1, so the first child of the column row gets no sort
            // handler.
            for (int i = 1; i < Info_Column.transform.childCount; i++)
            {
                EventTriggerListener.Get(Info_Column.transform.GetChild(i).gameObject).onClick = SortClick;
            }

            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(LeftBtnClick);

            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(RightBtnClick);
        }
      

        /// <summary>
        /// Fills the static labels from the language system. The six column headers use the keys
        /// column0 to column5, and the level label reuses the column1 key.
        /// </summary>
        private void Awake()
        {
            transform.Find("Notice/Text").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("SocietyInfo", "noticeTitle");
            transform.Find("SocietyInfo/Name/Text").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("SocietyInfo", "societyName");
            transform.Find("SocietyInfo/ChairMan/Text").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("SocietyInfo", "leader");
            transform.Find("SocietyInfo/Level/Text").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("SocietyInfo", "column1");
            transform.Find("SocietyInfo/Member/Text").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("SocietyInfo", "member");
            for (int i = 0; i < 6; i++)
            {
                transform.Find("MiddlePanel/column/" + i).GetComponent<Text>().text =
                    Singleton<LanguageSystem>.Instance.getText("SocietyInfo", "column" + i);
            }
        }

    }
}

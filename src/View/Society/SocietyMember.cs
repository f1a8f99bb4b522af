/*
 * Renders one member row of a society roster and drives the actions a viewer may take on that
 * member. ShowMember stores the user and society, fills the row, colours it by rank and binds the
 * row's click to ShowMemberInfo. That handler works out which popup buttons are enabled from the
 * viewer's and the target's ranks, and routes the chosen button to view, promote, demote, kick or
 * add friend. OfficeChange records the direction in tmpOfficeChange and opens a confirm dialog
 * whose callback, changeOffice, posts the change, patches the stored rank arrays and redraws the
 * row through ShowMember.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System.Linq;
using System;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Friends;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.Friends;

namespace Galletor.Hunter.View.Society
{
	public class SocietyMember : MonoBehaviour
	{
        /// <summary>
        /// Rank titles ordered highest first: index 0 leader, 1 vice leader, 2 deacon, 3 elite, 4
        /// ordinary member; ShowMember and OfficeChange index it with these numbers.
        /// </summary>
        string[] officeList;

        void Awake()
        {
            officeList = new string[5] {
                Singleton<LanguageSystem>.Instance.getText("SocietyMember", "Lv5"),
                Singleton<LanguageSystem>.Instance.getText("SocietyMember", "Lv4"),
                Singleton<LanguageSystem>.Instance.getText("SocietyMember", "Lv3"),
                Singleton<LanguageSystem>.Instance.getText("SocietyMember", "Lv2"),
                Singleton<LanguageSystem>.Instance.getText("SocietyMember", "Lv1")
            };
        }

        private UserVO UserInfo;
        private SocietyVO SocietyInfo;
        /// <summary>
        /// A null user returns early and keeps the previously stored member and society, so the row
        /// and its click target stay unchanged.
        /// </summary>
        public void ShowMember(UserVO _user, SocietyVO _society)
        {
            if (_user == null)
            {
                return;
            }
            UserInfo = _user;
            SocietyInfo = _society;
            Transform tsf = transform;
            // Only a positive VIP level swaps to the second badge; a level of 0 leaves whichever
            // badge is active as it is. The digit sprite is loaded by the level number in either
            // case.
            if ( UserInfo.viplv > 0 )
            {
                tsf.Find( "VIP/VIP" ).gameObject.SetActive( false );
                tsf.Find( "VIP/VIP2" ).gameObject.SetActive( true );
            }
            tsf.Find("VIP/Num/0").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/VipNum/" + UserInfo.viplv);
            tsf.Find("Level").GetComponent<Text>().text = string.Format("{0}级", UserInfo.lv);
            tsf.Find("Name").GetComponent<Text>().text = UserInfo.name;
            tsf.Find("BattleNum").GetComponent<Text>().text = UserInfo.MilitaryPower.ToString();
            tsf.Find("ContruBute").GetComponent<Text>().text = UserInfo.contribution.ToString();
            Color color;
            // Rank is checked from highest to lowest and the first match wins, so a uid listed in
            // both deacon and elite shows as deacon. Leader and vice leader get their own colours,
            // every lower rank white.
            if (SocietyInfo.leader == int.Parse(UserInfo.uid))
            {
                tsf.Find("Post").GetComponent<Text>().text = officeList[0];
                color = new Color(1, 0.5f, 0);
            }
            else if (SocietyInfo.vice_leader == int.Parse(UserInfo.uid))
            {
                tsf.Find("Post").GetComponent<Text>().text = officeList[1];
                color = new Color(1, 0, 1);
            }
            else if (SocietyInfo.deacon.Contains(int.Parse(UserInfo.uid)))
            {
                tsf.Find("Post").GetComponent<Text>().text = officeList[2];
                color = Color.white;
            }
            else if (SocietyInfo.elite.Contains(int.Parse(UserInfo.uid)))
            {
                tsf.Find("Post").GetComponent<Text>().text = officeList[3];
                color = Color.white;
            }
            else
            {
                tsf.Find("Post").GetComponent<Text>().text = officeList[4];
                color = Color.white;
            }
            // The single rank colour is applied to every text on the row.
            tsf.Find("Post").GetComponent<Text>().color = color;
            tsf.Find("Level").GetComponent<Text>().color = color;
            tsf.Find("Name").GetComponent<Text>().color = color;
            tsf.Find("BattleNum").GetComponent<Text>().color = color;
            tsf.Find("ContruBute").GetComponent<Text>().color = color;
            // Clearing first keeps a redraw through ShowMember, as changeOffice does, from adding
            // a second click handler.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(ShowMemberInfo);
        }

        private void ShowMemberInfo()
        {
            AudioManager.Instance.PlayClick();
            // Only leader, vice leader and deacons get the management menu; anyone else falls to
            // the last branch with just view and add friend.
            var selfUid = long.Parse(Singleton<UserModel>.Instance.Uid);
            if (SocietyInfo.leader == selfUid || SocietyInfo.vice_leader == selfUid || SocietyInfo.deacon.Contains(selfUid))//自己是会长、副会长或长老
            {
                if (UserInfo.uid == Singleton<UserModel>.Instance.Uid)//自己的信息
                {
                    ViewUserInfo();
                    return;
                }
                var postion = Input.mousePosition;
                var sates = new bool[]{true,false,false,false,true};//1查看信息，2，升级，3，降级，4，踢出军团，5，加好友
                //非自己
                if (SocietyInfo.leader == selfUid || SocietyInfo.vice_leader == selfUid && int.Parse(UserInfo.uid) != SocietyInfo.leader)//会长或者副会长（且查看的不是会长）
                {
                    // Because && binds tighter than ||, this branch covers the leader for any
                    // target and the vice leader only when the target is not the leader; both
                    // start with promote, demote and kick enabled.
                    sates[1] = true;
                    sates[2] = true;
                    sates[3] = true;
                    if (SocietyInfo.leader != selfUid && SocietyInfo.deacon.Contains(int.Parse(UserInfo.uid)))//自己副会长，不能升级
                    {
                        sates[1] = false;
                    }
                }
                else if (SocietyInfo.deacon.Contains(selfUid))//长老
                {
                        //如果寻找的对象不是会长，副会长，和自己，精英
                        if (SocietyInfo.leader != int.Parse(UserInfo.uid) && SocietyInfo.vice_leader != int.Parse(UserInfo.uid) && !SocietyInfo.deacon.Contains(int.Parse(UserInfo.uid)) &&
                            !SocietyInfo.elite.Contains(int.Parse(UserInfo.uid)))
                        {
                            // A deacon may re-rank and kick only ordinary members, those in no
                            // rank list, and may kick but not re-rank an elite.
                            sates[1] = true;
                            sates[2] = true;
                            sates[3] = true;
                        }
                        //如果是精英
                        if (SocietyInfo.elite.Contains(int.Parse(UserInfo.uid)))
                        {
                            sates[3] = true;
                        }
                }
                // These two checks run for every manager: a vice leader target can never be
                // promoted, and an ordinary member can never be demoted. Example: the leader
                // clicking an ordinary member ends with view, promote, kick and add friend.
                if (UserInfo.uid == SocietyInfo.vice_leader.ToString())
                {
                    sates[1] = false;
                }
                if (SocietyInfo.vice_leader != int.Parse(UserInfo.uid) && !SocietyInfo.deacon.Contains(int.Parse(UserInfo.uid)) && !SocietyInfo.elite.Contains(int.Parse(UserInfo.uid)))
                {
                    sates[2] = false;
                }
                // The pointer position is passed to place the popup; the callback maps UpPost to
                // OfficeChange type 1 and LowPost to type 2.
                DialogSystem.Instance.ShowSocietyMemberBtnList(postion, sates, (name =>
                {
                    switch (name)
                    {
                        case MemberBtnListDialog.ButtonName.ViewInfo:
                            ViewUserInfo();
                            break;
                        case MemberBtnListDialog.ButtonName.UpPost://升级
                            OfficeChange(1);
                            break;
                        case MemberBtnListDialog.ButtonName.LowPost://降级
                            OfficeChange(2);
                            break;
                        case MemberBtnListDialog.ButtonName.Kick:
                            KickUser();
                            break;
                        case MemberBtnListDialog.ButtonName.AddFriend:
                            AddFriend();
                            break;
                    }
                }));
            }
            else
            {
                //其他人
                var postion = Input.mousePosition;
                var sates = new bool[] { true, false, false, false,true };
                // Here null is passed for the state array and sates goes as a trailing argument;
                // only view info and add friend are handled in the callback.
                DialogSystem.Instance.ShowSocietyMemberBtnList(postion, null, (name =>
                {
                    switch (name)
                    {
                        case MemberBtnListDialog.ButtonName.ViewInfo:
                            ViewUserInfo();
                            break;
                        case MemberBtnListDialog.ButtonName.AddFriend:
                            AddFriend();
                            break;
                    }
                }),sates);
            }
        }
        private void KickUser()
        {
            var desc = Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyMember", "remove_confirm", UserInfo.name);
            // The kick request with the target uid is sent only after the affirm dialog is
            // accepted, and the society info is refetched only in the result dialog's callback.
            DialogSystem.Instance.ShowAffirmDialog(desc, Singleton<LanguageSystem>.Instance.getText("SocietyMember", "remove"), (() =>
            {
                var wwwForm = new WWWForm();
                wwwForm.AddField("uid", UserInfo.uid);
                HTTP.JsonAct("?act=Sociaty.kick", wwwForm, (ret =>
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyMember", "removed", UserInfo.name), (() =>
                    {
                        SocietyController.Instance.GetSocietyInfo();
                    }));
                }));
            }));
        }
        /// <summary>
        /// 查看用户信息
        /// </summary>
        private void ViewUserInfo()
        {
            // SocietyController.Instance.Init is handed to ShowUser as its callback.
            AttributeController.Instance.ShowUser(UserInfo.uid, SocietyController.Instance.Init);
        }

        /// <summary>
        /// Carries OfficeChange's type (1 promote, 2 demote) to changeOffice, which is called back
        /// without arguments; it is set before the confirm dialog opens.
        /// </summary>
        int tmpOfficeChange;

        /// <summary>
        /// 升降级
        /// </summary>
        /// <param name="type">1，升级，2，降级</param>
        private void OfficeChange(int type)
        {
            tmpOfficeChange = type;
            string curoffice = string.Empty;
            string afteroffice = string.Empty;
            // Picks the current and new titles for the confirm dialog. The vice leader is matched
            // only for a demotion, to deacon; a deacon moves to vice leader or elite, an elite to
            // deacon or ordinary, and an ordinary member only has a promotion to elite, so a
            // demotion there leaves both titles empty.
            if (UserInfo.uid == SocietyInfo.vice_leader.ToString() && type == 2)
            {
                curoffice = officeList[1];
                afteroffice = officeList[2];
            }
            else if (SocietyInfo.deacon.Contains(int.Parse(UserInfo.uid)))
            {
                curoffice = officeList[2];
                if (type == 1)
                {
                    afteroffice = officeList[1];
                }
                else
                {
                    afteroffice = officeList[3];
                }
            }
            else if (SocietyInfo.elite.Contains(int.Parse(UserInfo.uid)))
            {
                curoffice = officeList[3];
                if (type == 1)
                {
                    afteroffice = officeList[2];
                }
                else
                {
                    afteroffice = officeList[4];
                }
            }
            else
            {
                if (type == 1)
                {
                    curoffice = officeList[4];
                    afteroffice = officeList[3];
                }
            }
            
            DialogSystem.Instance.ShowSocietyOffice(UserInfo.name, curoffice, afteroffice,changeOffice);
        }
        /// <summary>
        /// 现在是对副会长和长老升级降级处理
        /// </summary>
        private void changeOffice()
        {
            var wwwForm = new WWWForm();
            // The server gets the target as toId and the direction as type; the local patch below
            // runs only in the success callback.
            wwwForm.AddField("toId", UserInfo.uid);
            wwwForm.AddField("type", tmpOfficeChange);
            HTTP.JsonAct("?act=Sociaty.office", wwwForm, (ret =>
            {   
                // Mirrors the rank change in the stored SocietyInfo so the row redraws without a
                // refetch. Arrays are rebuilt through a List because they cannot grow or shrink in
                // place. The vice leader case comes first: a demoted vice leader is added to
                // deacon and vice_leader is set to 0.
                if (UserInfo.uid == SocietyInfo.vice_leader.ToString() && tmpOfficeChange == 2)
                {
                    SocietyInfo.vice_leader = 0;
                    var dlist = SocietyInfo.deacon.ToList();
                    dlist.Add(int.Parse(UserInfo.uid));
                    SocietyInfo.deacon = dlist.ToArray();
                }
                else if (SocietyInfo.deacon.Contains(int.Parse(UserInfo.uid)))
                {
                    // The deacon is removed first, then becomes vice leader on promotion or joins
                    // elite on demotion.
                    var dlist = SocietyInfo.deacon.ToList();
                    dlist.Remove(int.Parse(UserInfo.uid));
                    SocietyInfo.deacon = dlist.ToArray();
                    if (tmpOfficeChange == 1)
                    {
                        SocietyInfo.vice_leader = int.Parse(UserInfo.uid);
                    }
                    else
                    {
                        var elist = SocietyInfo.elite.ToList();
                        elist.Add(int.Parse(UserInfo.uid));
                        SocietyInfo.elite = elist.ToArray();
                    }
                }
                else if (SocietyInfo.elite.Contains(int.Parse(UserInfo.uid)))
                {
                    // The elite is removed and added to deacon on promotion; on demotion it stays
                    // in no list, which makes it an ordinary member.
                    var dlist = SocietyInfo.elite.ToList();
                    dlist.Remove(int.Parse(UserInfo.uid));
                    SocietyInfo.elite = dlist.ToArray();
                    if (tmpOfficeChange == 1)
                    {
                        var elist = SocietyInfo.deacon.ToList();
                        elist.Add(int.Parse(UserInfo.uid));
                        SocietyInfo.deacon = elist.ToArray();
                    }
                }
                else
                {
                    // An ordinary member changes only on promotion, by joining elite.
                    if (tmpOfficeChange == 1)
                    {
                        var elist = SocietyInfo.elite.ToList();
                        elist.Add(int.Parse(UserInfo.uid));
                        SocietyInfo.elite = elist.ToArray();
                    }
                }
                ShowMember(UserInfo, SocietyInfo);
            }));
        }
        private void AddFriend()
        {
            // The uid string is parsed to int for FriendModel.AddFriend.
            Singleton<FriendModel>.Instance.AddFriend(int.Parse(UserInfo.uid));
        }
	}
}

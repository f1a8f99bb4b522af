/*
 * Sends friend requests to the game server and keeps no state between calls. GetFriendList hands
 * the raw JSON items to its callback. Apply, agree, refuse and delete all go through UidAct, which
 * posts the uid as a string form field, shows any server message in the top message bar, and then
 * runs the optional callback.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;

namespace Galletor.Hunter.Model.Friends
{
    /// <summary>
    /// 好友：列表、申请、同意/拒绝、删除
    /// </summary>
    public class FriendModel : Singleton<FriendModel>, IModel
    {
        /// <summary>
        /// 好友列表（每项含 uid、name、lv 等）
        /// </summary>
        public void GetFriendList(Action<List<JsonData>> callback)
        {
            HTTP.JsonAct("?act=Friend.main", null, ret =>
            {
                List<JsonData> list = new List<JsonData>();
                // A missing list field leaves the list empty rather than null, so the callback
                // gets a list either way.
                if (ret.data["list"] != null)
                {
                    list.AddRange(ret.data["list"].GetType<JsonData[]>());
                }
                callback(list);
            }, true, false);
        }

        /// <summary>
        /// 申请加好友，对方经聊天服务器收到申请
        /// </summary>
        public void AddFriend(int uid)
        {
            // The int uid widens to long for UidAct.
            UidAct("?act=Friend.apply", uid, null);
        }

        public void AgreeAddFriend(long uid)
        {
            UidAct("?act=Friend.agree", uid, null);
        }

        public void RefuseAddFriend(long uid)
        {
            UidAct("?act=Friend.refuse", uid, null);
        }

        public void DelFriend(long uid, Action callback)
        {
            UidAct("?act=Friend.del", uid, callback);
        }

        private void UidAct(string act, long uid, Action callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("uid", uid.ToString());
            HTTP.JsonAct(act, form, ret =>
            {
                // Any non-empty message is shown; the code does not check whether the request
                // succeeded.
                if (!string.IsNullOrEmpty(ret.msg))
                {
                    Singleton<TopMsgController>.Instance.showMsg(ret.msg);
                }
                // Only DelFriend passes a callback; the other actions pass null, and this guard
                // skips them.
                if (callback != null)
                {
                    callback();
                }
            }, true, false);
        }
    }
}

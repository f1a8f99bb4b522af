/*
 * Records the last known nickname for each user id. A repeated id overwrites the old name, and a
 * null id throws.
 */
using System.Collections.Generic;

namespace T2PChat.SimpleChat
{
    /// <summary>
    /// 聊天中见到的用户 ID => 昵称
    /// </summary>
    public class UserNameCache
    {
        private readonly Dictionary<string, string> mNames = new Dictionary<string, string>();

        public void Add(string userId, string userName)
        {
            mNames[userId] = userName;
        }
    }
}

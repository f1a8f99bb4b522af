/*
 * Chat message type codes, read from the wire as Int32.
 */
namespace T2PChat.Data
{
    /// <summary>
    /// 聊天消息类型（消息中的 Int32）。私聊请求固定发送 101 = Channel
    /// </summary>
    public enum ChatMessageType
    {
        System = 100,
        Channel = 101,
        /// <summary>
        /// Members after Channel are numbered upward from 102 without explicit values, so
        /// BossStartNotice is 102 and ManorFight is 136; reordering or inserting a member shifts
        /// every later code.
        /// </summary>
        BossStartNotice,
        BossComingNotice,
        BossHpNotice,
        BossAwardNotice,
        Recruit,
        FormTeam,
        SenceCopyInvite,
        LeagueChannelMessage,
        LeagueBattleEnd,
        CheckInLeagueBattleEnding,
        BigHorn,
        UserVoice,
        RedBagStart,
        RedBagEnd,
        UpdataWeekGift,
        UpdateMailIcon,
        LeagueChannelSystemMessage,
        AllChannelSystemMessage,
        LeagueBattleMessage,
        TeamChange,
        SenceCopyJoin,
        SenceCopyFight,
        AbattoirInvite,
        AbattoirExit,
        AbattoirJoin,
        AbattoirStartFind,
        AbattoirEndFind,
        AbattoirFight,
        AddFriendMsg,
        AddFriendSuccess,
        ManorExit,
        ManorJoin,
        ManorStartFind,
        ManorEndFind,
        ManorFight
    }
}

/*
 * Singleton model for the Abattoir team match mode. InitAbattoir stores the open window that
 * IsOpen checks against server time, and RequestMain loads awards, the player's own entry and the
 * team. Every team action goes through TeamAct into SetTeam, which replaces AbattoirVO (null when
 * there is no team) and raises ChangedEvent. NewFight fetches a fight record and queues a playback
 * closure in FightQueue, and ShowFight runs the next one. Each closure chains the match dialog,
 * the combat coroutine and the end dialog, then calls RequestMain to refresh.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// 屠宰场（三人组队匹配战）数据
    /// </summary>
    public class AbattoirModel : Singleton<AbattoirModel>, IModel
    {
        /// <summary>
        /// Server-time bounds of a half-open window: open when start &lt;= now &lt; end. Both stay
        /// 0 until InitAbattoir runs, so IsOpen is false before then.
        /// </summary>
        private int _startTime;
        private int _endTime;
        /// <summary>
        /// Set only by RequestMain when the response carries userInfo; it is null until then, and a
        /// later response with a null userInfo keeps the old value.
        /// </summary>
        private AbattoirMemberVO _userInfo;
        /// <summary>
        /// Receives one playback closure per fight fetched by NewFight; ShowFight asks it to run
        /// the next one.
        /// </summary>
        private readonly FightQueue _fights = new FightQueue();

        /// <summary>
        /// 队伍信息改变
        /// </summary>
        public event Action ChangedEvent;

        /// <summary>
        /// 我的队伍，未组队为null
        /// </summary>
        public AbattoirVO AbattoirVO { get; private set; }

        /// <summary>
        /// 可加入的队伍
        /// </summary>
        public SenceCopyTeamVO[] AbattoirTeams { get; private set; }

        /// <summary>
        /// 奖励物品 "itemId_num[_level]"
        /// </summary>
        public string[] AwardItem { get; private set; }

        /// <summary>
        /// 我的积分
        /// </summary>
        public int currentScore { get; private set; }

        public AbattoirModel()
        {
            // Starting with an empty array lets readers of AbattoirTeams skip a null check before
            // the first team list arrives.
            AbattoirTeams = new SenceCopyTeamVO[0];
        }

        /// <summary>
        /// 是否在开放时间内
        /// </summary>
        public bool IsOpen
        {
            get { return TimeManager.NowServer >= _startTime && TimeManager.NowServer < _endTime; }
        }

        /// <summary>
        /// 开放时间（登录时下发）
        /// </summary>
        public void InitAbattoir(int startTime, int endTime)
        {
            _startTime = startTime;
            _endTime = endTime;
        }

        public long GetLeaderId()
        {
            return AbattoirVO == null ? 0 : AbattoirVO.teamLeader;
        }

        /// <summary>
        /// 我的排名、积分
        /// </summary>
        public AbattoirMemberVO GetCurrentUserInfo()
        {
            return _userInfo;
        }

        public void RequestMain(Action callback = null)
        {
            HTTP.JsonAct("?act=Abattoir.main", null, ret =>
            {
                // A null award or userInfo leaves the previous value in place, but a null team
                // still reaches SetTeam and clears AbattoirVO.
                if (ret.data["award"] != null)
                {
                    AwardItem = ret.data["award"].GetType<string[]>();
                }
                if (ret.data["userInfo"] != null)
                {
                    _userInfo = ret.data["userInfo"].GetType<AbattoirMemberVO>();
                    // currentScore is copied from userInfo here, but RequestTeamList and fight
                    // playback also overwrite it, so whichever of these runs last sets the value.
                    currentScore = _userInfo.score;
                }
                SetTeam(ret.data["team"]);
                if (callback != null)
                {
                    callback();
                }
            }, true, false);
        }

        public void RequestTeamList(Action callback)
        {
            HTTP.JsonAct("?act=Abattoir.getTeamList", null, ret =>
            {
                // A null list becomes an empty array, which keeps AbattoirTeams non-null in that
                // case.
                AbattoirTeams = ret.data["list"] == null ? new SenceCopyTeamVO[0] : ret.data["list"].GetType<SenceCopyTeamVO[]>();
                if (ret.data["score"] != null)
                {
                    currentScore = (int)ret.data["score"];
                }
                // Unlike RequestMain, this calls callback without a null check, so callers must
                // pass one.
                callback();
            }, true, false);
        }

        public void CreateTeam(int power, string pswd)
        {
            WWWForm form = new WWWForm();
            form.AddField("power", power);
            form.AddField("passwd", pswd);
            TeamAct("?act=Abattoir.createTeam", form);
        }

        public void AddTeam(long teamId, string pswd)
        {
            WWWForm form = new WWWForm();
            form.AddField("teamId", teamId.ToString());
            form.AddField("passwd", pswd);
            TeamAct("?act=Abattoir.joinTeam", form);
        }

        /// <summary>
        /// 快速加入
        /// </summary>
        public void FastAddTeam()
        {
            TeamAct("?act=Abattoir.fastJoin", null);
        }

        public void KickTeam(long uid)
        {
            WWWForm form = new WWWForm();
            form.AddField("uid", uid.ToString());
            TeamAct("?act=Abattoir.kick", form);
        }

        public void ExitTeam()
        {
            TeamAct("?act=Abattoir.quitTeam", null);
        }

        /// <summary>
        /// 召集队友 type: 0 公会 1 好友
        /// </summary>
        public void SocietyTeamCall(int type)
        {
            WWWForm form = new WWWForm();
            form.AddField("type", type);
            HTTP.JsonAct("?act=Abattoir.teamCall", form, ret =>
            {
                // The response body is not read; only a localized confirmation message is shown.
                Singleton<TopMsgController>.Instance.showMsg(Singleton<LanguageSystem>.Instance.getText("SenceCopyView", "yqyfs"));
            }, true, false);
        }

        /// <summary>
        /// 队长开始匹配，匹配/战斗结果经聊天服务器通知
        /// </summary>
        public void StartMatch()
        {
            // Neither this call nor CancelMatch changes local state; the empty callback discards
            // the response.
            HTTP.JsonAct("?act=Abattoir.startMatch", null, ret => { }, true, false);
        }

        public void CancelMatch()
        {
            HTTP.JsonAct("?act=Abattoir.cancelMatch", null, ret => { }, true, false);
        }

        /// <summary>
        /// 聊天服务器通知有新战斗：取回战斗记录排队播放
        /// </summary>
        public void NewFight(string fightId, bool isContinue)
        {
            WWWForm form = new WWWForm();
            form.AddField("fightId", fightId);
            HTTP.JsonAct("?act=Abattoir.getFight", form, ret =>
            {
                CombatLog log = ret.data["fight"].GetType<CombatLog>();
                int rank = (int)ret.data["rank"];
                int rankChange = (int)ret.data["rankChange"];
                int score = (int)ret.data["score"];
                int scoreChange = (int)ret.data["scoreChange"];
                // Rank, score and their changes are read when the fight is fetched, but
                // currentScore is only updated when the queued closure runs, which is at playback
                // time.
                _fights.Add(() =>
                {
                    currentScore = score;
                    // Playback runs in three steps: the match dialog, then the combat coroutine
                    // started on M6Main, then the end dialog, whose callback calls RequestMain to
                    // refresh the team and score.
                    DialogSystem.Instance.ShowAbattoirBattleDlg(log.playerList, AbattoirMatchDialog.MathDlgType.Abattoir, () =>
                    {
                        M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveAbattoirBossData(log, isContinue, () =>
                        {
                            DialogSystem.Instance.ShowAbattoirEndDlg(log.IsWin, rank, rankChange, score, scoreChange, () => RequestMain());
                        }));
                    });
                }, isContinue);
            }, true, true);
        }

        /// <summary>
        /// 播放下一场战斗；没有则返回false
        /// isNext: 上一场刚播完时为true
        /// </summary>
        public bool ShowFight(bool isNext)
        {
            return _fights.ShowNext(isNext);
        }

        /// <summary>
        /// Creating, joining, fast-joining, kicking and quitting all pass through here, so each
        /// response's team entry replaces AbattoirVO.
        /// </summary>
        private void TeamAct(string act, WWWForm form)
        {
            HTTP.JsonAct(act, form, ret =>
            {
                // A null data object is treated the same as a null team entry, and both clear
                // AbattoirVO.
                SetTeam(ret.data == null ? null : ret.data["team"]);
            }, true, false);
        }

        private void SetTeam(JsonData team)
        {
            AbattoirVO = team == null ? null : team.GetType<AbattoirVO>();
            // The event fires even when the team is unchanged or has become null, so listeners
            // must handle a null AbattoirVO.
            if (ChangedEvent != null)
            {
                ChangedEvent();
            }
        }
    }
}

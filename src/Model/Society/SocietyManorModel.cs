/*
 * Holds the guild territory battle state: the player's team, the battle time window and the
 * territory being viewed, and wraps the GulidFight requests. Every reply that carries team data
 * goes through SetTeam, which replaces TeamMemberList (null when there is no team) and raises
 * ChangedEvent. NewFight fetches each announced fight's log and queues it in a FightQueue. Each
 * queued fight shows a match dialog, then the Play coroutine shows the combat. Play then starts
 * the next queued fight, waits while more fights are expected, or returns to normal combat and
 * refreshes the team.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Model.Society
{
    /// <summary>
    /// 公会领地战（组队匹配争夺领地）数据
    /// </summary>
    public class SocietyManorModel : Singleton<SocietyManorModel>, IModel
    {
        /// <summary>
        /// Territory id from SetCurrentMap. StartMatch sends it, and team creation or joining
        /// reopens the team view with it. It is 0 before any set and after a full clear.
        /// </summary>
        private int _currentMap;
        /// <summary>
        /// Shared by NewFight and Play, so fights play one at a time in the order their logs
        /// arrive.
        /// </summary>
        private readonly FightQueue _fights = new FightQueue();

        /// <summary>
        /// 领地战开始、结束时间（登录时下发）
        /// </summary>
        public int ManorStartTime;
        /// <summary>
        /// Both are server-time seconds compared with TimeManager.NowServer. When both are zero,
        /// isManorStart is false, since no time is below 0.
        /// </summary>
        public int ManorEndTime;

        /// <summary>
        /// 队伍信息改变
        /// </summary>
        public event Action ChangedEvent;

        /// <summary>
        /// 我的队伍，未组队为null
        /// </summary>
        public SocietyManorTeamVO TeamMemberList { get; private set; }

        public bool hasTeam
        {
            get { return TeamMemberList != null; }
        }

        /// <summary>
        /// 领地战进行中
        /// </summary>
        public bool isManorStart
        {
            // The window includes the start but not the end. For example, start 100 and end 200 is
            // active for server times 100 through 199 and over at 200.
            get { return TimeManager.NowServer >= ManorStartTime && TimeManager.NowServer < ManorEndTime; }
        }

        public int GetCurrentMap()
        {
            return _currentMap;
        }

        /// <summary>
        /// 当前查看/争夺的领地
        /// </summary>
        public void SetCurrentMap(int sid)
        {
            _currentMap = sid;
        }

        public long GetLeaderId()
        {
            // Returns 0 when the player is not in a team.
            return TeamMemberList == null ? 0 : TeamMemberList.teamLeader;
        }

        /// <summary>
        /// 领地地图：各领地信息和本公会占领数
        /// </summary>
        public void InitManorMap(Action<List<JsonData>, int> callback)
        {
            HTTP.JsonAct("?act=GulidFight.main", null, ret =>
            {
                List<JsonData> list = new List<JsonData>();
                if (ret.data["list"] != null)
                {
                    list.AddRange(ret.data["list"].GetType<JsonData[]>());
                }
                // The map reply also refreshes the team, so ChangedEvent fires before the callback
                // runs.
                SetTeam(ret.data["team"]);
                // A missing holdNum field becomes 0.
                callback(list, ret.data["holdNum"] == null ? 0 : (int)ret.data["holdNum"]);
            }, true, false);
        }

        /// <summary>
        /// 刷新我的队伍
        /// </summary>
        public void GetTeamInfo()
        {
            HTTP.JsonAct("?act=GulidFight.getTeamInfo", null, ret =>
            {
                SetTeam(ret.data["team"]);
            }, true, false);
        }

        public void CreateTeam(int sid, int heroPower, string pwd)
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", sid);
            form.AddField("power", heroPower);
            form.AddField("passwd", pwd);
            // Creating and joining pass joined as true, so the panel switches to the team view
            // after the reply.
            TeamAct("?act=GulidFight.createTeam", form, true);
        }

        public void AddTeam(long teamId, string pwd)
        {
            WWWForm form = new WWWForm();
            form.AddField("teamId", teamId.ToString());
            form.AddField("passwd", pwd);
            TeamAct("?act=GulidFight.joinTeam", form, true);
        }

        public void KickTeam(long uid)
        {
            WWWForm form = new WWWForm();
            form.AddField("uid", uid.ToString());
            // Kick and quit refresh the team through SetTeam but leave the panel as it is.
            TeamAct("?act=GulidFight.kick", form);
        }

        public void ExitTeam()
        {
            TeamAct("?act=GulidFight.quitTeam", null);
        }

        /// <summary>
        /// 队长开始匹配，匹配/战斗结果经聊天服务器通知
        /// </summary>
        public void StartMatch()
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", _currentMap);
            // The empty callback discards the reply; the team is not refreshed here.
            HTTP.JsonAct("?act=GulidFight.startMatch", form, ret => { }, true, false);
        }

        public void CancelMatch()
        {
            HTTP.JsonAct("?act=GulidFight.cancelMatch", null, ret => { }, true, false);
        }

        /// <summary>
        /// 某公会在某领地的各队积分（分页：start..end）
        /// </summary>
        public void GetSociatyScoreDetail(int sid, int sociatyId, int start, int end, Action<List<SocietyManorTeamVO>> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", sid);
            form.AddField("sociatyId", sociatyId);
            // start and end are sent as given; their order and range are not checked.
            form.AddField("start", start);
            form.AddField("end", end);
            HTTP.JsonAct("?act=GulidFight.getSociatyScore", form, ret =>
            {
                List<SocietyManorTeamVO> list = new List<SocietyManorTeamVO>();
                if (ret.data["list"] != null)
                {
                    list.AddRange(ret.data["list"].GetType<SocietyManorTeamVO[]>());
                }
                callback(list);
            }, true, false);
        }

        /// <summary>
        /// 某队的成员
        /// </summary>
        public void GetManorTeamDetail(long teamId, Action<SocietyManorTeamVO> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("teamId", teamId.ToString());
            HTTP.JsonAct("?act=GulidFight.getTeamDetail", form, ret =>
            {
                // Hands the parsed team to the callback; the player's own TeamMemberList is left
                // unchanged.
                callback(ret.data["team"].GetType<SocietyManorTeamVO>());
            }, true, false);
        }

        /// <summary>
        /// 领取占领奖励
        /// </summary>
        public void GetAward(int sid)
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", sid);
            HTTP.JsonAct("?act=GulidFight.getAward", form, ret =>
            {
                // Shows the award field in the item dialog with two localized texts; no local data
                // is updated.
                DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], LanguageSystem.Instance.getText("dialog", "award"),
                    LanguageSystem.Instance.getText("common", "get item"));
            }, true, false);
        }

        /// <summary>
        /// 聊天服务器通知有新战斗：取回战斗记录排队播放
        /// </summary>
        public void NewFight(string fightId, bool isContinue)
        {
            WWWForm form = new WWWForm();
            form.AddField("fightId", fightId);
            // The notice only queues a fight once its log has come back, so fights play in the
            // order their logs arrive, not the order of the notices.
            HTTP.JsonAct("?act=GulidFight.getFight", form, ret =>
            {
                CombatLog log = ret.data.GetType<CombatLog>();
                // If nothing is showing, Add runs this action at once; otherwise it waits until
                // Play calls ShowNext.
                _fights.Add(() =>
                {
                    DialogSystem.Instance.ShowAbattoirBattleDlg(log.playerList, AbattoirMatchDialog.MathDlgType.ManorFight, () =>
                    {
                        // The combat starts only when the match dialog calls back.
                        M6Main.Instance.StartCoroutine(Play(log));
                    });
                }, isContinue);
            }, true, true);
        }

        /// <summary>
        /// 清空队伍（all: 退出登录时连同时间、地图、待播战斗一起清空）
        /// </summary>
        public void SetVONull(bool all)
        {
            // Raises no ChangedEvent, so views keep their last team until they refresh.
            TeamMemberList = null;
            if (all)
            {
                ManorStartTime = 0;
                ManorEndTime = 0;
                _currentMap = 0;
                // Clearing the queue also resets IsShowing, so the next fight plays at once.
                _fights.Clear();
            }
        }

        private IEnumerator Play(CombatLog log)
        {
            CombatUIController.Instance.CurCombatType = CombatUIController.CombatType.SocietySence;
            // Waits for the combat coroutine to finish before touching the queue. The loop below
            // then calls ShowNext(true). If a fight was queued, that fight runs its own Play, and
            // this coroutine ends.
            yield return M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat(log));
            //播下一场；后面还有战斗时等待
            while (!_fights.ShowNext(true))
            {
                // ShowNext found nothing to play. IsShowing being false means the last fight had
                // no continue flag, so playback ends here.
                if (!_fights.IsShowing)
                {
                    CombatUIController.Instance.ContinueNormalCombat();
                    // The refresh goes through SetTeam and raises ChangedEvent.
                    GetTeamInfo();
                    yield break;
                }
                // The last fight had the continue flag, so the loop polls once a second. A queued
                // log is then started by ShowNext, because Add did not start it while IsShowing
                // was true. The loop also stops if Clear resets IsShowing.
                yield return new WaitForSeconds(1f);
            }
        }

        private void TeamAct(string act, WWWForm form, bool joined = false)
        {
            HTTP.JsonAct(act, form, ret =>
            {
                // A reply with null data clears TeamMemberList and still raises ChangedEvent.
                SetTeam(ret.data == null ? null : ret.data["team"]);
                //创建/加入后：队伍列表换成我的队伍（我的队伍随 ChangedEvent 刷新）
                if (joined)
                {
                    // Runs after SetTeam, so the team view opens with the new team already stored.
                    // It uses _currentMap, not the sid that was sent.
                    SocietyController.Instance.View.SocietyManorPanel.ShowTeamView(_currentMap);
                }
            }, true, false);
        }

        private void SetTeam(JsonData team)
        {
            // A null team means no team; otherwise the JSON is mapped to a new team object.
            TeamMemberList = team == null ? null : team.GetType<SocietyManorTeamVO>();
            if (ChangedEvent != null)
            {
                ChangedEvent();
            }
        }
    }
}

/*
 * Covers team-dungeon play through server requests and local fight playback. The Request* methods
 * post to SenceCopy actions and hand the decoded data to caller callbacks. NewJoin and NewFight
 * react to chat-server notices. NewFight fetches the combat log and queues it in the FightQueue,
 * and ShowFight plays the queued fights. SetFightQueue and SetSenceCopyInfo track which monster
 * comes next, showing "n/total" in the combat info panel. Clear resets all of this state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure.SenceCopy
{
    /// <summary>
    /// 场景副本（组队打怪）数据
    /// </summary>
    public class SenceCopyModel : Singleton<SenceCopyModel>, IModel
    {
        /// <summary>
        /// Fights that have been fetched and are waiting to play; ShowFight advances through them.
        /// </summary>
        private readonly FightQueue _fights = new FightQueue();
        /// <summary>
        /// Read only when each fight finishes, so the latest SetCallback value applies even to
        /// fights queued earlier.
        /// </summary>
        private Action _battleEndCallback;

        /// <summary>
        /// 本副本要打的怪（按顺序）及当前打到第几个
        /// </summary>
        private readonly List<int> _monsters = new List<int>();
        /// <summary>
        /// The number of fights already finished, from 0 up to _monsters.Count.
        /// </summary>
        private int _monsterIndex;

        /// <summary>
        /// 有人加入/离开队伍，参数: 队伍是否已满
        /// </summary>
        public event Action<bool> MemberChanged;

        /// <summary>
        /// 副本列表（未组队）或我的队伍（已组队，sid不为0）
        /// </summary>
        public void RequestMain(Action<SenceCopyVO> callback)
        {
            HTTP.JsonAct("?act=SenceCopy.main", null, ret =>
            {
                callback(ret.data.GetType<SenceCopyVO>());
            }, true, false);
        }

        /// <summary>
        /// 副本通关（最后一场胜利）后的回调
        /// </summary>
        public void SetCallback(Action callback)
        {
            _battleEndCallback = callback;
        }

        public void RequestTeamList(int sid, Action<SenceCopyTeamVO[]> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", sid);
            HTTP.JsonAct("?act=SenceCopy.getTeamList", form, ret =>
            {
                callback(TeamList(ret));
            }, true, false);
        }

        public void RequestCreateTeam(int sid, int rate, string pswd, Action<SenceCopyVO> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", sid);
            form.AddField("power", rate);
            form.AddField("passwd", pswd);
            HTTP.JsonAct("?act=SenceCopy.createTeam", form, ret =>
            {
                callback(ret.data.GetType<SenceCopyVO>());
            }, true, false);
        }

        public void RequestJoinTeam(long teamId, string pswd, Action<SenceMemberVO[]> callback)
        {
            WWWForm form = new WWWForm();
            // The long id is sent as text.
            form.AddField("teamId", teamId.ToString());
            form.AddField("passwd", pswd);
            HTTP.JsonAct("?act=SenceCopy.joinTeam", form, ret =>
            {
                // A missing memberList yields an empty array, never null.
                callback(ret.data["memberList"] == null ? new SenceMemberVO[0] : ret.data["memberList"].GetType<SenceMemberVO[]>());
            }, true, false);
        }

        /// <summary>
        /// 退出队伍，返回该副本的队伍列表
        /// </summary>
        public void RequestQuitTeam(int sid, Action<SenceCopyTeamVO[]> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", sid);
            HTTP.JsonAct("?act=SenceCopy.quitTeam", form, ret =>
            {
                callback(TeamList(ret));
            }, true, false);
        }

        /// <summary>
        /// 邀请队友
        /// </summary>
        public void RequestInvite(Action callback)
        {
            HTTP.JsonAct("?act=SenceCopy.teamCall", null, ret =>
            {
                callback();
            }, true, false);
        }

        /// <summary>
        /// 队长开始挑战，战斗经聊天服务器通知各队员
        /// </summary>
        public void RequestFight()
        {
            // The reply is ignored; the fight arrives later through NewFight.
            HTTP.JsonAct("?act=SenceCopy.fight", null, ret => { }, true, false);
        }

        /// <summary>
        /// 一键扫荡
        /// </summary>
        public void SenceMopUp(Action callback)
        {
            HTTP.JsonAct("?act=SenceCopy.mopup", null, ret =>
            {
                callback();
            }, true, false);
        }

        /// <summary>
        /// 设置要打的怪 "id,id,..."
        /// </summary>
        public void SetFightQueue(string monsterIds)
        {
            _monsters.Clear();
            // The count resets even when the new list is empty.
            _monsterIndex = 0;
            if (string.IsNullOrEmpty(monsterIds))
            {
                return;
            }
            // Example: "101,102_103;" gives [101, 102, 103]; a non-numeric id makes int.Parse
            // throw, leaving the ids parsed before it.
            foreach (string id in monsterIds.Split(new[] { ',', '_', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                _monsters.Add(int.Parse(id));
            }
        }

        /// <summary>
        /// 一场打完：在战斗信息框显示副本进度（下一个怪 n/总数）
        /// </summary>
        public void SetSenceCopyInfo()
        {
            if (_monsters.Count == 0)
            {
                return;
            }
            // Example with 3 monsters: calls show monsters[1] with "1/3", then monsters[2] with
            // "2/3", then monsters[2] again with "3/3". Further calls stay at "3/3".
            _monsterIndex = Math.Min(_monsterIndex + 1, _monsters.Count);
            // The index is clamped to the last monster, so it never goes past the list.
            NpcVO npc = StaticHttpData.Instance.GetNpc(_monsters[Math.Min(_monsterIndex, _monsters.Count - 1)]);
            CombatUIController.Instance.SetInfoPanel(npc == null ? string.Empty : npc.name,
                string.Format("{0}/{1}", _monsterIndex, _monsters.Count));
        }

        /// <summary>
        /// 聊天服务器通知：有人加入队伍
        /// </summary>
        public void NewJoin(int content, bool isFull, bool isLeader)
        {
            // Only isFull reaches listeners; content and isLeader are not used.
            if (MemberChanged != null)
            {
                MemberChanged(isFull);
            }
        }

        /// <summary>
        /// 聊天服务器通知有新战斗：取回战斗记录排队播放
        /// </summary>
        public void NewFight(string fightId, bool isContinue)
        {
            WWWForm form = new WWWForm();
            form.AddField("fightId", fightId);
            // The final true is isHub, so input stays locked while the fight log loads.
            HTTP.JsonAct("?act=SenceCopy.getFight", form, ret =>
            {
                CombatLog log = ret.data.GetType<CombatLog>();
                // isContinue goes both to the queue and to the playback coroutine.
                _fights.Add(() =>
                {
                    // Runs on M6Main, which persists across scenes, so playback doesn't depend on
                    // the current UI object.
                    M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveSenceCopyBossData(log, isContinue, () =>
                    {
                        if (_battleEndCallback != null)
                        {
                            _battleEndCallback();
                        }
                    }));
                }, isContinue);
            }, true, true);
        }

        /// <summary>
        /// 播放下一场战斗；没有则返回false
        /// isNext: 上一场刚播完时为true
        /// </summary>
        public bool ShowFight(bool isNext)
        {
            // Returns false when nothing is left to play.
            return _fights.ShowNext(isNext);
        }

        /// <summary>
        /// 退出登录时清空
        /// </summary>
        public void Clear()
        {
            _fights.Clear();
            _battleEndCallback = null;
            _monsters.Clear();
            _monsterIndex = 0;
        }

        private static SenceCopyTeamVO[] TeamList(GameResponse ret)
        {
            // A missing list yields an empty array, so callers never get null.
            return ret.data["list"] == null ? new SenceCopyTeamVO[0] : ret.data["list"].GetType<SenceCopyTeamVO[]>();
        }
    }
}

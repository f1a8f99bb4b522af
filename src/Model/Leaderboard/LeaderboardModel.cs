/*
 * Keeps the arena data fetched from the game server and tells listeners when it changes. Every
 * reply that carries the player's arena info goes through SetChallengeVO, which stores it, clears
 * the dirty flag and raises ChallengeDataChanged. A battle marks the data dirty and hands the
 * combat log to the combat UI, along with an action that reloads the challenge list. Buying off
 * the cooldown also reloads the list rather than changing the stored data locally.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Model.Leaderboard
{
    /// <summary>
    /// 竞技场：挑战列表、总榜、爆发、清CD、挑战
    /// </summary>
    public class LeaderboardModel : Singleton<LeaderboardModel>, IModel
    {
        /// <summary>
        /// 挑战数据改变
        /// </summary>
        public event Action ChallengeDataChanged;

        /// <summary>
        /// 我的竞技场信息和可挑战的对手
        /// </summary>
        public LeaderChallengeVO ChallengeVO { get; private set; }

        /// <summary>
        /// 挑战过后数据已过期，需要重新请求
        /// </summary>
        public bool IsChallengeDirty { get; private set; }

        /// <summary>
        /// 挑战冷却中
        /// </summary>
        public bool NeedClearCd
        {
            // Both values are server seconds. For example, CdEndTime 1000 and NowServer 990 means
            // a cooldown is active. CdEndTime 0 is never active while server time is positive.
            get { return ChallengeVO != null && ChallengeVO.CdEndTime > TimeManager.NowServer; }
        }

        public void RequestChallengeList(Action callback)
        {
            HTTP.JsonAct("?act=Arena.main", null, ret =>
            {
                SetChallengeVO(ret.data.GetType<LeaderChallengeVO>());
                if (callback != null)
                {
                    callback();
                }
            }, true, false);
        }

        /// <summary>
        /// 总榜第page页（从0开始）
        /// </summary>
        public void RequestTotalList(Action<List<LeaderChallengeEnemyVO>> callback, int page)
        {
            // A negative page returns without calling the callback at all.
            if (page < 0)
            {
                return;
            }
            WWWForm form = new WWWForm();
            form.AddField("page", page);
            HTTP.JsonAct("?act=Arena.rankList", form, ret =>
            {
                List<LeaderChallengeEnemyVO> list = new List<LeaderChallengeEnemyVO>();
                // A missing list field gives the callback an empty list.
                if (ret.data["list"] != null)
                {
                    list.AddRange(ret.data["list"].GetType<LeaderChallengeEnemyVO[]>());
                }
                callback(list);
            }, true, false);
        }

        /// <summary>
        /// 爆发：回调参数 flag 1 成功 0 失败
        /// </summary>
        public void RequestOutbreak(Action<int> callback)
        {
            HTTP.JsonAct("?act=Arena.outbreak", null, ret =>
            {
                // The info field is optional; when it is absent, ChallengeVO stays as it was and
                // no change event is raised.
                if (ret.data["info"] != null)
                {
                    SetChallengeVO(ret.data["info"].GetType<LeaderChallengeVO>());
                }
                // A missing flag counts as failure, so the callback gets 0.
                callback(ret.data["flag"] == null ? 0 : (int)ret.data["flag"]);
            }, true, false);
        }

        /// <summary>
        /// 花钻石清除挑战冷却
        /// </summary>
        public void RequestArenaBuycd(Action callback)
        {
            HTTP.JsonAct("?act=Arena.buycd", null, ret =>
            {
                // The buycd reply is not read. A fresh Arena.main request replaces the data and
                // then runs the callback, so the callback waits for both requests.
                RequestChallengeList(callback);
            }, true, false);
        }

        /// <summary>
        /// 挑战某名次的对手并播放战斗
        /// </summary>
        public void RequestBattle(string rank)
        {
            WWWForm form = new WWWForm();
            form.AddField("rank", rank);
            HTTP.JsonAct("?act=Arena.battle", form, ret =>
            {
                // Stays true from the battle reply until a later challenge-list reply passes
                // through SetChallengeVO.
                IsChallengeDirty = true;
                CombatLog log = ret.data.GetType<CombatLog>();
                // Passes the log to the combat UI coroutine together with an action that reloads
                // the challenge list without a callback.
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveChallengeData(log, () =>
                {
                    RequestChallengeList(null);
                }));
            }, true, false);
        }

        /// <summary>
        /// 退出登录时清空
        /// </summary>
        public void ClearModel()
        {
            // Raises no ChallengeDataChanged, so listeners keep their old view until the next
            // request arrives.
            ChallengeVO = null;
            IsChallengeDirty = false;
        }

        private void SetChallengeVO(LeaderChallengeVO vo)
        {
            ChallengeVO = vo;
            IsChallengeDirty = false;
            if (ChallengeDataChanged != null)
            {
                ChallengeDataChanged();
            }
        }
    }
}

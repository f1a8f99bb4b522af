/*
 * Replays a combat log received as data, as a Unity component. Awake finds the HUD, creates a Map
 * object and builds an action-player factory from the Combat JSON config. Play(CombatLog) then
 * loads or swaps the stage, spawns or reuses units, and runs playLog followed by playResult.
 * playLog hands each round's ActionInfo to Play(ActionInfo), which plays it through a player made
 * by the factory. When _mergeAttack is on, up to five rounds start together, and two shared
 * dictionaries act as locks: a unit that is attacking or being hit does not start another attack
 * until the earlier one ends.
 */
using DG.Tweening;
using Galletor.Framework.Log;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Data.Configs;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Huds;
using Galletor.Hunter.Combat.Maps;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galletor.Hunter.Combat
{
    public class CombatLogPlayer : MonoBehaviour
    {
        /// <summary>
        /// When true, playLog starts rounds in batches and Play(ActionInfo) takes locks. When
        /// false, each round finishes before the next starts and no locks are used.
        /// </summary>
        private bool _mergeAttack = true;
        /// <summary>
        /// Attacker id mapped to the action it is playing. A key exists only while that attacker's
        /// locked action runs, and Play(CombatLog) and playLog poll the count to wait for running
        /// attacks.
        /// </summary>
        private Dictionary<string, ActionInfo> _attackLocks = new Dictionary<string, ActionInfo>();

        /// <summary>
        /// Defender id mapped to the number of locked actions now hitting it. The count is raised
        /// before an action plays and lowered after, and the key is removed at one, so ContainsKey
        /// means the unit is being hit right now.
        /// </summary>
        private Dictionary<string, int> _defendLocks = new Dictionary<string, int>();

        /// <summary>
        /// Refilled by initializeCurrentPlayer on each call with the user's skill ids that fall
        /// below its threshold.
        /// </summary>
        private List<int> skilla;

        #region 自定义成员

        #region 属性

        /// <summary>
        /// Stays null if the Combat config asset failed to load in Awake.
        /// </summary>
        public CombatPlayerConfigInfo Config { get; private set; }

        public CombatLog CurrentLog { get; private set; }

        public CombatHud Hud { get; private set; }

        public Map Map { get; private set; }
        #endregion 属性

        #region 方法

        /// <summary>
        /// Stopping every coroutine here also interrupts Play(ActionInfo) calls before they release
        /// their locks, so both dictionaries are emptied afterwards. A null CurrentLog makes the
        /// next Play(CombatLog) treat its log as a first map.
        /// </summary>
        public void Clear()
        {
            CurrentLog = null;
            StopAllCoroutines();

            Map.Clear();

            _attackLocks.Clear();
            _defendLocks.Clear();
        }



        /// <summary>
        /// Coroutine that swaps in a new log. It waits for earlier locked attacks, decides whether
        /// the stage and units must be rebuilt, refreshes the current unit's skills, and then plays
        /// the rounds and the result in that order.
        /// </summary>
        public IEnumerator Play(CombatLog log)
        {
            Hud.transform.Find("deadInfoPanel").gameObject.SetActive(false);
            LoadingViewController.Instance.Show("battle");
            //等待加载等待
            while (_attackLocks.Count > 0)
            {
                // Polls every half second while the loading view is up, until no attack lock from
                // an earlier log remains.
                yield return new WaitForSeconds(0.5f);
            }
            LoadingViewController.Instance.close("battle");

            // Emptied again so that leftover defend counts cannot block the new log's first
            // attacks.
            _attackLocks.Clear();
            _defendLocks.Clear();

            var firstMap = CurrentLog == null;
            // firstMap is tested before any member of CurrentLog, so short-circuiting keeps a null
            // CurrentLog from being read.
            var needSwitchMap = !firstMap && CurrentLog.stageId != log.stageId;

            // Units are rebuilt for a new stage, a first log, a different current id or a lost
            // previous log. For example, a won log on stage 5 followed by another stage 5 log with
            // the same currId keeps the existing units.
            var needSwitchCurrentPlayer = needSwitchMap || firstMap || CurrentLog.currId != log.currId || !CurrentLog.IsWin;
            if (CurrentLog != null)
            {
                // Scans each log backwards for the last entry with a p_ pid and compares the two
                // mount values, so a changed mount also forces a rebuild. If neither log has a
                // player entry, both values stay 0.
                var j = log.playerList.Length;
                int playerMount,
                    currMount = playerMount = 0;
                while (j-- > 0)
                {
                    if (!log.playerList[j].IsPlayer) continue;
                    playerMount = log.playerList[j].mount;
                    break;
                }

                j = CurrentLog.playerList.Length;
                while (j-- > 0)
                {
                    if (!CurrentLog.playerList[j].IsPlayer) continue;
                    currMount = CurrentLog.playerList[j].mount;
                    break;
                }

                needSwitchCurrentPlayer |= currMount != playerMount;
            }

            // Set before the map work so that Hud.ShowTask and the round playback read the new
            // log.
            CurrentLog = log;

            //加载或切换地图
            if (firstMap)
            {
                // On a first log the stage loads with no fade to black. The fade to bright further
                // down still runs, because firstMap also sets needSwitchCurrentPlayer.
                Map.Load(log.stageId);
            }
            else if (needSwitchMap)
            {
                // The screen goes black before the old stage is cleared, and FadeToBright after
                // the units are placed brings it back.
                yield return StartCoroutine(Hud.FadeToBlack());
                Map.Clear();
                Map.Load(log.stageId);
            }

            Unit currentPlayer = null;
            Unit godHeadPlayer = null;
            // Outside World combat the units are always rebuilt, so only World combat reuses units
            // between logs. Each spawn yields one frame, which spreads unit creation across
            // frames.
            if (needSwitchCurrentPlayer || CombatUIController.Instance.CurCombatType != CombatUIController.CombatType.World)
            {
                Hud.DestoryAllNormalBar();

                Map.Clear();

                //加载所有在线的玩家
                foreach (var unitInfo in log.playerList)
                {
                    Map.SpawnUnit(unitInfo);
                    yield return null;
                }
            }
            else
            {
                //加载或更新战斗玩家
                foreach (var unit in Map.GetAllUnits())
                {
                    // Keeps the unit with the current id and a camp-1 unit whose id starts with g,
                    // and removes every other unit from the map.
                    if (unit.Properties.Id == log.currId)
                    {
                        currentPlayer = unit;
                    }
                    else if (unit.Properties.Id.StartsWith("g") && unit.Properties.Camp == 1)
                    {
                        godHeadPlayer = unit;
                    }
                    else
                    {
                        Map.RemoveUnit(unit);
                    }
                }

                //更新或加载其他玩家
                foreach (var unitInfo in log.playerList)
                {
                    // Entries other than the current unit are spawned, except a camp-1 g_ entry
                    // when a god-head unit was kept; that unit is re-initialised in place instead.
                    // The current unit's entry is used only when its unit was found, and otherwise
                    // nothing is spawned for it.
                    if (unitInfo.pid != log.currId && (!unitInfo.IsGodHead || unitInfo.camp != 1 || godHeadPlayer == null))
                    {
                        Map.SpawnUnit(unitInfo);
                    }
                    else if (unitInfo.IsGodHead && unitInfo.camp == 1 && godHeadPlayer != null)
                    {
                        godHeadPlayer.Initialize(unitInfo, sync: true);
                    }
                    else if (currentPlayer != null && unitInfo.pid == currentPlayer.Properties.Id)
                    {
                        // pid: p_user_id，跨服之后，也可能为null。先这样处理了
                        currentPlayer.Initialize(unitInfo, sync: true);
                    }
                    yield return null;
                }
            }
            // Looked up again after either path so that the unit on the map now is the one used.
            // initializeCurrentPlayer returns early on null.
            currentPlayer = Map.GetUnitById(log.currId);
            initializeCurrentPlayer(currentPlayer);
            //如果需要切换地图
            if (needSwitchMap || needSwitchCurrentPlayer)
            {
                yield return StartCoroutine(Hud.FadeToBright());
            }

            Hud.ShowTask(CurrentLog);
            // Coroutines and locks left over from earlier rounds are dropped before the new rounds
            // start, and the result waits for playLog to finish.
            StopAllCoroutines();
            _attackLocks.Clear();
            _defendLocks.Clear();
            yield return StartCoroutine(playLog(CurrentLog));
            yield return StartCoroutine(playResult(CurrentLog));
        }

        /// <summary>
        /// With merging and needlock, an attacker first waits while it is attacking or being hit.
        /// It then also waits while more than one attack lock is held, so at most two attackers
        /// hold a lock at once. The check and the Add run with no yield between them, so no other
        /// coroutine can take the slot in the meantime.
        /// </summary>
        public IEnumerator Play(ActionInfo action, bool needlock = false)
        {
            string fromId = null;

            if (action.@from != null)
            {
                fromId = action.@from.id;
            }

            if (_mergeAttack && needlock)
            {
                if (fromId != null)
                {
                    while (_attackLocks.ContainsKey(fromId) || _defendLocks.ContainsKey(fromId))
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    while (_attackLocks.Keys.Count > 1 || _attackLocks.ContainsKey(fromId) || _defendLocks.ContainsKey(fromId))
                    {
                        MLogger.Log("_attackLocks.Keys.Count: " + _attackLocks.Keys.Count + ",fromId=" + fromId);
                        yield return new WaitForSeconds(1f);
                    }

                    _attackLocks.Add(fromId, action);
                }

                // Target counts are raised even when the action has no from id.
                foreach(var unit in action.to)
                {
                    if(_defendLocks.ContainsKey(unit.id))
                    {
                        _defendLocks[unit.id]++;
                    }
                    else
                    {
                        _defendLocks.Add(unit.id, 1);
                    }
                }
            }

            // Locks are released only after this coroutine completes. A coroutine that is stopped
            // first leaves its locks behind, which is why Clear and playLog empty the
            // dictionaries.
            var spellPlayer = mActionPlayerFactory.Create(this, action.action);
            yield return StartCoroutine(spellPlayer.Play(action));
            if(_mergeAttack && needlock)
            {
                if (fromId != null)
                {
                    if(_attackLocks.ContainsKey(fromId))
                    {
                        _attackLocks.Remove(fromId);
                    }
                    else
                    {
                        // Reached when the lock was already removed elsewhere, for example by
                        // playLog's pass limit or by Clear.
                        MLogger.LogError("错误解除攻击锁：" + fromId);
                    }
                }

                foreach (var unit in action.to)
                {
                    if (_defendLocks.ContainsKey(unit.id))
                    {
                        if(_defendLocks[unit.id] == 1)
                        {
                            _defendLocks.Remove(unit.id);
                        }
                        else
                        {
                            _defendLocks[unit.id]--;
                        }
                    }
                }
            }
        }

        #endregion 方法

        #endregion 自定义成员

        #region Unity中的事件函数

        /// <summary>
        /// Runs before any play. When the config text is missing, the method returns early and
        /// leaves Config and mActionPlayerFactory null.
        /// </summary>
        protected void Awake()
        {
            DOTween.Init();
            skilla = new List<int>();

            Hud = FindObjectOfType<CombatHud>();
            Hud.transform.Find("deadInfoPanel").gameObject.SetActive(false);

            var mapObject = new GameObject("Map");
            Map = mapObject.AddComponent<Map>();

            var configAsset = Resources.Load<TextAsset>("Configs/Combat");
            if (configAsset == null || configAsset.text == null)
            {
                Debug.LogWarning("Can't load combat config.");
                return;
            }

            Config = JsonConvert.DeserializeObject<CombatPlayerConfigInfo>(configAsset.text);

            mActionPlayerFactory = new ActionPlayerFactory(Config);
        }

        #endregion Unity中的事件函数

        private ActionPlayerFactory mActionPlayerFactory;
        #region 加载当前玩家

        /// <summary>
        /// Splits the user's skill ids at 73200. Lower ids go to skilla and are resolved into
        /// SkillVOs for player.Skills; other ids are collected in UserModel.Totems. Ids with no
        /// static data are dropped by the null filter. For example, skills {100, 73200} give one
        /// lookup for 100 and a totem 73200.
        /// </summary>
        private void initializeCurrentPlayer(Unit player)
        {
            if (player == null) return;

            UserModel.Totems.Clear();
            skilla.Clear();
            for (var i = 0; i < Singleton<UserModel>.Instance.Skills.Length; i++)
            {
                if (Singleton<UserModel>.Instance.Skills[i] < 73200)
                {
                    skilla.Add(Singleton<UserModel>.Instance.Skills[i]);
                }
                else
                {
                    UserModel.Totems.Add(Singleton<UserModel>.Instance.Skills[i]);
                }
            }

            SkillVO[] skillVOs = skilla
                .Select(skillId => Singleton<StaticHttpData>.Instance.GetSkill(skillId))
                .Where(skill => skill != null)
                .ToArray();
            player.Skills.Initialize(skillVOs);
        }
        #endregion 加载当前玩家

        #region 战斗

        /// <summary>
        /// Points the HUD panels at the current unit and then plays the rounds in batches. With
        /// seven rounds, i covers 0 to 4 in the first batch (advanced inside it), then 5 and 6 in
        /// the second.
        /// </summary>
        private IEnumerator playLog(CombatLog log)
        {
            var currentPlayer = Map.GetUnitById(log.currId);

            Hud.PlayerBuffPanel.Unit = currentPlayer;
            Hud.PlayerSkillPanel.Unit = currentPlayer;
            Hud.PlayerStatePanel.Unit = currentPlayer;

            Hud.SetMapName(log.senceName);

            for (var i = 0; i < log.rounds.Length; i++)
            {
                if (_mergeAttack)
                {
                    var nRecord = 0;
                    while (_attackLocks.Keys.Count > 0)
                    {
                        MLogger.Log("1 _attackLocks.Keys.Count: " + _attackLocks.Keys.Count + ",id=" + log.currId);

                        foreach(var k in _attackLocks)
                        {
                            MLogger.Log("key:" + k.Key +",val:" +  k.Value);
                        }

                        // The locks are force-cleared on the fifth pass, about four seconds into a
                        // wait, so an attack lock whose coroutine stopped cannot stall playback.
                        nRecord++;
                        if(nRecord >= 5)
                        {
                            MLogger.Log("避免死锁，清掉");
                            _attackLocks.Clear();
                        }
                        yield return new WaitForSeconds(1f);
                    }
                }

                var co = StartCoroutine(Play(log.rounds[i], needlock: true));
                if (_mergeAttack)
                {
                    if (i + 1 < log.rounds.Length)
                    {
                        co = StartCoroutine(Play(log.rounds[++i], needlock: true));
                    }

                    if (i + 1 < log.rounds.Length)
                    {
                        co = StartCoroutine(Play(log.rounds[++i], needlock: true));
                    }

                    if (i + 1 < log.rounds.Length)
                    {
                        co = StartCoroutine(Play(log.rounds[++i], needlock: true));
                    }

                    if (i + 1 < log.rounds.Length)
                    {
                        co = StartCoroutine(Play(log.rounds[++i], needlock: true));
                    }
                }

                // Waits only for the last round started. Earlier rounds of the batch may still
                // run, and the lock wait at the start of the next batch covers them.
                yield return co;
            }

            if (_mergeAttack)
            {
                // Final wait for rounds still holding attack locks. Unlike the batch wait, this
                // loop has no pass limit.
                while (_attackLocks.Keys.Count > 0)
                {
                    MLogger.Log("2 _attackLocks.Keys.Count: " + _attackLocks.Keys.Count + ",id=" + log.currId);
                    yield return new WaitForSeconds(1f);
                }
            }
        }

        #endregion 战斗

        #region 结算

        /// <summary>
        /// Shows the result for one second. On a loss, the fail view stays for ten seconds, and
        /// Clear then empties the map, the locks and CurrentLog.
        /// </summary>
        private IEnumerator playResult(CombatLog log)
        {
            Hud.ShowCombatResult(log);
            yield return new WaitForSeconds(1f);

            if (!log.IsWin)
            {
                Hud.BattleFail();
                yield return new WaitForSeconds(10f);
                Clear();
            }
        }
        #endregion 结算
    }
}

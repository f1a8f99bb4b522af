/*
 * Holds the player's world-boss state fetched from the server and schedules reminders for the
 * daily boss windows. RequestMain and RequestInspire replace the cached WorldBossVO through its
 * setter, which raises WorldBossDataChanged for listeners. RequestFight only hands the combat log
 * to its caller. IsBossOpen, IsBossOpenTime and IsKilled compare cached state or static boss
 * config against the server clock. RegionAlarm registers one alarm per boss window that has not
 * ended, and that alarm re-checks the unlock level and IsKilled before it prompts.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter.Combat;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Data;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure
{
    public class WorldBossModel : Singleton<WorldBossModel>, IModel
    {
        /// <summary>
        /// Null until the first RequestMain response arrives; IsBossOpen and IsKilled report false
        /// while it is null, but RequestInspire reads it directly, so RequestMain must run first.
        /// </summary>
        private WorldBossVO _worldBossVO;
        public event Action WorldBossDataChanged;
        public WorldBossVO WorldBossVO
        {
            get { return _worldBossVO; }
            // Every assignment raises WorldBossDataChanged, including null or the same object, and
            // listeners run synchronously inside the setter.
            set
            {
                _worldBossVO = value;
                if (WorldBossDataChanged != null)
                {
                    WorldBossDataChanged();
                }
            }
        }

        public bool continueBossFight = false;
        public void RequestMain(Action callback)
        {
            HTTP.JsonAct("?act=WorldBoss.main", null, (response) =>
            {
                // The new state is stored before the callback runs, so both the callback and the
                // change listeners see the fresh data.
                WorldBossVO = response.data.GetType<WorldBossVO>();
                callback();

            },true,false);
        }

        public void RequestFight(Action<CombatLog> callback)
        {
            // The fight result is not stored here; WorldBossVO stays as it was until the next main
            // or inspire response.
            HTTP.JsonAct("?act=WorldBoss.fight", null, (ret) =>
            {
                CombatLog log = ret.Data.GetType<CombatLog>();
                callback(log);
            },true,false);
        }

        public void RequestInspire(Action<bool> callback)
        {
            HTTP.JsonAct("?act=WorldBoss.inspire", null, (res) =>
            {
                // The count is captured before replacement, so the callback gets true only when
                // the server's count moved, e.g. 2 before and 3 after gives true, while 2 and 2
                // gives false.
                int pre = WorldBossVO.inspire_succ_count;
                WorldBossVO = res.Data.GetType<WorldBossVO>();
                callback(WorldBossVO.inspire_succ_count != pre);
            },true,false);
        }

        public bool IsBossOpen
        {
            get
            {
                if (WorldBossVO == null)
                {
                    return false;
                }
                // Uses the window of the boss currently cached, not of any configured boss.
                VO.Common.WorldBossVO vo = StaticHttpData.Instance.GetWorldBoss(WorldBossVO.worldBoss.bossId);
                string et = vo.end_time;
                string st = vo.start_time;
                DateTime now = TimeUtil.TimestampDateTime(TimeManager.NowServer);
                // Server time is built as zero-padded HH:mm:ss so that plain string comparison
                // orders it like a clock against start_time and end_time in the same format, e.g.
                // 09:05:00 sorts before 21:00:00.
                string nowString = string.Format("{0:D2}", now.Hour) + ":" + string.Format("{0:D2}", now.Minute) + ":"
                                   + string.Format("{0:D2}", now.Second);

                // Both bounds are strict, so at exactly start_time or end_time the boss counts as
                // closed.
                return nowString.CompareTo(st) == 1 && nowString.CompareTo(et) == -1;
            }
        }

        public bool IsBossOpenTime
        {
            get
            {
                // Unlike IsBossOpen, this needs no cached VO and returns true if the current time
                // lies strictly inside any configured boss window.
                DateTime now = TimeUtil.TimestampDateTime(TimeManager.NowServer);
                string nowstr = string.Format("{0:D2}", now.Hour) + ":" + string.Format("{0:D2}", now.Minute) + ":" + string.Format("{0:D2}", now.Second);
                List<VO.Common.WorldBossVO> allBoss = StaticHttpData.Instance.GetAllWorldBoss();
                foreach (VO.Common.WorldBossVO vo in allBoss)
                {
                    string et = vo.end_time;
                    string st = vo.start_time;
                    if (nowstr.CompareTo(st) == 1 && nowstr.CompareTo(et) == -1)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsKilled
        {
            get
            {
                if (WorldBossVO == null)
                {
                    return false;
                }
                // Zero or negative hp counts as killed.
                return WorldBossVO.worldBoss.hp <= 0;
            }
        }

        public void RegionAlarm()
        {
            // Players below the unlock level get no alarms at all; the check is repeated inside
            // the alarm because the level can rise before it fires.
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldBoss).unlock_lv)
            {
                return;
            }
            List<VO.Common.WorldBossVO> allBoss = StaticHttpData.Instance.GetAllWorldBoss();
            foreach (VO.Common.WorldBossVO vo in allBoss)
            {
                string st = vo.start_time;
                string et = vo.end_time;
                // Each window is bound to today's local date before conversion, e.g. a start of
                // 20:00:00 becomes today at 20:00.
                string dateBegin = DateTime.Now.ToString("yyyy-MM-dd ") + st;
                DateTime dtBegin = DateTime.Parse(dateBegin);
                int BossBegin = TimeUtil.DateTimeToTimestamp(dtBegin);
                string dateEnd = DateTime.Now.ToString("yyyy-MM-dd ") + et;
                DateTime dtEnd = DateTime.Parse(dateEnd);
                int BOssEnd = TimeUtil.DateTimeToTimestamp(dtEnd);
                // Only windows whose end has already passed are skipped; a window that has begun
                // but not ended still gets an alarm at its begin time.
                if (BossBegin < TimeManager.NowServer && BOssEnd < TimeManager.NowServer)
                {
                    continue;
                }
                // The begin timestamp is widened to long before multiplying by 1000, so the
                // product cannot overflow int.
                Alarm bossAlarm = new Alarm(BossBegin * 1000L, () =>
                {
                    if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldBoss).unlock_lv)
                    {
                        return;
                    }
                    // A boss that is already dead suppresses the prompt.
                    if (IsKilled)
                    {
                        return;
                    }
                    // Confirming the dialog opens the adventure screen on the world boss module.
                    DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getText("WorldBossModel","sjkq"),
                        LanguageSystem.Instance.getText("WorldBossModel","sjbosskq"),
                        () =>
                        {
                            AdventureController.Instance.Show(ModuleEnum.WorldBoss);
                        });
                });
                // Each call registers fresh alarms, and nothing here checks for alarms registered
                // by an earlier call.
                TimeManager.Instance.RegisterAlarm(bossAlarm);
            }
        }
    }
}

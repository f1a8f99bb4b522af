/*
 * Singleton holding Endless trial state. RequestMain and RequestReset replace _endlessVO from the
 * server, while RequestFight and GetMopUp only pass a result or a signal back to callers.
 * CurConfig maps the stored floor to its static config and falls back to the last configured floor
 * once every floor is cleared.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// 无尽试炼数据
    /// </summary>
    public class EndlessModel : Singleton<EndlessModel>, IModel
    {
        /// <summary>
        /// 当前无尽信息
        /// </summary>
        public EndlessVO _endlessVO;

        /// <summary>
        /// 胜利后是否自动挑战下一层
        /// </summary>
        public bool continueEndlessFight = false;

        /// <summary>
        /// 当前层配置；已通关时为最后一层
        /// </summary>
        public EndlessConfig CurConfig
        {
            get
            {
                // Null before the first RequestMain or RequestReset completes.
                if (_endlessVO == null)
                {
                    return null;
                }
                // A negative floor means every floor is cleared; with 30 configured floors this
                // returns index 29, or null if the list is empty.
                if (_endlessVO.currFloor < 0)
                {
                    List<EndlessConfig> all = StaticHttpData.Instance.GetAllEndlessList();
                    return all.Count > 0 ? all[all.Count - 1] : null;
                }
                return StaticHttpData.Instance.GetEndless(_endlessVO.currFloor);
            }
        }

        /// <summary>
        /// isInBackground is forwarded as the last JsonAct argument, while the other requests here
        /// pass false.
        /// </summary>
        public void RequestMain(Action callback, bool isInBackground = false)
        {
            HTTP.JsonAct("?act=Endless.main", null, ret =>
            {
                _endlessVO = ret.data.GetType<EndlessVO>();
                if (callback != null)
                {
                    callback();
                }
            }, true, isInBackground);
        }

        /// <summary>
        /// 挑战当前层，返回战斗记录
        /// </summary>
        public void RequestFight(Action<CombatLog> callback)
        {
            HTTP.JsonAct("?act=Endless.fight", null, ret =>
            {
                // callback is required, and the response data is converted directly to a
                // CombatLog.
                callback(ret.data.GetType<CombatLog>());
            }, true, false);
        }

        /// <summary>
        /// 扫荡
        /// </summary>
        public void GetMopUp(Action callback)
        {
            HTTP.JsonAct("?act=Endless.mopup", null, ret =>
            {
                // _endlessVO is not updated here, so the stored mop-up count keeps its old value
                // until the next RequestMain.
                callback();
            }, true, false);
        }

        /// <summary>
        /// 重置关卡
        /// </summary>
        public void RequestReset(Action callback)
        {
            HTTP.JsonAct("?act=Endless.reset", null, ret =>
            {
                _endlessVO = ret.data.GetType<EndlessVO>();
                callback();
            }, true, false);
        }
    }
}

/*
 * Singleton caching tower floors by config id. RequestMain fetches one floor, stores it, and also
 * makes it CurTowerVO when no id was given. RequestFight empties the cache before passing on the
 * fight result, but it leaves CurTowerVO as it was.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using UnityEngine;

namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// 试炼塔数据：当前可挑战的层和已查看过的各层
    /// </summary>
    public class TowerModel : Singleton<TowerModel>, IModel
    {
        private readonly Dictionary<int, TowerVO> _towers = new Dictionary<int, TowerVO>();

        /// <summary>
        /// 当前可挑战的层
        /// </summary>
        public TowerVO CurTowerVO { get; private set; }

        public int CurTowerId
        {
            // 0 means no current floor has been loaded yet.
            get { return CurTowerVO == null ? 0 : CurTowerVO.TowerConfig.id; }
        }

        /// <summary>
        /// 已请求过的某一层，没有则为null
        /// </summary>
        public TowerVO GetTowerVO(int towerId)
        {
            TowerVO vo;
            _towers.TryGetValue(towerId, out vo);
            return vo;
        }

        /// <summary>
        /// 请求某一层（towerId为0时请求当前层）
        /// </summary>
        public void RequestMain(Action callback, int towerId = 0)
        {
            WWWForm form = new WWWForm();
            // Leaving out towerId asks the server for the current floor, and any id <= 0 is
            // treated the same way.
            if (towerId > 0)
            {
                form.AddField("towerId", towerId);
            }
            HTTP.JsonAct("?act=Tower.main", form, ret =>
            {
                TowerVO vo = ret.data.GetType<TowerVO>();
                // The key comes from the config looked up through TowerConfig, and a repeat
                // request for the same floor overwrites its entry.
                _towers[vo.TowerConfig.id] = vo;
                if (towerId <= 0)
                {
                    // Only a request without an id moves CurTowerVO; viewing another floor leaves
                    // it untouched.
                    CurTowerVO = vo;
                }
                if (callback != null)
                {
                    callback();
                }
            }, true, false);
        }

        /// <summary>
        /// 挑战当前层；战后各层排行会变，清掉缓存，下次打开重新请求
        /// </summary>
        public void RequestFight(Action<TowerFightVO> callback)
        {
            HTTP.JsonAct("?act=Tower.fight", null, ret =>
            {
                _towers.Clear();
                callback(ret.data.GetType<TowerFightVO>());
            }, true, false);
        }
    }
}

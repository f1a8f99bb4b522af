/*
 * Builds an id-to-config table once from the combat player config, then creates an ActionPlayer
 * for each requested action id from that table. When an id appears more than once, the later entry
 * overwrites the earlier one. A null config, or one with no action list, leaves the table empty.
 */
using System.Collections.Generic;
using Galletor.Framework.Log;
using Galletor.Hunter.Combat.ActionPlayers;
using Galletor.Hunter.Combat.Data.Configs;

namespace Galletor.Hunter.Combat
{
    /// <summary>
    /// 按战斗配置（Configs/Combat 的 actions）为战报中的动作编号创建播放器
    /// </summary>
    public class ActionPlayerFactory
    {
        private readonly Dictionary<int, ActionConfigInfo> mActionConfigs = new Dictionary<int, ActionConfigInfo>();

        public ActionPlayerFactory(CombatPlayerConfigInfo config)
        {
            if (config == null || config.ActionConfigs == null)
            {
                return;
            }
            foreach (ActionConfigInfo actionConfig in config.ActionConfigs)
            {
                mActionConfigs[actionConfig.Id] = actionConfig;
            }
        }

        public ActionPlayer Create(CombatLogPlayer player, int actionId)
        {
            ActionConfigInfo config;
            // An unknown id only logs a warning: the player is still created, with config left
            // null by TryGetValue.
            if (!mActionConfigs.TryGetValue(actionId, out config))
            {
                MLogger.LogWarning("No combat action config -> " + actionId);
            }
            return new ActionPlayer(player, config);
        }
    }
}

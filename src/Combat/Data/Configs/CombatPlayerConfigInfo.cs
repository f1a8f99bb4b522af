/*
 * Root of the Configs/Combat JSON that CombatLogPlayer.Awake deserializes, holding the action and
 * buff arrays.
 */
using Newtonsoft.Json;

namespace Galletor.Hunter.Combat.Data.Configs
{
    public class CombatPlayerConfigInfo
    {
        [JsonProperty("actions")]
        public ActionConfigInfo[] ActionConfigs;

        [JsonProperty("buffs")]
        public BuffConfigInfo[] BuffConfigs;

    }
}

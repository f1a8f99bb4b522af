/*
 * One entry of the combat config's actions list: an action id, a handler id and free-form JSON
 * parameters.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Galletor.Hunter.Combat.Data.Configs
{
    public class ActionConfigInfo
    {
        [JsonProperty("handler")]
        public string HandlerId { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("param")]
        public JObject Parameter { get; set; }
    }
}

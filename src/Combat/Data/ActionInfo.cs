/*
 * Recursive combat action record: from is the actor, to the targets and effect the nested actions.
 * ToString writes compact JSON without default values, which is used when logging locks.
 */
using Newtonsoft.Json;

namespace Galletor.Hunter.Combat.Data
{
    public class ActionInfo
    {
        public int action;
        public ActionInfo[] effect;
        public ActionInfo from;
        public string id;
        public int val;
        public ActionInfo[] to;

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.None,
                new JsonSerializerSettings
                {
                    DefaultValueHandling = DefaultValueHandling.Ignore
                }
            );
        }
    }
}

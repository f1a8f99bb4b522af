/*
 * JSON shape of a unit model's animation event file, in which each named clip lists frames and
 * each frame carries event name strings. UnitAnimation loads one file per model and applies Scale
 * uniformly when it is above zero.
 */
using Newtonsoft.Json;

namespace Galletor.Hunter.Combat.Data.AnimationEvents
{
    public class AnimationEventInfo
    {
        [JsonProperty("clips")]
        public ClipEventInfo[] ClipEvents { get; set; }

        [JsonProperty("model")]
        public string ModelId { get; set; }

        [JsonProperty("scale")]
        public float Scale { get; set; }
    }

    public class ClipEventInfo
    {
        [JsonProperty("frames")]
        public FrameEventInfo[] Frames { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class FrameEventInfo
    {
        [JsonProperty("events")]
        public string[] Events { get; set; }

        [JsonProperty("frame")]
        public int Frame { get; set; }
    }
}

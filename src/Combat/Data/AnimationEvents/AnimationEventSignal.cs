/*
 * Finds, in the animation event table on a model's root, the first frame of a named clip that
 * lists a given event. It turns that frame number into seconds at a fixed 30 frames per second.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Data.AnimationEvents
{
    /// <summary>
    /// 模型根节点上的动画事件表（Models/Units/模型/模型 的配置）：每个动作在第几帧触发哪些事件
    /// </summary>
    public class AnimationEventSignal : MonoBehaviour
    {
        //动画帧率
        private const float FrameRate = 30f;

        public AnimationEventInfo EventInfo { get; set; }

        /// <summary>
        /// 动作 clipName 中事件 eventName 的触发时间（秒），没有时返回 -1
        /// </summary>
        public float GetEventTime(string clipName, string eventName)
        {
            if (EventInfo == null || EventInfo.ClipEvents == null)
            {
                return -1f;
            }
            foreach (ClipEventInfo clip in EventInfo.ClipEvents)
            {
                if (clip.Name != clipName || clip.Frames == null)
                {
                    continue;
                }
                foreach (FrameEventInfo frame in clip.Frames)
                {
                    if (frame.Events != null && System.Array.IndexOf(frame.Events, eventName) >= 0)
                    {
                        // Clips and then frames are scanned in order, and the first match wins;
                        // for example, frame 15 gives 15 / 30 = 0.5 seconds.
                        return frame.Frame / FrameRate;
                    }
                }
            }
            return -1f;
        }
    }
}

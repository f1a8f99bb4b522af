/*
 * On Start, lowers a UnitEffect's Exposure from 1 to 0 over Duration seconds, updating once per
 * frame. Without a UnitEffect nothing runs, and a zero Duration ends the ramp before any value is
 * set.
 */
using System.Collections;
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
    public class FadeExposureOnBirth : MonoBehaviour
    {
        public float Duration = 0.5f;
        private UnitEffect mEffect;

        protected void Start()
        {
            this.mEffect = base.GetComponent<UnitEffect>();
            if (this.mEffect != null)
            {
                base.StartCoroutine(this.play());
            }
        }

        private IEnumerator play()
        {
            float beginTime = Time.time;
            while (true)
            {
                if (this.Duration == 0f)
                {
                    break;
                }
                float percentage = Mathf.Clamp01((Time.time - beginTime) / this.Duration);
                // For example, Duration 0.5 with 0.2 s elapsed gives percentage 0.4 and Exposure
                // 0.6.
                this.mEffect.Exposure = 1f - percentage;
                if (percentage >= 1f)
                {
                    break;
                }
                yield return null;
            }
            yield break;
        }
    }
}

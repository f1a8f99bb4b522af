/*
 * Raises the Fade value of a UnitEffect on the same object from 0 to 1 over Duration seconds,
 * starting one second after OnUnitDead. Init stops any running fade and resets Fade to 0 so the
 * object can be reused.
 */
using System.Collections;
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
    public class FadeAlphaOnDead : MonoBehaviour
    {
        public float Delay = 1f;
        public float Duration = 1f;
        private UnitEffect mEffect;

        public void Init()
        {
            this.StopAllCoroutines();
            this.mEffect = base.GetComponent<UnitEffect>();
            if (this.mEffect != null)
            {
                this.mEffect.Fade = 0f;
            }
        }

        protected void OnUnitDead()
        {
            this.mEffect = base.GetComponent<UnitEffect>();
            if (this.mEffect != null)
            {
                base.StartCoroutine(this.play());
            }
        }

        private IEnumerator play()
        {
            yield return new WaitForSeconds(1f);
            float beginTime = Time.time;
            while (true)
            {
                // A zero Duration exits before Fade is written, which avoids dividing by zero.
                if (this.Duration == 0f)
                {
                    break;
                }
                // For example, Duration 1 with 0.25 s elapsed gives Fade 0.25; Clamp01 caps the
                // final frame at 1.
                float percentage = Mathf.Clamp01((Time.time - beginTime) / this.Duration);
                this.mEffect.Fade = percentage;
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

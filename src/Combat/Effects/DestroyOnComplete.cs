/*
 * Destroys the object once its particle system has no live particles left, checking every physics
 * step. Without a ParticleSystem the component is disabled, so FixedUpdate never runs.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
    public class DestroyOnComplete : MonoBehaviour
    {
        private ParticleSystem mParticleSystem;

        protected void Awake()
        {
            mParticleSystem = GetComponent<ParticleSystem>();

            if (mParticleSystem == null)
            {
                enabled = false;
            }
        }

        protected void FixedUpdate()
        {
            if (!mParticleSystem.IsAlive())
            {
                Destroy(gameObject);
            }
        }
    }
}

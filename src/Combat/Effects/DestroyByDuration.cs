/*
 * Destroys a one-shot particle effect after its system's duration. Awake disables the component
 * when there is no ParticleSystem or it loops, and Unity does not call Start on a component
 * disabled that early.
 */
using System.Collections;
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
    public class DestroyByDuration : MonoBehaviour
    {
        private ParticleSystem mParticleSystem;

        protected void Awake()
        {
            mParticleSystem = GetComponent<ParticleSystem>();
            if (mParticleSystem == null || mParticleSystem.loop)
            {
                enabled = false;
            }
        }

        protected IEnumerator Start()
        {
            yield return new WaitForSeconds(mParticleSystem.duration);
            Destroy(gameObject);
        }
    }
}

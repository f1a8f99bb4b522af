/*
 * A timed effect attached under a unit's buff container. Start records the start time and finds
 * the owning Unit among its parents. Update removes the buff through the owner's buff collection
 * once Elapsed passes Duration. A Duration of zero or less makes the buff permanent.
 */
using UnityEngine;


namespace Galletor.Hunter.Combat.Entities
{
    public class UnitBuff : MonoBehaviour
    {
        #region Fields

        public float Duration;
        public int Id;

        private Unit mOwner;
        private float mStartTime;

        #endregion

        #region Methods

        protected void Start()
        {
            mOwner = GetComponentInParent<Unit>();
            if (mOwner == null)
                Debug.LogWarning("[Combat]Buff attach to nothing!");

            mStartTime = Time.time;
        }

        protected void Update()
        {
            // With Duration 3 and a start at time 10, removal happens on the first frame after
            // time 13. Permanent buffs skip this check.
            if (Duration > 0f && Elapsed > Duration)
            {
                mOwner.Buffs.Remove(this);
            }
        }

        #endregion




        #region Properties

        public float Elapsed
        {
            get
            {
                return Time.time - mStartTime;
            }
        }

        public bool IsImmortal
        {
            get
            {
                return Duration <= 0f;
            }
        }

        public float Remain
        {
            get
            {
                // Clamped at zero, so an expired or permanent buff reports no negative remaining
                // time.
                return Mathf.Clamp(Duration - Elapsed, 0f, float.MaxValue);
            }
        }

        #endregion

    }
}

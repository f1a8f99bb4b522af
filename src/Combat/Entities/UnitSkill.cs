/*
 * Tracks one skill's cooldown from the local time of its last cast. Casting deducts its MP cost
 * from the owner and then raises Casted. Initialize must supply the owner and skill data before
 * any property is read.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Combat.Entities
{
    public class UnitSkill : MonoBehaviour
    {
        private long mLastCastTime2;

        public float Cooldown
        {
            get
            {
                // Gives the remaining seconds: cooldown minus elapsed milliseconds over 1000,
                // floored at 0. For example, a cooldown of 5 cast 2000 ms ago gives 3.
                var result = Mathf.Clamp(Info.cooldown - (TimeManager.NowLocalMs - this.mLastCastTime2) / 1000f, 0f, float.MaxValue);
                return result;
            }
        }

        public float CooldownPercent
        {
            get { return Cooldown / Info.cooldown; }
        }

        public SkillVO Info { get; private set; }

        public bool IsCooldown
        {
            get { return Cooldown <= 0f; }
        }

        public Unit Owner { get; private set; }

        public void Cast()
        {
            if (Info.cost_mp > 0)
            {
                Owner.Properties.SetMp(Owner.Properties.Mp - Info.cost_mp);
            }
            // The time is stamped before Casted fires, so handlers already see the full cooldown.
            this.mLastCastTime2 = TimeManager.NowLocalMs;

            if (this.Casted != null)
            {
                this.Casted();
            }
        }

        public event Action Casted;


        public void Initialize(Unit owner, SkillVO skillInfo)
        {
            this.Owner = owner;
            Info = skillInfo;
        }
    }
}

/*
 * Builds a unit's skill list by giving each SkillVO its own new GameObject with a UnitSkill bound
 * to this unit. Lookups search by the data's ini_id.
 */
using System.Linq;
using UnityEngine;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Combat.Entities
{
    public class UnitSkillCollection : ComponentCollection<UnitSkill>
    {
        protected override string Name
        {
            get { return "Skills"; }
        }

        protected Unit Unit { get; private set; }

        public UnitSkill GetSkillByInitialId(int skillId)
        {
            // Returns null when no skill matches; with duplicate ids the first one added wins.
            return Items.FirstOrDefault(item => item.Info.ini_id == skillId);
        }

        /// <summary>
        /// Awake must have run first, because Unit, passed as each skill's owner, is only set
        /// there. Clear drops earlier entries before the rebuild.
        /// </summary>
        public void Initialize(SkillVO[] skillInfos)
        {
            Clear();
            foreach (var skillInfo in skillInfos)
            {
                var skillGo = new GameObject("Skill");
                var skill = skillGo.AddComponent<UnitSkill>();
                skill.Initialize(this.Unit,skillInfo);
                Add(skill);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            this.Unit = this.GetComponent<Unit>();
        }
    }
}

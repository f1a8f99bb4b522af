/*
 * Builds one UnitSkillIcon per skill of the assigned Unit and keeps them in step with the unit's
 * skill collection. Setting Unit unhooks the old unit, hooks the new one, then rebuilds all icons
 * from Skills.Items. Later Add and Remove events create or destroy single icons. Unlike the buff
 * panel, skills already on the unit are listed immediately.
 */
using System.Collections.Generic;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Events;
using Galletor.Hunter.Util;
using UnityEngine;

namespace Galletor.Hunter.Combat.Huds {
    public class UnitSkillPanel : MonoBehaviour {
        private Unit mUnit;
        private GameObject  mIconPrefab;
        private readonly List<UnitSkillIcon> mIcons = new List<UnitSkillIcon>();

        public Unit Unit {
            get {
                return mUnit;
            }
            set {
                if (mUnit == value) {
                    return;
                }
                unhook(mUnit);
                // hook and init both accept null, so setting Unit to null destroys the tracked
                // icons and leaves no subscription.
                hook(value);
                init(value);
                mUnit = value;
            }
        }

        protected void Awake() {
			mIconPrefab = Resources.Load<GameObject>("Prefabs/Huds/SkillIcon");
        }

        private void clear() {
            // Destroys the icons listed in mIcons one by one; other children of the panel are not
            // touched.
            while (mIcons.Count > 0) {
                Destroy(mIcons[0].gameObject);
                mIcons.RemoveAt(0);
            }
        }

        private void createSkillIcon(UnitSkill skill) {
            GameObject iconGo = Instantiate(mIconPrefab);
            iconGo.transform.SetParent(transform, false);
            UnitSkillIcon icon = iconGo.AddComponent<UnitSkillIcon>();
            // Skill is set after AddComponent, so the icon's Awake has cached its child images
            // before the setter loads the sprite.
            icon.Skill = skill;
            // The name uses the count before adding, so the third icon is SkillIcon_2.
            iconGo.name = "SkillIcon_" + mIcons.Count;
            mIcons.Add(icon);
        }

        private void hook(Unit unit) {
            if (unit == null) {
                return;
            }
            unit.Skills.Changed += onUnitSkillChanged;
        }

        private void init(Unit unit) {
            clear();
            if (unit == null) {
                return;
            }
            foreach(UnitSkill skill in unit.Skills.Items) {
                createSkillIcon(skill);
            }
        }

        private void onUnitSkillChanged(object sender, CollectionChangeEventArgs e) {
            UnitSkill skill = (UnitSkill)e.Item;
            if (e.Method == CollectionChangeMethod.Add) {
                createSkillIcon(skill);
            } else if (e.Method == CollectionChangeMethod.Remove) {
                for (int i = 0; i < mIcons.Count; ++i) {
                    UnitSkillIcon icon = mIcons[i];
                    if (icon.Skill == skill) {
                        mIcons.RemoveAt(i);
                        Destroy(icon.gameObject);
                        break;
                    }
                }
            }
        }

        private void unhook(Unit unit) {
            if (unit == null) {
                return;
            }
            unit.Skills.Changed -= onUnitSkillChanged;
        }
    }
}

/*
 * Mirrors a Unit's buff collection as child icons. Setting Unit moves the Changed subscription
 * from the old unit to the new one. Each Add event spawns a BuffIcon prefab with a UnitBuffIcon
 * attached, and each Remove event destroys the matching icon. mIcons tracks the spawned icons in
 * creation order.
 */
using System.Collections.Generic;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Events;
using Galletor.Hunter.Util;
using UnityEngine;

namespace Galletor.Hunter.Combat.Huds {
    public class UnitBuffPanel : MonoBehaviour {
        private Unit mUnit;
        private GameObject mIconPrefab;
        private readonly List<UnitBuffIcon> mIcons = new List<UnitBuffIcon>();

        public Unit Unit {
            get {
                return mUnit;
            }
            set {
                // Assigning the same unit again does nothing, so the handler is never subscribed
                // twice.
                if (mUnit == value) {
                    return;
                }
                unhook(mUnit);
                if (value == null) {
                    clear();
                } else {
                    hook(value);
                }
                mUnit = value;
            }
        }

        protected void Awake() {
            mIconPrefab = Resources.Load<GameObject>("Prefabs/Huds/BuffIcon");
        }

        private void clear() {
            DisplayUtils.DestoryAllChildren(transform);
        }

        private void hook(Unit unit) {
            // Only buffs added after hooking get icons; buffs already on the unit are not
            // enumerated here.
            clear();
            unit.Buffs.Changed += onUnitBuffChanged;
        }

        private void onUnitBuffChanged(object sender, CollectionChangeEventArgs e) {
            UnitBuff buff = (UnitBuff)e.Item;
            if (e.Method == CollectionChangeMethod.Add) {
                GameObject iconGo = Instantiate(mIconPrefab);
                iconGo.transform.SetParent(transform, false);
                UnitBuffIcon icon = iconGo.AddComponent<UnitBuffIcon>();
                icon.Buff = buff;
                // Names use the current count, so after a removal two icons can share a name. For
                // example, with two icons, removing BuffIcon_0 makes the next one BuffIcon_1
                // again.
                iconGo.name = "BuffIcon_" + mIcons.Count;
                mIcons.Add(icon);
            } else if (e.Method == CollectionChangeMethod.Remove) {
                for (int i = 0; i < mIcons.Count; ++i) {
                    UnitBuffIcon icon = mIcons[i];
                    // Matching is by reference and stops at the first icon showing that buff.
                    if (icon.Buff == buff) {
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
            unit.Buffs.Changed -= onUnitBuffChanged;
        }


    }
}

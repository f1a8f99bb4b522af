/*
 * Stores a unit's combat stats and identity fields, filled from unit data by Unit.Initialize.
 * SetHp and SetMp clamp values as they are written. The unit's kind is read from the id prefix:
 * "m_" for monster, "p_" for player and "g_" for godhead, and a null id counts as none of them.
 */
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.Battle;

namespace Galletor.Hunter.Combat.Entities
{
    public class UnitPropertyCollection : MonoBehaviour
    {
        #region Methods

        public void SetHp(float value)
        {
            // Clamps into the range 0 to MaxHp: with MaxHp 100, SetHp(-20) stores 0 and SetHp(150)
            // stores 100.
            Hp = Mathf.Clamp(value, 0, MaxHp);
            if (Hp <= 0)
            {
                // Every call that leaves Hp at 0 sends OnUnitDead again. Only the removal of the
                // HUD bar is limited to once, by _hasDestoryUnit.
                SendMessage("OnUnitDead", SendMessageOptions.DontRequireReceiver);
                if(!_hasDestoryUnit)
                {
                    // Needs a "CombatLogPlayer" object in the scene. The bar to remove is looked
                    // up by unit id and type2.
                    GameObject.Find("CombatLogPlayer").GetComponent<CombatLogPlayer>().Hud.destoryUnitBar(Id,type2);
                    _hasDestoryUnit = true;
                }
            }

        }
        public void SetMp(float value)
        {
            // Clamped the same way, into the range 0 to MaxMp.
            Mp = Mathf.Clamp(value, 0, MaxMp);
        }



        #endregion

        #region Properties

        public int Camp;
        public float Hp;
        public string Id;
        public bool IsAlive
        {
            get
            {
                return Hp > 0;
            }
        }
        public bool IsMonster
        {
            get
            {
                return Id != null && Id.StartsWith("m_");
            }
        }

        public bool IsPlayer
        {
            get
            {
                return Id != null && Id.StartsWith("p_");
            }
        }
        public bool IsGodHead
        {
            get
            {
                return Id != null && Id.StartsWith("g_");
            }
        }
        public string LegionName;
        public int Level;
        public float MaxHp;
        public float MaxMp;
        public float Mp;
        public string Name;
        public Sex Sex;
        public int VipLevel;
        public string Icon;
        // type2 0:doubo 1: gold zhaogan 2:beizhaogan 3:boss    title : 称号 
        public int type2;
        public string title;
        /// <summary>
        /// Wing artifact id. Unit.Initialize rebuilds the wing only when this value changes.
        /// </summary>
        public int eternal;
        /// <summary>
        /// Weapon skin artifact id, used the same way for the weapon.
        /// </summary>
        public int likewise;
        public int mount; //坐骑

        /// <summary>
        /// Set once the HUD bar has been removed and never cleared here.
        /// </summary>
        private bool _hasDestoryUnit = false;

        #endregion
    }
}

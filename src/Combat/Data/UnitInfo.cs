/*
 * One combatant in a CombatLog's playerList, whose kind comes from its pid prefix: p_ is a player,
 * m_ a monster and g_ a god head. A null pid matches none of these. Mount values are compared
 * between logs to decide whether units are respawned.
 */
namespace Galletor.Hunter.Combat.Data
{
    public class UnitInfo
    {
        public int camp;
        public int hp;
        public int mhp;
        public int mp;
        public string name;
        public string type;
        public string pid;
        public int lv;
        public int viplv;
        public string icon;
        public string sociatyName;
        public int likewise;
        public int eternal;
        public int weaponId;
        public int mount;
        public int sex;
        public int type2;
        public string title;

        public bool IsMonster{
            get{
                return null != pid && pid.StartsWith ("m_");
            }
        }
        public bool IsPlayer{
            get{
                return null != pid && pid.StartsWith ("p_");
            }
        }
        public bool IsGodHead{
            get{
                return null != pid && pid.StartsWith ("g_");
            }
        }
    }
}

/*
 * Result of a tower challenge: the combat record plus the damage dealt.
 */
using Galletor.Hunter.Combat.Data;

namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// 挑战试炼塔的结果(Tower.fight): 战斗记录和造成的伤害
    /// </summary>
    public class TowerFightVO
    {
        public CombatLog fightResult;
        public int damage;
    }
}

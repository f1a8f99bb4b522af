/*
 * One tower damage ranking entry: a player name and damage.
 */
namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// 试炼塔一层的伤害排行的一项
    /// </summary>
    public class TowerRankVO
    {
        public string name;
        public int damage;
    }
}

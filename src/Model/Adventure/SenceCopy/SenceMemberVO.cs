/*
 * Holds display data for one team member; it carries no behavior.
 */
namespace Galletor.Hunter.Model.Adventure.SenceCopy
{
    /// <summary>
    /// 副本队伍的一名队员
    /// </summary>
    public class SenceMemberVO
    {
        public string name;
        public int lv;
        public int viplv;
        public long fightVal;
    }
}

/*
 * Holds one scene's entry level, description, NPC, scene id, reset cost and reset count.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class SenceVO
    {
        public int sid;
        public string name;
        public int level_in;
        public string desc;
        public int npc_id;
        public string scene_id;
        public int reset_cost;
        public int reset_num;
        public SenceVO() { }
    }
}

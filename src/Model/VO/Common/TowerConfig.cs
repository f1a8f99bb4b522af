/*
 * Holds one tower level row; pre_id and next_id refer to other rows, alongside NPC, item, gold,
 * diamond and exp fields.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class TowerConfig
    {
        public int id;
        public int pre_id;
        public int next_id;
        public int level;
        public int npc_id;
        public int damage_desc;
        public string item;
        public int gold;
        public int diamond;
        public int exp;
        public TowerConfig() {}
    }
}

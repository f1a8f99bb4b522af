/*
 * Holds one VIP scene entry: vip_lv, scene icon and id, NPC id kept as a string, a limit count and
 * a drop id.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class VipSenceVO
    {
        public int sid;
        public int vip_lv;
        public string name;
        public string scene_icon;
        public string scene_id;
        public string npc_id;
        public int limit_num;
        public string drop_id;//掉落库id
        public VipSenceVO() { }
    }
}

/*
 * Holds one scene-copy entry as plain fields: its scene, level and time limits, monsters, power,
 * player count, and gold, experience and item rewards.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class SenceCopyConfig
    {
        public int sid;
        public string name;
        public string scene_id;
        public int limit_level;
        public int limit_time;
        public string monster_id;
        public int power;
        public int player_num;
        public int rew_gold;
        public int rew_exp;
        public string rew_item;
        public SenceCopyConfig() { }
    }
}

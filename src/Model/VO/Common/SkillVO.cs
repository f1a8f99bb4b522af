/*
 * Holds one skill's config row, where next_id and pre_skill_id refer to other skill ids.
 * UserVO.MilitaryPower adds fight_score for each owned skill, but only when that score is
 * positive.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class SkillVO
    {
        public int id;
        public int next_id;
        public int ini_id;      //初始创建等级
        public int type;
        public int cooldown;
        public int quality;
        public int pre_skill_id;
        public string name;
        public int unlock;      //人物解锁等级
        public int level;       //本身技能等级
        public int levelup_misc;
        public int levelup_gold;
        public string icon;
        public int cost_mp;
        public string item_num;     //1,2;11,4   物品类型1：技能书，11：碎片  材料id ，需求材料数
        public string desc;
        public int fight_score;//战力点数
        public SkillVO() {}
    }
}

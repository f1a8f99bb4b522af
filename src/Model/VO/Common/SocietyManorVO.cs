/*
 * Holds one manor copy's data per guild level as plain fields: scene, experience, gold and item
 * rewards, and an x, y position.
 */
using System;

namespace Galletor.Hunter.Model.VO.Common
{
    public class SocietyManorVO
    {
        //各种等级的家园副本信息，主要用于显示信息
        public int sid;
        public String name;
        public String scene_id;
        public int lv;//帮派等级
        public int rew_exp;
        public int rew_gold;
        public String rew_item;
        public int x;
        public int y;
        public SocietyManorVO() { }
    }
}

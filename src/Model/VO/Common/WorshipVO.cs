/*
 * Holds the profile shown for a worship target: identity, guild, level and VIP level, plus the
 * values grouped under the inline headings. worship and star are unsigned, while uid and score are
 * long.
 */
using System;

namespace Galletor.Hunter.Model.VO.Common
{
    public class WorshipVO
    {
        //瞻仰对象数据
        //瞻仰对象基本信息
        public long uid;
        public String name;
        public string sociatyName;
        public int lv;
        public int viplv;
        public uint worship;
        //瞻仰对象经脉信息
        public int eternal;
        public int mount;
        public int likewise;
        //瞻仰对象俸禄信息
        public long score;
        //瞻仰对象星耀石信息
        public int godlv; //瞻仰对象星耀石patron等级
        public uint star;//瞻仰对象星耀石  当前膜拜值
        public int godheadini_id;//瞻仰对象星耀石  皮肤id
        public WorshipVO() { }
    }
}

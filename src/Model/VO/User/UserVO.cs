/*
 * Holds the logged-in player's stats, currencies, guild and progress fields. MilitaryPower derives
 * a combat rating from the stat fields plus the fight_score of each owned skill, looked up through
 * StaticHttpData on every read.
 */
using System;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.VO.User
{
    public class UserVO 
    {
        public string uid;
        public string name;
        public int lv;
        public long exp;
        public int career;
        public int hp;
        public int mp;
        public int attack;
        public int armor;
        public int hit;
        public int dodge;
        public int crit;
        public int uncrit;
        public int[] skills;
        public double spoints;
        public int spoints_ct;
        public long gold;
        public int viplv;
        public int diamond;
        public int likewise;
        public int mount;
        public int eternal;
        public int regct;
        public int credit;
        public int smelting;
        public int sign;
        public int sex;
        public long teamId;
        public int mailNum;
        public int currStage;//当前开启的期数
        public int newHand;//新手指导记录数据，默认为0，其他数据为从左向右开启数据
        public int vipPoint;//vip点数
        public int joinTime;//加入帮派时间
        public long sociatyId;//帮派ID
        public String sociatyName;//帮派名字
        public int continueDays;//签到天数
        public int currTitle;//当前称谓
        public int recharge; // 充值数额
        //点化
        public int likewiseEvil;
        public int eternalEvil;
        public int mountEvil;
        //累计耕耘值
        public int likewisePlough;
        public int eternalPlough;
        public int mountPlough;
        //xx成数
        public int EquipUpGift;
        public int likewiseGift;
        public int eternalGift;
        public int mountGift;
        public int diamondGift;
        public int dragonGift;
        public int contribution;
        public int totalContribution;
        //java统计方法
        //战斗力 = 生命*0.3 + 魔法值 + 物攻攻*15+ 物攻防*15 + 命中*1 + 闪避*10 + 暴击*2 + 韧性*1 +  技能战力总和;
        public int MilitaryPower
        {
            get
            {
                int skillFightScore = 0;
                // skills must be non-null before MilitaryPower is read, and an empty array adds
                // nothing. Each id is resolved through GetSkill on every read; no total is cached.
                foreach (int id in this.skills)
                {
                    SkillVO skill = Singleton<StaticHttpData>.Instance.GetSkill(id);
                    // Skills whose fight_score is zero or negative are skipped, so they never
                    // lower the total.
                    if (skill.fight_score > 0)
                    {
                        skillFightScore += skill.fight_score;
                    }
                }
                // Example: hp 1000, mp 200, attack 50, armor 40, hit 30, dodge 20, crit 10, uncrit
                // 5 and a skill total of 100 give 300+200+750+600+30+200+20+5+100 = 2205. The sum
                // is computed in float.
                float ret = hp * 0.3f + mp + attack * 15 + armor * 15 + hit + dodge * 10 + crit * 2 + uncrit + skillFightScore;
                // The cast truncates toward zero, so hp 1001 contributes 300.3 and the .3 is
                // dropped.
                return (int)ret;
            }
        }
    }
}

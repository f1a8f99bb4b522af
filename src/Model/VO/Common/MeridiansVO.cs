using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 经脉配置数据
    /// </summary>
    public class MeridiansVO
    {
        /// <summary>
        /// 经脉ID
        /// </summary>
        public int sid;
        /// <summary>
        /// 下个经脉
        /// </summary>
        public int next_id;
        /// <summary>
        /// 名称
        /// </summary>
        public string name;
        /// <summary>
        /// 穴位
        /// </summary>
        public string acupoint_id;
        /// <summary>
        /// 属性
        /// </summary>
        public string attribute;
    }


    /// <summary>
    /// 穴位
    /// </summary>
    public class AcupointVO
    {
        /// <summary>
        /// 经脉ID
        /// </summary>
        public int sid;

        /// <summary>
        /// 下个经脉
        /// </summary>
        public int next_id;

        /// <summary>
        /// 名称
        /// </summary>
        public string name;

        /// <summary>
        /// 解锁等级
        /// </summary>
        public int unlock;

        /// <summary>
        /// 消耗道具数量
        /// </summary>
        public int cop_num;

        /// <summary>
        /// 开启几率
        /// </summary>
        public int chance;

        /// <summary>
        /// HP
        /// </summary>
        public int hp;

        /// <summary>
        /// MP
        /// </summary>
        public int mp;

        /// <summary>
        /// 攻击
        /// </summary>
        public int attack;

        /// <summary>
        /// 防御
        /// </summary>
        public int armor;

        /// <summary>
        /// 命中
        /// </summary>
        public int hit;

        /// <summary>
        /// 闪避
        /// </summary>
        public int dodge;

        /// <summary>
        /// 暴击
        /// </summary>
        public int crit;

        /// <summary>
        /// 抗暴
        /// </summary>
        public int uncrit;

        /// <summary>
        /// 绝技攻击
        /// </summary>
        public int holyAttack; 

        /// <summary>
        /// 经脉背景在x轴的位置
        /// </summary>
        public int x;

        /// <summary>
        /// 经脉背景在y轴的位置
        /// </summary>
        public int y;

        /// <summary>
        /// 经脉背景在z轴的位置
        /// </summary>
        public int z;

        /// <summary>
        /// holyAttack and the x, y, z positions do not count toward MilitaryPower.
        /// </summary>
        public int MilitaryPower
        {
            get
            {
                // Example: hp 100, mp 100, attack 10, hit 10 gives 50+50+30+3 = 133. Truncation
                // drops fractions, so hit 1 and dodge 1 give 0.3+0.2 = 0.5, then 0.
                double power = hp * 0.5 + mp * 0.5 + attack * 3 + armor * 3 + hit * 0.3 + dodge * 0.2 +
       crit * 1.2 + uncrit * 1.2;
                return (int)power;
            }
        }
    }
}

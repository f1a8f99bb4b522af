namespace Galletor.Hunter.Model.VO.Common
{
    public class GemVO
    {
        /// <summary>
        /// 配置ID
        /// </summary>
        public int sid;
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
        /// 附加技能
        /// </summary>
        public int skill_id;

        public int power
        {
            get
            {
                // Integer weights, so nothing is truncated. For example, attack 10 and crit 2 give
                // 50+50 = 100. These weights differ from the MilitaryPower formulas.
                return hp + mp + attack * 5 + armor * 5 + hit * 20 + dodge * 20 + crit * 25 + uncrit * 25;
            }
        }
    }
}

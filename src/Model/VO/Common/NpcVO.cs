namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 怪物配置数据
    /// </summary>
    public class NpcVO
    {
        /// <summary>
        /// NPCid
        /// </summary>
        public int npc_id;
        /// <summary>
        /// 等级
        /// </summary>
        public int lv;
        /// <summary>
        /// 怪物名称
        /// </summary>
        public string name;
        /// <summary>
        /// 模型id
        /// </summary>
        public string model;
        /// <summary>
        /// 图标
        /// </summary>
        public string icon;
        /// <summary>
        /// 怪物title
        /// </summary>
        public string title;
        /// <summary>
        /// 怪物类型（普通，精英，boss）
        /// </summary>
        public int type;
        /// <summary>
        /// 怪物类型（战斗，商人）
        /// </summary>
        public int type2;
        /// <summary>
        /// 经验
        /// </summary>
        public int exp;
        /// <summary>
        /// 金币
        /// </summary>
        public int gold;
        /// <summary>
        /// 生命
        /// </summary>
        public int hp;
        /// <summary>
        /// 法力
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
        /// 怪物技能1
        /// </summary>
        public int skill1;
        /// <summary>
        /// 怪物技能2
        /// </summary>
        public int skill2;
        /// <summary>
        /// 怪物技能3
        /// </summary>
        public int skill3;
        /// <summary>
        /// 怪物技能4
        /// </summary>
        public int skill4;
        /// <summary>
        /// 物品掉落
        /// </summary>
        public int cdrop;
        /// <summary>
        /// 对话
        /// </summary>
        public int talk;

        /// <summary>
        /// Read-only alias that returns npc_id unchanged.
        /// </summary>
        public int npcId
        {
            get { return this.npc_id; }
        }
    }
}

using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 任务配置数据
    /// </summary>
    public class QuestVO
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public int id;
        /// <summary>
        /// 后续任务
        /// </summary>
        public int next_id;
        /// <summary>
        /// 名称
        /// </summary>
        public string name;
        /// <summary>
        /// 开放等级
        /// </summary>
        public int level;
        /// <summary>
        /// 类型
        /// </summary>
        public int type;
        public string parameter;
        /// <summary>
        /// 事件值
        /// </summary>
        public int value;
        /// <summary>
        /// 获得钻石
        /// </summary>
        public int diamond;
        /// <summary>
        /// 获得金币
        /// </summary>
        public int gold;
        /// <summary>
        /// 经验
        /// </summary>
        public int exp;
        /// <summary>
        /// 物品
        /// </summary>
        public string item;
    }
}

using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 装备配置数据
    /// </summary>
    public class EquipVO
    {
        /// <summary>
        /// 物品ID
        /// </summary>
        public int item_id;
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
        /// 装备物品
        /// </summary>
        private ItemVO _itemVO;

        /// <summary>
        /// 物品ID
        /// </summary>
        public int Id
        {
            get { return item_id; }
        }
        /// <summary>
        /// 装备物品
        /// </summary>
        public ItemVO ItemVO
        {
            get
            {
                // Caches only a non-null lookup. A null result is looked up again on the next
                // access.
                if (_itemVO == null)
                {
                    _itemVO = Singleton<StaticHttpData>.Instance.GetItem(item_id);
                }
                return _itemVO;
            }
        }

        /// <summary>
        /// 解析装备
        /// </summary>
        public static EquipVO Parse(ItemVO itemVO)
        {
            // itemVO must be non-null and its sid numeric. Returns null when no equipment config
            // exists. Otherwise it presets _itemVO on the returned object, so ItemVO skips the
            // lookup.
            EquipVO vo = Singleton<StaticHttpData>.Instance.GetEquip(itemVO.itemId);
            if (vo != null)
            {
                vo._itemVO = itemVO;
            }

            return vo;
        }


    }
}

/*
 * Singleton dialog controller for the item popup. Its body only defines string names for the
 * popup's buttons, grouped by popup kind, and the PropsButton enum listing the popup modes.
 */
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.View.Props;

namespace Galletor.Hunter.Controller.Props
{
    public class PropsController : DialogBaseController<PropsView>
    {
        /// <summary>
        /// 背包与仓库按钮
        /// </summary>
        public class PackageBtnName
        {
            public const string Equip_Btn = "equip_Btn";
            public const string Melt_Btn = "melt_btn"; 

        }
        /// <summary>
        /// 装备的购买按钮
        /// </summary>
        public class EquipBuyBtnName
        {
            public const string Buy_Btn = "buy_Btn";
        }
        /// <summary>
        /// 拥有装备信息按钮
        /// </summary>
        public class AttrUserBtnName
        {
            public const string Forge_Btn = "forge_Btn";
            public const string Disboard_Btn = "disboard_Btn";
            public const string Change_Btn = "change_Btn";
        }
        /// <summary>
        /// 材料按钮控制
        /// </summary>
        public class MaterialBtnName
        {
            /// <summary>
            /// The groups share values: sell_btn appears here and in UseItemBtnName, and buy_Btn
            /// appears in both EquipBuyBtnName and ItemBuyBtnName. A name alone therefore does not
            /// tell which popup a button belongs to.
            /// </summary>
            public const string Sell_Btn = "sell_btn";
            public const string Close_Btn = "close_btn";
        }
        /// <summary>
        /// 道具按钮
        /// </summary>
        public class UseItemBtnName
        {
            public const string Sell_Btn = "sell_btn";
            public const string Use_Btn = "use_btn";
        }
        /// <summary>
        /// 全部使用的按钮
        /// </summary>
        public class AllUseItemName
        {
            /// <summary>
            /// The single-use name here is uses_btn, which differs from use_btn in UseItemBtnName.
            /// </summary>
            public const string Use_Btn = "uses_btn";
            public const string AllUse_Btn = "alluse_btn";
        }
        /// <summary>
        /// 物品购买按钮
        /// </summary>
        public class ItemBuyBtnName
        {
            public const string Buy_Btn = "buy_Btn";
        }
        /// <summary>
        /// 弹窗按钮
        /// </summary>
        public enum PropsButton
        {
            /// <summary>
            /// NullBtn comes first and so has value 0, the enum's default. The other members take
            /// consecutive values in declaration order, so reordering them changes their numbers.
            /// </summary>
            NullBtn,
            //背包按钮
            Package,
            /// <summary>
            /// 购买装备
            /// </summary>
            EquipBuy,
            /// <summary>
            /// 拥有装备属性
            /// </summary>
            AttrUser,
            /// <summary>
            /// 玩家拥有的物品查看
            /// </summary>
            material,
            /// <summary>
            /// 物品使用,装备礼包等使用
            /// </summary>
            useItem,
            /// <summary>
            /// 礼包使用
            /// </summary>
            alluseItem,
            /// <summary>
            /// 宝石组合
            /// </summary>
            useandbuy,
            /// <summary>
            /// 物品购买，应该说金币购买
            /// </summary>
            ItemBuy,
            /// <summary>
            /// 上帝力量查看
            /// </summary>
            GodHeadAttrUser,
            /// <summary>
            /// 上帝之力的背包
            /// </summary>
            GodHeadPackage
        }
        /// <summary>
        /// Created once, when the class is first used.
        /// </summary>
        private static readonly PropsController mInstance = new PropsController();
        public static PropsController Instance
        {
            get { return mInstance; }
        }
    }
}

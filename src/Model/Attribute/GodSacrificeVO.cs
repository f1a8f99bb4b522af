using System;

namespace Galletor.Hunter.Model.Attribute
{
    /// <summary>
    /// One decomposition entry. next_id refers to the entry for the next level.
    /// </summary>
    public class GodSacrificeVO
    {

        /// <summary>
        /// 分解ID
        /// </summary>

        public int id;
        /// <summary>
        ///
        ///  下一级等级
        /// </summary>
        public int next_id;
        /// <summary>
        /// 分解名称
        /// </summary>
        public string name;
        /// <summary>
        /// 获得等级
        /// </summary>
        public int lv;
        /// <summary>
        /// 获得经验
        /// </summary>
        public int exp;
        /// <summary>
        /// 类型
        /// </summary>
        public int data_type;
        /// <summary>
        /// 描述
        /// </summary>
        public string desc;
    }
}

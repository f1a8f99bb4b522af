namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// For one type and sub_type pair, holds one value per grade from S to D.
    /// </summary>
    public class DevelopScoreVO
    {
        /// <summary>
        /// 配置ID
        /// </summary>
        public int sid;
        /// <summary>
        /// 类型
        /// </summary>
        public int type;
        /// <summary>
        /// 子类型
        /// </summary>
        public int sub_type;
        /// <summary>
        /// S
        /// </summary>
        public int s;
        /// <summary>
        /// A
        /// </summary>
        public int a;
        /// <summary>
        /// B
        /// </summary>
        public int b;
        /// <summary>
        /// C
        /// </summary>
        public int c;
        /// <summary>
        /// D
        /// </summary>
        public int d;
    }
}

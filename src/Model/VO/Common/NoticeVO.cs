namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// type separates notice kinds, and desc holds the notice text.
    /// </summary>
    public class NoticeVO
    {
        /// <summary>
        /// 配置ID
        /// </summary>
        public int id;
        /// <summary>
        /// 配置类型
        /// </summary>
        public int type;
        /// <summary>
        /// 公告内容
        /// </summary>
        public string desc;
    }
}

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 膜拜排行的种类, 以名字发给服务器(Ranking.main 的 type)
    /// </summary>
    public enum WorshipType
    {
        /// <summary>
        /// Sent by name, so renaming a member changes the server request.
        /// </summary>
        none,
        lv,
        fight,
        likewise,
        eternal,
        mount,
        godhead
    }
}

namespace Galletor.Hunter.Controller.Attribute
{
    /// <summary>
    /// 属性界面的分页(即页签序号): 人物属性, 三种神器(坐骑/神翼/永恒), 神格
    /// </summary>
    public enum ArtifactType
    {
        user = 0,
        mount = 1,
        likewise = 2,
        eternal = 3,
        godhead = 4,
        /// <summary>人物属性页</summary>
        Attribute = user
    }
}

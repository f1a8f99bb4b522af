namespace Galletor.Hunter.Framework.FSM
{
    /// <summary>
    /// 状态机的一个状态；界面代码只在 using 别名里提到它，没有用到它的成员
    /// </summary>
    public class ZarState
    {
    }
}

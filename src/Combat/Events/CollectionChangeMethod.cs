namespace Galletor.Hunter.Combat.Events
{
    /// <summary>
    /// 集合的变化: 加入或移除
    /// </summary>
    public enum CollectionChangeMethod
    {
        Add,
        Remove
    }
}

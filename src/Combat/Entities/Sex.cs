namespace Galletor.Hunter.Combat.Entities
{
    /// <summary>
    /// 性别(职业): 1男 2女 3男剑
    /// </summary>
    public enum Sex
    {
        /// <summary>
        /// Cast from UnitInfo.sex. Map skips 0, which has no member.
        /// </summary>
        Man = 1,
        Woman = 2,
        Barbarian = 3
    }
}

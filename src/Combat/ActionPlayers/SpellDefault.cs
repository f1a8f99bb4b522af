/*
 * Builds a weapon effect name from a sex index and a weapon quality.
 */
namespace Galletor.Hunter.Combat.ActionPlayers
{
    /// <summary>
    /// 普通攻击的默认技能特效：按职业（性别）和武器品质
    /// </summary>
    public class SpellDefault
    {
        private static readonly string[] SexNames = { "man", "man", "woman", "barbarian" };

        /// <summary>
        /// 特效名（VFX/ 下），如 man_atk3
        /// </summary>
        public static string GetWeaponEffect(int sex, int quality)
        {
            // An index outside 0..3, such as -1 or 7, falls back to "man"; sex 2 with quality 3
            // gives "woman_atk3".
            string name = sex >= 0 && sex < SexNames.Length ? SexNames[sex] : SexNames[1];
            return string.Format("{0}_atk{1}", name, quality);
        }
    }
}

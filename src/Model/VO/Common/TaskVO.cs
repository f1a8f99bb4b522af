/*
 * Holds one task row as a partial class, so other partial declarations may add members. The shown
 * fields are all plain values, including nextid.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public partial class TaskVO
    {
        public int id;
        public int type;
        public string name;
        public int subtype;
        public int value;
        public int level;
        public int diamond;
        public int gold;
        public int exp;
        public string item;
        public int nextid;
        public int show_pace;
        public int prestige;

        public int smelting;
    }
}

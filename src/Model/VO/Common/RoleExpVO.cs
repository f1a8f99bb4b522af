/*
 * Pairs a role level with an experience value as a plain record.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class RoleExpVO
    {
        public int lv;
        public double exp;
        public RoleExpVO() { }
    }
}

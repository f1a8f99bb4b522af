/*
 * Pairs a system name with its unlock_lv, keyed by id, as a plain record.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class UnlockSystemVO
    {
        /// <summary>
        /// unlock.xls表id
        /// </summary>
        public int id;
        public int unlock_lv;
        public string system;
        public UnlockSystemVO() { }
    }
}

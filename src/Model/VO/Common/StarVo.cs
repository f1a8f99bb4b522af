/*
 * Holds one star entry's level, quality, star, items, num, gold and chance as a plain record.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class StarVo
    {
        public int id;
        public int level;
        public int quality;
        public int star;
        public int items;
        public int num;
        public int gold;
        public int chance;
        public StarVo() 
        {
        
        }
    }
}

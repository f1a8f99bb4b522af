/*
 * Holds one title row: its names and description plus hp, mp, attack, armor, hit, dodge, crit and
 * uncrit values.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class TitleVo
    {
        public int id;
        public string name;
        public string title;
        public string desc;
        public int hp;
        public int mp;
        public int attack;
        public int armor;
        public int hit;
        public int dodge;
        public int crit;
        public int uncrit;
        public TitleVo() 
        { 
        
        }
    }
}

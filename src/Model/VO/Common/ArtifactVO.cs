/*
 * Artifact configuration row holding level links, costs and stat values; only MilitaryPower
 * computes anything from it.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class ArtifactVO
    {
        public int sid;
        public int type;
        public int next_id;
        public int level;
        public string name;
        public int model;
        public string title;
        public int diamond;
        public int schedule_min;
        public int schedule_max;
        public int chance;
        public int item_id;
        public int item2_id;
        public int item_num;
        public int cop_num;
        public int hp;
        public int mp;
        public int attack;
        public int armor;
        public int hit;
        public int dodge;
        public int crit;
        public int uncrit;
        public int plough_id;
        public int plough_num;
        public int evil_num;
        public int skill_id;

        /// <summary>
        /// Uses the same weights as GodHeadInfo.MilitaryPower but computes in double, then
        /// truncates. Example: hp 100 and attack 10 give 30 + 150 = 180.
        /// </summary>
        public int MilitaryPower
        {
            get
            {
                double power = hp * 0.3 + mp + attack * 15 + armor * 15 + hit + dodge * 10 +
                               crit * 2 + uncrit;
                return (int)power;
            }
        }



      
    }
}

/*
 * One VIP level's limits and bonuses, held in public fields; only vip_dungeon derives a value from
 * them.
 */
using System;

namespace Galletor.Hunter.Model.Vip
{

    public class VIPVo
    {
        public int vip;
        public int recharge;
        public int RMB;
        public int search_time;
        public int quick_fight_num;
        public string exp_add;
        public int unlimited_quick_num;
        public int boss_quick_num;
        public int resign_num;
        public string open_slot_add;
        public int horn_num;
        public int vip_dungeon_1;
        public int vip_dungeon_2;
        public int vip_dungeon_3;
        public int vip_dungeon_4;
        public int Refresh_shop;
        public string gift;
        //VIP可额外快速扫荡日常副本次数
        public  Int32 vipscene_quick_num;

        /// <summary>
        /// Sums the four vip_dungeon counts. Example: 1, 2, 0 and 3 give 6.
        /// </summary>
        public int vip_dungeon
        {
            get { return vip_dungeon_1 + vip_dungeon_2 + vip_dungeon_3 + vip_dungeon_4; } 
        } 

        public string item;
    }



}

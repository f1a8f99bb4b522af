/*
 * Holds a world boss's id, NPC, package id, and start and end times kept as strings.
 */
using System;

namespace Galletor.Hunter.Model.VO.Common
{
    public class WorldBossVO
    {
        public int id;
        public int npc_id;
        public String package_id;
        public String start_time;
        public String end_time;
        public WorldBossVO() { }
    }
}

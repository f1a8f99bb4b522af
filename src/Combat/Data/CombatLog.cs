/*
 * One fight's result as deserialized by Json.NET: stage, current unit id, participants, ordered
 * action rounds, rewards and task progress. The two computed flags are JsonIgnore, and IsWin holds
 * only when win equals 1.
 */
using Newtonsoft.Json;
using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.Combat.Data
{
    public class CombatLog
    {
        public int completeTaskId;
        public int currTaskId;
        public int killMonsterNum;
        public int nextTaskId;
        public string[] taskBekilled;
        public int win;

        public UnitInfo[] playerList;
        public RewardInfo taskAward;
        public RewardInfo award;
        public int stageId;
        public string currId;
        public ActionInfo[] rounds;
        public PackageChangeVO packageChange;
        public string senceName;

        [JsonIgnore]
        public bool HasCompleteTask
        {
            get { return completeTaskId > 0; }
        }

        [JsonIgnore]
        public bool IsWin
        {
            get { return win == 1; }
        }
    }
}

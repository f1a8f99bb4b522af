/*
 * Nested enums that give names to the integer codes in task table fields.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 任务表的 type、subtype 和 show_pace 的取值
    /// </summary>
    public partial class TaskVO
    {
        /// <summary>任务种类(type)</summary>
        public enum TaskType
        {
            /// <summary>日常(活跃)任务</summary>
            ActiveTask = 1
        }

        /// <summary>日常任务的 subtype: 决定"前往"打开的界面</summary>
        public enum TaskActiveSubtype
        {
            /// <summary>
            /// Starts at 1 and each later member counts up by one, so copy is 2 and equip is 19;
            /// inserting a member shifts every later value away from the table's subtype numbers.
            /// </summary>
            drops = 1,
            copy,
            chiefEnemy,
            Forge,
            bag,
            Weapon,
            question,
            selfchiefEnemy,
            challenge,
            roads,
            RC,
            KT,
            JqboLevel,
            Marked,
            Tuozhan,
            Yaosh,
            Godly,
            vip,
            equip
        }

        /// <summary>成就任务的 subtype: 金币、钻石成就的进度取玩家当前数量</summary>
        public enum TaskAchievementSubtype
        {
            Gold = 1,
            Diamond = 2
        }

        /// <summary>是否显示任务进度(show_pace)</summary>
        public enum TaskShowPace
        {
            /// <summary>
            /// 0 and 1 match the show_pace flag; any other value has no name.
            /// </summary>
            NotShowPace = 0,
            ShowPace = 1
        }
    }
}

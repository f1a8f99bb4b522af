/*
 * Task screen built from the TaskView prefab, exposing the daily and achievement tab buttons, the
 * task grid and a task list for other code to fill.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Task
{
    [RequirePrefab("GUI/Task/TaskView")]
    public class TaskView : SceneBase
    {
        public Button dailyTaskBtn;
        public Button achievementTaskBtn;
        public GameObject taskGrid;
        public Text icon;
        public List<TaskVO> tasks = new List<TaskVO>();

        protected override void Awake()
        {
            base.Awake();
            // Looks up both tab buttons by their prefab path, replacing any references assigned in
            // the inspector.
            dailyTaskBtn = transform.Find("TaskPanel/TopBtn/BtnMask/BtnRect/Grid/DailyTaskBtn").GetComponent<Button>();
            achievementTaskBtn = transform.Find("TaskPanel/TopBtn/BtnMask/BtnRect/Grid/AchievementTaskBtn").GetComponent<Button>();
        }
    }
}

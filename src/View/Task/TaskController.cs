/*
 * Runs the two-tab task screen, with a daily tab and an achievement tab. Show, ShowDaily and
 * ShowAchievement reset the shared lists, clear the grid and rebind the tab buttons. Each then
 * calls updateTaskData, which asks the server for the assignment list, filters and sorts it into
 * dailyList and achieveList, and only then invokes a callback that renders one tab. Rendering
 * builds one row per TaskInfo from a prefab, joins it to the static TaskVO with the same id, and
 * sets progress text, button state and reward icons. Claiming a reward posts drawAward, updates
 * the Daily and Achievement flags, shows a dialog, then fetches and renders the same tab again;
 * those flags push red-dot notices through ShowIconTipsController, which Init wires up.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Component.FreeMainCity;
using Galletor.Hunter.Component.Item;
using Galletor.Hunter.Component.VIPPlatform;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Activity;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Singleton;
using Galletor.Hunter.Singleton.FreeMainCity;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.AwaitPlatform;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.View.Task;

namespace Galletor.Hunter.View.Task
{
    public class TaskController : BasicSceneController<TaskView>
    {
        /// <summary>
        /// Server-side state of one task row: id matches TaskVO.id, status is compared with
        /// TaskPrizeType values (and with the literal 3), and number is the raw progress count. It
        /// is a struct, so sorting and foreach work on copies.
        /// </summary>
        struct TaskInfo
        {
            public int id;
            public int status;
            public long number;//进度数
        }
        /// <summary>
        /// Filled only inside the updateTaskData response handler and read by ShowDailyTaskList;
        /// its order comes from SortTaskList.
        /// </summary>
        private List<TaskInfo> dailyList = new List<TaskInfo>();
        /// <summary>
        /// Achievement rows to render, holding at most one entry per TaskVO subtype because of
        /// achieveSubTypeList.
        /// </summary>
        private List<TaskInfo> achieveList = new List<TaskInfo>();
        /// <summary>
        /// Runs parallel to achieveList: each accepted achievement adds its subtype here, and later
        /// entries with a subtype already listed are skipped.
        /// </summary>
        private List<int> achieveSubTypeList = new List<int>();

        /// <summary>
        /// Full entry point: sets the HUD to player bar, top buttons and bottom bar with a Back
        /// button, then resets and opens the daily tab like ShowDaily.
        /// </summary>
        public override void Show()
        {
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom, HUDViewTopsButtonState.Back);
            // These lists are cleared again in updateTaskData; clearing here too means they stay
            // empty until the server answers.
            dailyList.Clear();
            achieveList.Clear();
            achieveSubTypeList.Clear();
            
            // Removes rows from any earlier opening so stale rows are not shown while the request
            // is pending.
            DisplayUtils.DestoryAllChildren(View.taskGrid.transform);
            View.Show();
            View.tasks = Singleton<StaticHttpData>.Instance.GetAllTasks();
            // Listeners are removed before adding, so repeated Show calls don't stack handlers;
            // without this, one tab click would render the list several times.
            View.dailyTaskBtn.onClick.RemoveAllListeners();
            View.dailyTaskBtn.onClick.AddListener(ShowDailyTaskList);
            View.achievementTaskBtn.onClick.RemoveAllListeners();
            View.achievementTaskBtn.onClick.AddListener(ShowAchievementTaskList);
            //默认打开日常任务界面
            updateTaskData(ShowDailyTaskList);
        }

        /// <summary>
        /// Same reset and data load as Show, but leaves the HUD state unchanged.
        /// </summary>
        public void ShowDaily()
        {
            dailyList.Clear();
            achieveList.Clear();
            achieveSubTypeList.Clear();
            DisplayUtils.DestoryAllChildren(View.taskGrid.transform);
            View.Show();
            View.tasks = Singleton<StaticHttpData>.Instance.GetAllTasks();
            View.dailyTaskBtn.onClick.RemoveAllListeners();
            View.dailyTaskBtn.onClick.AddListener(ShowDailyTaskList);
            View.achievementTaskBtn.onClick.RemoveAllListeners();
            View.achievementTaskBtn.onClick.AddListener(ShowAchievementTaskList);
            //默认打开日常任务界面
            updateTaskData(ShowDailyTaskList);
        }

        /// <summary>
        /// Same reset as ShowDaily, but the achievement tab is rendered once the data arrives.
        /// </summary>
        public void ShowAchievement()
        {
            dailyList.Clear();
            achieveList.Clear();
            achieveSubTypeList.Clear();
            DisplayUtils.DestoryAllChildren(View.taskGrid.transform);
            View.Show();
            View.tasks = Singleton<StaticHttpData>.Instance.GetAllTasks();
            View.dailyTaskBtn.onClick.RemoveAllListeners();
            View.dailyTaskBtn.onClick.AddListener(ShowDailyTaskList);
            View.achievementTaskBtn.onClick.RemoveAllListeners();
            View.achievementTaskBtn.onClick.AddListener(ShowAchievementTaskList);
            // The callback passed here decides which tab is drawn after the response.
            updateTaskData(ShowAchievementTaskList);
        }

        /// <summary>
        /// Works asynchronously: the lists are cleared now but filled only inside the response
        /// delegate, so callers must render through callback; code that reads the lists before the
        /// response sees them empty.
        /// </summary>
        public void updateTaskData(Action callback)
        {
            dailyList.Clear();
            achieveList.Clear();
            achieveSubTypeList.Clear();
            // Static task config, searched by id for each server entry.
            List<TaskVO> taskVOList = Singleton<StaticHttpData>.Instance.GetAllTasks();
            HTTP.JsonAct("?act=Assignment.getassignmentList", null, delegate(GameResponse ret)
            {
                // dailyList in the response is a dictionary keyed by task id as a string, and each
                // value may carry number and status fields.
                foreach (KeyValuePair<string, JsonData> item in ret.data["dailyList"].asDict())
                {
                    // Convert.ToInt32 throws a FormatException for a key that is not numeric.
                    int nTaskId = System.Convert.ToInt32(item.Key);
                    //根据nTaskId判断当前需要显示的日常任务
                    TaskVO taskVo = taskVOList.Find(s => s.id == nTaskId);
                    // Hides tasks above the player's level; for example, a player at level 10
                    // skips a task with level 12 but sees one with level 10.
                    if(Singleton<UserModel>.Instance.Level < taskVo.level)
                        continue;
                    TaskInfo dailyInfo = new TaskInfo();
                    dailyInfo.id = nTaskId;
                    // A missing number or status field leaves the default 0. A present field is
                    // turned into text with ToJson and then converted, so a JSON number 5 becomes
                    // 5.
                    JsonData jdnumber = item.Value["number"];
                    if (jdnumber != null)
                    {
                        dailyInfo.number = System.Convert.ToInt32(jdnumber.ToJson());
                    }
                    JsonData jdstatus = item.Value["status"];
                    if (jdstatus != null)
                    {
                        dailyInfo.status = System.Convert.ToInt32(jdstatus.ToJson());
                    }
                    dailyList.Add(dailyInfo);
                }
                // Achievements are parsed the same way, but pass two extra filters before they are
                // stored.
                foreach (KeyValuePair<string, JsonData> item in ret.data["achievementList"].asDict())
                {
                    int nTaskId = System.Convert.ToInt32(item.Key);
                    //根据nTaskId判断当前需要显示的成就任务
                    TaskVO taskVo = taskVOList.Find(s => s.id == nTaskId);
                    if (Singleton<UserModel>.Instance.Level < taskVo.level)
                        continue;
                    long number = 0;
                    int status = 0;
                    JsonData jdnumber = item.Value["number"];
                    if (jdnumber != null)
                    {
                        Debug.Log(item.Value["number"].ToJson());
                        // Parsed as 64-bit, since achievement progress such as gold totals can
                        // exceed the int range.
                        number = System.Convert.ToInt64(jdnumber.ToJson());
                    }
                    JsonData jdstatus = item.Value["status"];
                    if (jdstatus != null)
                    {
                        status = System.Convert.ToInt32(jdstatus.ToJson());
                    }
                    // Becomes taskVo.subtype at the end of the loop body, so each stored entry
                    // records its own subtype.
                    int subtype = -1;//判断是否为相同次级任务
                    // Only the first entry of each subtype, in dictionary order, that passes the
                    // filters is kept. This check comes before the status check, so a skipped
                    // completed task does not reserve its subtype.
                    if (achieveSubTypeList.Exists(s => s == taskVo.subtype))
                    {
                        //存在相同的次级任务，不重复显示
                        continue;
                    }
                    // A finished task (status 3) that has a follow-up (nextid not 0) is hidden so
                    // a later task in the chain can take the subtype slot. A finished last task
                    // with nextid 0 stays visible.
                    if(status == 3 && taskVo.nextid != 0)
                    {
                        //当前任务已完成，等待展示下一个任务
                        continue;
                    }
                    subtype = taskVo.subtype;

                    TaskInfo achieveInfo = new TaskInfo();
                    achieveInfo.id = nTaskId;
                    achieveInfo.number = number;
                    achieveInfo.status = status;
                    achieveList.Add(achieveInfo);
                    achieveSubTypeList.Add(subtype);
                }
                // Both lists are sorted only after both loops finish, just before rendering.
                dailyList.Sort(SortTaskList);
                achieveList.Sort(SortTaskList);
                // Runs inside the response handler, so no tab is drawn if the server never
                // answers.
                callback();
            });
        }

        /// <summary>
        /// Posts the task id and type to drawAward. The button is disabled and switched to the "has
        /// award" image right after the request is sent, so the pending claim cannot be tapped
        /// again.
        /// </summary>
        private void OnDailyGetTaskAward(TaskVO taskVo, UnityEngine.UI.Button taskBtn, UnityEngine.UI.Image imageBtn)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", taskVo.id);
            form.AddField("type", taskVo.type);
            HTTP.JsonAct("?act=Assignment.drawAward", form, delegate (GameResponse ret)
            {
                Debug.Log(ret.data.ToJson());
                // When the response carries an assignment block, its daily and achievement keys
                // update the flags on the static Instance (not on this object). Those setters
                // raise the red-dot notices; a missing key leaves its flag unchanged.
                if(ret.data["assignment"] != null)
                {
                    if (ret.data["assignment"]["daily"] != null )
                    {
                        TaskController.Instance.Daily = (bool)ret.data["assignment"]["daily"];
                    }
                    if (ret.data["assignment"]["achievement"] != null)
                    {
                        TaskController.Instance.Achievement = (bool)ret.data["assignment"]["achievement"];
                    }
                }
               
                // In the dialog's callback the award slides in as a top message and the daily list
                // is fetched and rebuilt. This replaces the locally disabled row with the server's
                // state.
                DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], Singleton<LanguageSystem>.Instance.getText("dialog", "award"), Singleton<LanguageSystem>.Instance.getText("common", "get item"), delegate
                {
                  
                    Singleton<TopMsgController>.Instance.ShowSlide(ret.data["award"]);
                    updateTaskData(ShowDailyTaskList);
                });
                
            });
            taskBtn.interactable = false;
            imageBtn.overrideSprite = Resources.Load("I18N/ZH_CN/Activity/HasAward-2", typeof(Sprite)) as Sprite;
            imageBtn.SetNativeSize();
        }

        /// <summary>
        /// Same claim flow as OnDailyGetTaskAward, but the refresh redraws the achievement tab and
        /// the response is not logged.
        /// </summary>
        private void OnAchievementGetTaskAward(TaskVO taskVo, UnityEngine.UI.Button taskBtn, UnityEngine.UI.Image imageBtn)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", taskVo.id);
            form.AddField("type", taskVo.type);
            HTTP.JsonAct("?act=Assignment.drawAward", form, delegate (GameResponse ret)
            {
                if (ret.data["assignment"] != null)
                {
                    if (ret.data["assignment"]["daily"] != null )
                    {
                        TaskController.Instance.Daily = (bool)ret.data["assignment"]["daily"];
                    }
                    if (ret.data["assignment"]["achievement"] != null)
                    {
                        TaskController.Instance.Achievement = (bool)ret.data["assignment"]["achievement"];
                    }
                }
                DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], Singleton<LanguageSystem>.Instance.getText("dialog", "award"), Singleton<LanguageSystem>.Instance.getText("common", "get item"), delegate
                {
                    Singleton<TopMsgController>.Instance.ShowSlide(ret.data["award"]);
                    updateTaskData(ShowAchievementTaskList);
                });
            });
            taskBtn.interactable = false;
            imageBtn.overrideSprite = Resources.Load("I18N/ZH_CN/Activity/HasAward-2", typeof(Sprite)) as Sprite;
            imageBtn.SetNativeSize();
        }

        /// <summary>
        /// The argument is ignored: the HUD task button needs a notice when either the Daily or the
        /// Achievement flag is true. The signature matches the validator registered in Init.
        /// </summary>
        public bool ValidateHUDtask(JsonData jd)
        {
            return  Daily || Achievement ;
        }
        //前往按钮触发
        private void OnleaveFor(TaskVO task)
        {
            // Only tasks of type ActiveTask navigate anywhere; a tap on any other type does
            // nothing.
            if (task.type != (int)TaskVO.TaskType.ActiveTask)
            {
                return;
            }
            // Each active subtype opens the screen where that task is done, for example the shop,
            // adventure modules, leaderboard or attribute pages. Subtypes not listed fall to
            // default and do nothing.
            switch (task.subtype)
            {
                case (int)TaskVO.TaskActiveSubtype.drops:
                    ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.Normal);
                    break;
                case (int)TaskVO.TaskActiveSubtype.copy:
                    // ShowCombat runs as a coroutine started on M6Main.Instance.
                    M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat(null));
                    break;
                case (int)TaskVO.TaskActiveSubtype.chiefEnemy:
                    DialogSystem.Instance.ShowBossList();
                    break;
                case (int)TaskVO.TaskActiveSubtype.Forge:
                    ForgeController.Instance.ChooseWeapon();
                    break;
                case (int)TaskVO.TaskActiveSubtype.bag:
                    PackageController.Instance.Show();
                    break;
                case (int)TaskVO.TaskActiveSubtype.Weapon:
                    MartialController.Instance.Show();
                    break;
                case (int)TaskVO.TaskActiveSubtype.question:
                    AdventureController.Instance.Show(ModuleEnum.Questions);
                    break;
                case (int)TaskVO.TaskActiveSubtype.selfchiefEnemy:
                    AdventureController.Instance.Show(ModuleEnum.WorldBoss);
                    break;
                case (int)TaskVO.TaskActiveSubtype.challenge:
                    LeaderboardController.Instance.Show(LeaderboardType.Challenge);
                    break;
                case (int)TaskVO.TaskActiveSubtype.roads:
                    AdventureController.Instance.Show(ModuleEnum.Endless);
                    break;
                case (int)TaskVO.TaskActiveSubtype.RC:
                    ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.BuyGold);
                    break;
                case (int)TaskVO.TaskActiveSubtype.KT:
                    AdventureController.Instance.Show(ModuleEnum.SenceCopy);
                    break;
                case (int)TaskVO.TaskActiveSubtype.JqboLevel:
                    AdventureController.Instance.Show(ModuleEnum.Abattoir);
                    break;
                case (int)TaskVO.TaskActiveSubtype.Marked:
                    AttributeController.Instance.Show(ArtifactType.mount);
                    break;
                case (int)TaskVO.TaskActiveSubtype.Tuozhan:
                    AttributeController.Instance.Show(ArtifactType.likewise);
                    break;
                case (int)TaskVO.TaskActiveSubtype.Yaosh:
                    AttributeController.Instance.Show(ArtifactType.eternal);
                    break;
                case (int)TaskVO.TaskActiveSubtype.Godly:
                    AttributeController.Instance.Show(ArtifactType.godhead);
                    break;
                case (int)TaskVO.TaskActiveSubtype.vip:
                    AdventureController.Instance.Show(ModuleEnum.VIPSence);
                    break;
                case (int)TaskVO.TaskActiveSubtype.equip:
                    MainInterfaceController.Instance.Show();
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Comparer for List.Sort. Can_Receive rows come first, ordered by ascending id. All other
        /// rows follow, ordered by ascending numeric status and then by id. Example: two
        /// Can_Receive rows with ids 9 and 4 sort as 4 then 9, both ahead of any To_Do row.
        /// </summary>
        private int SortTaskList(TaskInfo task1, TaskInfo task2)
        {
            //可领取的排在第一
            if (task1.status == (int)TaskPrizeType.Can_Receive && task2.status != (int)TaskPrizeType.Can_Receive)
            {
                return -1;
            }
            if (task1.status != (int)TaskPrizeType.Can_Receive && task2.status == (int)TaskPrizeType.Can_Receive)
            {
                return 1;
            }
            //都是可领取状态按id顺序排
            if (task1.status == task2.status && task1.status == (int)TaskPrizeType.Can_Receive)
            {
                if (task1.id > task2.id)
                    return 1;
                if (task1.id < task2.id)
                    return -1;
            }
            //都不是可领取状态按状态--id顺序排
            if (task1.status != (int)TaskPrizeType.Can_Receive && task2.status != (int)TaskPrizeType.Can_Receive)
            {
                //状态：可领取大于未完成大于已领取
                if (task1.status < task2.status)
                {
                    return -1;
                }
                if (task1.status > task2.status)
                {
                    return 1;
                }
                if (task1.status == task2.status)
                {
                    if (task1.id > task2.id)
                        return 1;
                    if (task1.id < task2.id)
                        return -1;
                }
            }
            // Reached only when status and id are both equal; ids are unique dictionary keys, so
            // this means a row compared with itself.
            return 0;
        }

        /// <summary>
        /// Highlights the daily tab, sets the title, clears the grid and builds one row per
        /// dailyList entry from the TaskList prefab.
        /// </summary>
        private void ShowDailyTaskList()
        {
            View.achievementTaskBtn.transform.Find("Icon/Choose").GetComponent<Image>().gameObject.SetActive(false);
            View.dailyTaskBtn.transform.Find("Icon/Choose").GetComponent<Image>().gameObject.SetActive(true);
            View.icon.text =  Singleton<LanguageSystem>.Instance.getText("dialog","task daily");//每日任务
            DisplayUtils.DestoryAllChildren(View.taskGrid.transform);
            List<TaskVO> taskVOList = Singleton<StaticHttpData>.Instance.GetAllTasks();
            foreach (TaskInfo task in dailyList)
            {
                // Declared inside the loop body, so each row's click lambdas capture that row's
                // own taskVo.
                TaskVO taskVo = taskVOList.Find(s => s.id == task.id);
                GameObject child = DisplayUtils.CreateUiToParent("GUI/Task/TaskList", View.taskGrid.transform);
                child.transform.Find("TaskName").GetComponent<Text>().text = taskVo.name;
                // Progress is capped at the target: number 7 with value 5 shows "(5/5)". If
                // show_pace matches neither constant, the prefab's text is left as it is.
                if(taskVo.show_pace == (int)TaskVO.TaskShowPace.ShowPace)
                {
                    long taskProgress = task.number;
                    if (task.number > taskVo.value)
                        taskProgress = taskVo.value;
                    child.transform.Find("TaskProgress").GetComponent<Text>().text = "(" + taskProgress + "/" + taskVo.value + ")";
                }
                if (taskVo.show_pace == (int)TaskVO.TaskShowPace.NotShowPace)
                {
                    child.transform.Find("TaskProgress").GetComponent<Text>().text = string.Empty;
                }

                Transform taskawardTF = child.transform.Find("TaskAward");
                UnityEngine.UI.Button taskBtn = child.transform.Find("TaskBtn").GetComponent<UnityEngine.UI.Button>();
                Image TaskBtnImage = child.transform.Find("TaskBtn").GetComponent<Image>();
                Image imageBtn = child.transform.Find("TaskBtn/Image").GetComponent<Image>();
                // An unfinished daily task gets a blue "go to" button whose click calls OnleaveFor
                // to open the related screen.
                if (task.status == (int)TaskPrizeType.To_Do)
                {
                    TaskBtnImage.sprite = Resources.Load("icon/Task/按钮-蓝", typeof(Sprite)) as Sprite;
                    imageBtn.GetComponent<Image>().overrideSprite =Resources.Load("I18N/ZH_CN/Attribute/buyItemDialog/zi-qianwang", typeof(Sprite)) as Sprite;
                    imageBtn.SetNativeSize();
                    // Rows are freshly created, so there are no old listeners to remove here.
                    taskBtn.onClick.AddListener(delegate ()
                    {
                        OnleaveFor(taskVo);
                    });
                }
                // A claimable task gets the red button and the claim handler.
                if (task.status == (int)TaskPrizeType.Can_Receive)
                {
                    TaskBtnImage.overrideSprite = Resources.Load("icon/Task/按钮-红", typeof(Sprite)) as Sprite;
                    imageBtn.GetComponent<Image>().overrideSprite = Resources.Load("I18N/ZH_CN/Activity/GetAward-2", typeof(Sprite)) as Sprite;
                    taskBtn.onClick.AddListener(delegate ()
                    {
                        OnDailyGetTaskAward(taskVo, taskBtn, imageBtn);
                    });
                }
                // An already claimed task is disabled, and its progress text is cleared even when
                // show_pace asked for it.
                if (task.status == (int)TaskPrizeType.Receive_end)
                {
                    taskBtn.interactable = false;
                    imageBtn.overrideSprite = Resources.Load("I18N/ZH_CN/Activity/HasAward-2", typeof(Sprite)) as Sprite;
                    imageBtn.SetNativeSize();
                    child.transform.Find("TaskProgress").GetComponent<Text>().text = string.Empty;
                }
                // Rewards go into the TaskAward container in this order: items, gold, diamond,
                // exp, prestige, smelting. SetItemGrid destroys every child of the container
                // first, so it must stay first or it would erase the icons added before it.
                if (taskVo.item != null)
                {
                    SetItemGrid(taskVo.item,taskawardTF);
                }
                if (taskVo.gold != 0)
                {
                    disPlayGoldItem(taskVo.gold,taskawardTF);
                }
                if(taskVo.diamond != 0)
                {
                    disPlayDiamondItem(taskVo.diamond,taskawardTF);
                }
                if(taskVo.exp != 0)
                {
                    disPlayExpItem(taskVo.exp,taskawardTF);
                }
                if (taskVo.prestige != 0)
                {
                    disPrestigeItem(taskVo.prestige, taskawardTF);
                }
                if (taskVo.smelting != 0)
                {
                    disSmeltItem(taskVo.smelting,taskawardTF);
                }
            }
        }
        /// <summary>
        /// Mirrors ShowDailyTaskList with three differences: an unfinished task gets a disabled
        /// "not awarded" button instead of a "go to" button, Diamond and Gold subtypes show the
        /// player's live balance, and large numbers are shown in units of 万 (ten thousand).
        /// </summary>
        private void ShowAchievementTaskList()
        {
            View.achievementTaskBtn.transform.Find("Icon/Choose").GetComponent<Image>().gameObject.SetActive(true);
            View.dailyTaskBtn.transform.Find("Icon/Choose").GetComponent<Image>().gameObject.SetActive(false);
            View.icon.text = Singleton<LanguageSystem>.Instance.getText("dialog", "task achievement");//成就任务
            DisplayUtils.DestoryAllChildren(View.taskGrid.transform);
            List<TaskVO> taskVOList = Singleton<StaticHttpData>.Instance.GetAllTasks();
            foreach (TaskInfo task in achieveList)
            {
                TaskVO taskVO = taskVOList.Find(s => s.id == task.id);
                GameObject child = DisplayUtils.CreateUiToParent("GUI/Task/TaskList", View.taskGrid.transform);
                child.transform.Find("TaskName").GetComponent<Text>().text = taskVO.name;
                long taskProgress = 0;
                if (taskVO.show_pace == (int)TaskVO.TaskShowPace.ShowPace)
                {
                    taskProgress = task.number;
                    if (taskProgress > taskVO.value)
                        taskProgress = taskVO.value;
                    // For these subtypes the capped server number is replaced by the current
                    // balance from UserModel, which is not capped; a balance of 80000 against a
                    // target of 50000 shows 8万.
                    if (taskVO.subtype == (int)TaskVO.TaskAchievementSubtype.Diamond)
                    {
                        taskProgress = Singleton<UserModel>.Instance.Diamond;
                    }
                    if (taskVO.subtype == (int)TaskVO.TaskAchievementSubtype.Gold)
                    {
                        taskProgress = Singleton<UserModel>.Instance.Gold;
                    }
                    // Integer division truncates. With a target of 50000: progress 3000 shows
                    // "(3000/5万)" and progress 25000 shows "(2万/5万)". Progress of exactly 10000
                    // fails both tests and shows "(10000/50000)". A target of exactly 10000 also
                    // falls to the plain form.
                    if (taskVO.value > 10000 && taskProgress < 10000)
                    {
                        child.transform.Find("TaskProgress").GetComponent<Text>().text = "(" + taskProgress + "/" + (taskVO.value / 10000).ToString() + "万" + ")";
                    }
                    else if (taskProgress > 10000 && taskVO.value > 10000)
                    {
                        child.transform.Find("TaskProgress").GetComponent<Text>().text = "(" + (taskProgress / 10000) + "万" + "/" + (taskVO.value / 10000).ToString() + "万" + ")";
                    }
                    else
                        child.transform.Find("TaskProgress").GetComponent<Text>().text = "(" + taskProgress + "/" + taskVO.value + ")";
                }
                if (taskVO.show_pace == (int)TaskVO.TaskShowPace.NotShowPace)
                {
                    child.transform.Find("TaskProgress").GetComponent<Text>().text = string.Empty;
                }

                Transform taskawardTF = child.transform.Find("TaskAward");
                UnityEngine.UI.Button taskBtn = child.transform.Find("TaskBtn").GetComponent<UnityEngine.UI.Button>();
                Image imageBtn = child.transform.Find("TaskBtn/Image").GetComponent<Image>();
                // An unfinished achievement offers no navigation; its button is disabled and shows
                // the "not awarded" image.
                if (task.status == (int)TaskPrizeType.To_Do)
                {
                    taskBtn.interactable = false;
                    imageBtn.GetComponent<Image>().overrideSprite = Resources.Load("I18N/ZH_CN/Activity/NotAward-2", typeof(Sprite)) as Sprite;
                    imageBtn.SetNativeSize();
                }
                if (task.status == (int)TaskPrizeType.Can_Receive)
                {
                    imageBtn.GetComponent<Image>().overrideSprite = Resources.Load("I18N/ZH_CN/Activity/GetAward-2", typeof(Sprite)) as Sprite;
                    taskBtn.onClick.AddListener(delegate ()
                    {
                        OnAchievementGetTaskAward(taskVO, taskBtn, imageBtn);
                    });
                }
                if (task.status == (int)TaskPrizeType.Receive_end)
                {
                    taskBtn.interactable = false;
                    imageBtn.overrideSprite = Resources.Load("I18N/ZH_CN/Activity/HasAward-2", typeof(Sprite)) as Sprite;
                    imageBtn.SetNativeSize();
                    child.transform.Find("TaskProgress").GetComponent<Text>().text = string.Empty;
                }
                if (taskVO.item != null)
                {
                    SetItemGrid(taskVO.item,taskawardTF);
                }
                if (taskVO.gold != 0)
                {
                    disPlayGoldItem(taskVO.gold,taskawardTF);
                }
                if (taskVO.diamond != 0)
                {
                    disPlayDiamondItem(taskVO.diamond,taskawardTF);
                }
                if (taskVO.exp != 0)
                {
                    disPlayExpItem(taskVO.exp,taskawardTF);
                }
                if(taskVO.prestige != 0)
                {
                    disPrestigeItem(taskVO.prestige, taskawardTF);
                }
                if (taskVO.smelting != 0)
                {
                    disSmeltItem(taskVO.smelting,taskawardTF);
                }
            }
        }
        /// <summary>
        /// Parses item rewards written as "id_count;id_count"; empty segments, such as the one
        /// after a trailing ';', are skipped. "1001_5;2002_1;" yields icons for item 1001 ×5 and
        /// item 2002 ×1. int.Parse throws on non-numeric parts, and a segment without '_' throws
        /// when itemInfo[1] is read.
        /// </summary>
        private void SetItemGrid(string item,Transform parentTF)
        {
            DisplayUtils.DestoryAllChildren(parentTF);
            var itemList = item.Split(';');
            for (int i = 0;i < itemList.Length ;i++)
            {
                string[] itemInfo = null;
                if(string.IsNullOrEmpty(itemList[i]) == true)
                {
                    continue;
                }
                itemInfo = itemList[i].Split('_');
                ItemVO itemVo = new ItemVO();
                itemVo = Singleton<StaticHttpData>.Instance.GetItem(int.Parse(itemInfo[0]));
                GameObject child = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", parentTF);
                PackageInfoVO packageInfoVo = new PackageInfoVO();
                packageInfoVo.itemId = int.Parse(itemInfo[0]);
                packageInfoVo.num = int.Parse(itemInfo[1]);
                child.GetComponent<ItemIconView>().Init(packageInfoVo,delegate (PackageInfoVO clickInfo,object obj) 
                {
                    // Tapping an item icon opens its tips dialog with NullBtn as the button mode.
                    DialogSystem.Instance.ShowItemTipsDialog(clickInfo, null, Galletor.Hunter.Controller.Props.PropsController.PropsButton.NullBtn, null, 0, null, true);
                });
            }
        }

        /// <summary>
        /// Currency rewards reuse the item icon prefab: the Image sprite is overridden, resized to
        /// its native size, and NumText shows "×N", so 500 becomes "×500".
        /// </summary>
        private void  disPlayDiamondItem(int diamond,Transform parentTF)
        {
            GameObject child = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", parentTF);
            child.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_diamond_88x88", typeof(Sprite)) as Sprite;
            child.transform.Find("Image").GetComponent<Image>().SetNativeSize();
            child.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", diamond);
        }

        /// <summary>
        /// Gold variant of the same icon, using the gold sprite.
        /// </summary>
        private void disPlayGoldItem(int gold,Transform parentTF)
        {
            GameObject child = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", parentTF);
            child.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_gold_88x88", typeof(Sprite)) as Sprite;
            child.transform.Find("Image").GetComponent<Image>().SetNativeSize();
            child.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", gold);
        }

        /// <summary>
        /// Experience variant of the same icon.
        /// </summary>
        private void disPlayExpItem(int exp,Transform parentTF)
        {
            GameObject child = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", parentTF);
            child.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_EXP_88x88", typeof(Sprite)) as Sprite;
            child.transform.Find("Image").GetComponent<Image>().SetNativeSize();
            child.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", exp);
        }

        /// <summary>
        /// Prestige variant, using the credit sprite.
        /// </summary>
        private void disPrestigeItem(int prestige, Transform parentTF)
        {
            GameObject child = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", parentTF);
            child.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_credit_88x88", typeof(Sprite)) as Sprite;
            child.transform.Find("Image").GetComponent<Image>().SetNativeSize();
            child.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", prestige);
        }

        /// <summary>
        /// Smelting-value variant of the same icon.
        /// </summary>
        private void disSmeltItem(int smelt, Transform parentTF)
        {
            GameObject child = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", parentTF);
            child.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon-熔炼值-88x88", typeof(Sprite)) as Sprite;
            child.transform.Find("Image").GetComponent<Image>().SetNativeSize();
            child.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", smelt);
        }
        /// <summary>
        /// Flags taken from the assignment block of a drawAward response; both start false and
        /// drive the task red dots.
        /// </summary>
        private bool _daily = false;
        private bool _achievement = false;
        /// <summary>
        /// Eager static singleton, created when the type is first used; the award handlers write
        /// the flags on this instance.
        /// </summary>
        private static readonly TaskController mInstance = new TaskController();
        public static TaskController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// A no-op when the value is unchanged. Otherwise it pushes the new value to the Task_Daily
        /// notice and recomputes the HUD task button through ValidateHUDtask, so the HUD shows
        /// whether either flag is set.
        /// </summary>
        public bool Daily
        {
            get { return _daily; }
            set
            {
                if (_daily == value)
                    return;
                _daily = value;
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Task_Daily.ToString(), _daily);
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_TaskBtn.ToString(),ValidateHUDtask(null));
            }
        }

        /// <summary>
        /// Same change-only notification as Daily, but for the Task_Achievement notice.
        /// </summary>
        public bool Achievement
        {
            get { return _achievement; }
            set
            {
                if (_achievement == value)
                    return;

                _achievement = value;
                Debug.Log("_achievement="+_achievement);
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Task_Achievement.ToString(), _achievement);
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_TaskBtn.ToString(), ValidateHUDtask(null));
            }
        }

        /// <summary>
        /// Registers pull-style validators so ShowIconTipsController can query the current flags,
        /// while the setters above push changes; the lambda argument is ignored.
        /// </summary>
        public void Init()
        {
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_TaskBtn.ToString(), ValidateHUDtask);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Task_Daily.ToString(), date => Daily);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Task_Achievement.ToString(), date => Achievement);
        }
    }



}

/*
 * Drives the martial skill panel: five equipped-skill slots, a list of unequipped skills, a skill
 * detail and level-up view, and a skill-point counter with a recovery countdown. ShowMartial binds
 * the slot buttons and fetches the unequipped skill ids from the server, SetSkill fills the slots
 * from the user's skills, and the slot items call back into MartialStatePanel or SetMartialList.
 * Equip, unload, level-up and point-buy requests change the slot items and noEquipSkillsList only
 * inside their HTTP callbacks. Awake must run before ShowMartial or SetSkill because it creates
 * the lists they clear. Update drives the countdown Timer that SetSkillPoint creates.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.UI.Listener;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Scene;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Controller.Martial
{
    /// <summary>
    /// Shared state is chooseBringSkill, the selected slot index, which every button handler reads
    /// when it fires, and go, the panel root that the detail view searches by path.
    /// </summary>
    public class MartialDetail : MonoBehaviour
    {

        public Text LastPointText;
        public GameObject BringSkillList;
        public GameObject martialState;
        public GameObject ChooseMartial;
        public GameObject LockMartial;
        public GameObject NoEquipSkillGrid;
        public GameObject UseInfo;
        public Text point;
        public Toggle Toggle_AutoBuy;
        public GameObject Strone;
        public Button Btn_Exchange;
        public Button Btn_Unload;

        private GameObject go;
        /// <summary>
        /// Index of the selected child under BringSkillList; SetSkill resets it to 0 and it is read
        /// again inside server callbacks.
        /// </summary>
        private int chooseBringSkill;
        /// <summary>
        /// Current skill points; the level-up check and the red or lime cost color compare against
        /// it.
        /// </summary>
        private int pointNum;
        /// <summary>
        /// Seconds left until the next point is recovered; each timer callback takes one away.
        /// </summary>
        private int recoverTime;
        private int maxPoint;
        /// <summary>
        /// Full recovery interval that recoverTime is reset to after each point is gained.
        /// </summary>
        private int skill_point_recover_time;
        /// <summary>
        /// Raw skill id list from Skill.getSkills, before the id filter is applied.
        /// </summary>
        private List<int> noEquipSkillsListone;
        /// <summary>
        /// Unequipped skill ids shown in the choose grid; equip and unload callbacks add ids to it
        /// and remove them in place.
        /// </summary>
        private List<int> noEquipSkillsList;
        /// <summary>
        /// Stays null until SetSkillPoint runs, so Update does nothing until then.
        /// </summary>
        private Timer TimerSpan;

        /// <summary>
        /// Scratch list of the user's skill ids below 73200, rebuilt on each SetSkill.
        /// </summary>
        private List<int> skilla;

        /// <summary>
        /// Reuses an existing MartialDetail child of parent or creates one from the prefab, so
        /// repeat calls share one root in go.
        /// </summary>
        public void ShowMartial(Transform parent)
        {
            if (parent.Find("MartialDetail") == null)
            {
                go = DisplayUtils.CreateUiToParent("GUI/Martial/martialDetail", parent);
            }
            else
            {
                go = parent.Find("MartialDetail").gameObject;
            }

            // Listeners are removed before adding so that calling ShowMartial again does not make
            // one click run the handler twice.
            Btn_Exchange.onClick.RemoveAllListeners();
            Btn_Exchange.onClick.AddListener(delegate
            {
                // The slot is read at click time, so the button always acts on whichever slot is
                // selected then.
                GameObject item = BringSkillList.transform.GetChild(chooseBringSkill).gameObject;
                SkillVO skillInfo = item.GetComponent<MartialItem>().SkillInfo;
                SetMartialList(chooseBringSkill, skillInfo);
            });
            Btn_Unload.onClick.RemoveAllListeners();
            Btn_Unload.onClick.AddListener(delegate
            {
                GameObject item = BringSkillList.transform.GetChild(chooseBringSkill).gameObject;
                SkillVO skillInfo = item.GetComponent<MartialItem>().SkillInfo;
                UnloadSkill(chooseBringSkill, skillInfo);
            });

            // The response handler runs later, so noEquipSkillsList is empty until the server
            // answers.
            HTTP.JsonAct("?act=Skill.getSkills", null, (GameResponse ret) =>
            {

                noEquipSkillsListone = ret.data["skills"].GetType<int[]>().ToList();

                // 把技能取出来
                noEquipSkillsList.Clear();
                foreach (var item in noEquipSkillsListone)
                {
                    // Only ids below 73200 are kept; SetSkill applies the same cut, putting ids at
                    // or above it into UserModel.Totems.
                    if (item < 73200)
                    {
                        noEquipSkillsList.Add(item);
                    }
                }

                foreach (var item in noEquipSkillsList)
                {
                    Debug.Log("技能书" + item);
                }
            });
        }



        /// <summary>
        /// Splits the user's skill ids into skills and totems, then fills slots named "0" to "4".
        /// Ids with no static skill data are dropped, so slot order follows the filtered list: with
        /// skills [101, 102, 73300], the slots get 101 and 102, and slots 2 to 4 get mode 0 with
        /// null.
        /// </summary>
        public void SetSkill()
        {
            UserModel.Totems.Clear();
            skilla.Clear();

            this.martialState.gameObject.SetActive(true);
            this.ChooseMartial.gameObject.SetActive(false);

            for (int i = 0; i < Singleton<UserModel>.Instance.Skills.Length; i++)
            {
                if (Singleton<UserModel>.Instance.Skills[i] < 73200)
                {
                    skilla.Add(Singleton<UserModel>.Instance.Skills[i]);
                }
                else
                {
                    UserModel.Totems.Add(Singleton<UserModel>.Instance.Skills[i]);
                }
            }

            // Nulls are removed after the lookup, so an unknown id moves the later skills up one
            // slot instead of leaving a gap.
            List<SkillVO> skill = skilla.Select(skillId => Singleton<StaticHttpData>.Instance.GetSkill(skillId)).Where(skillVO => skillVO != null).ToList();

            for (int i = 0; i < 5; i++)
            {

                // The slot objects are found by child name, not by position.
                GameObject item = BringSkillList.transform.Find(i.ToString()).gameObject;
                if (i < skill.Count)
                {
                    item.GetComponent<MartialItem>().SetMartialItem(this, i, 1, skill[i]);
                }
                else
                {
                    item.GetComponent<MartialItem>().SetMartialItem(this, i, 0, null);
                }

                // Slot 0 is always the one selected after a rebuild, and ClickSkill is called on
                // it even when the slot is empty.
                if (i == 0)
                {
                    chooseBringSkill = i;
                    item.GetComponent<MartialItem>().ClickSkill();
                }
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        void refreshSkill()
        {
            // Redraws only the selected slot in mode 1 with whatever SkillInfo it now holds;
            // SetBuyOver sets that info first.
            GameObject item = BringSkillList.transform.GetChild(chooseBringSkill).gameObject;
            SkillVO skillInfo = item.GetComponent<MartialItem>().SkillInfo;
            item.GetComponent<MartialItem>().SetMartialItem(this, chooseBringSkill, 1, skillInfo);
        }





        /// <summary>
        /// 设置更新行动力
        /// </summary>
        public void SetSkillPoint(int num, int numCt, int max_point, int recover)
        {
            // Stores the counter state and always makes a new Timer, but starts it only when
            // points are below max_point.
            this.pointNum = num;
            this.maxPoint = max_point;
            this.skill_point_recover_time = recover;
            recoverTime = numCt;

            this.TimerSpan = new Timer(1f, TimerCallBack);
            // recoverTime is shown as minutes and seconds; for example 125 seconds shows as 02:05.
            TimeSpan timespan = new TimeSpan(0, 0, recoverTime);
            // Full points show green with no countdown; zero shows red; any other count shows
            // white, and both of those start the timer.
            if (pointNum == max_point)
            {
                LastPointText.text = pointNum + "(點數已滿)";
                LastPointText.color = Color.green;
            }
            else if (pointNum == 0)
            {
                LastPointText.text = pointNum + " (" + timespan.Minutes.ToString("00") + ":" + timespan.Seconds.ToString("00") + ")";
                LastPointText.color = Color.red;
                this.TimerSpan.Start();
            }
            else
            {
                LastPointText.text = pointNum + " (" + timespan.Minutes.ToString("00") + ":" + timespan.Seconds.ToString("00") + ")";
                LastPointText.color = Color.white;
                this.TimerSpan.Start();
            }
        }

        /// <summary>
        /// Called by the Timer that Update drives; each call counts as one second. When the
        /// countdown reaches zero a point is added to both this view and
        /// MartialController.Instance. The countdown restarts while points stay below maxPoint. The
        /// point that reaches maxPoint stops the timer instead.
        /// </summary>
        public void TimerCallBack(Timer t)
        {
            this.recoverTime--;
            if (recoverTime <= 0)
            {
                // Example with maxPoint 5: at 3 points the count goes to 4 and the countdown
                // restarts; at 4 the else branch raises it to 5, stops the timer and clears
                // skill_point_ct.
                if (pointNum < maxPoint - 1)
                {
                    if (pointNum == 0)
                    {
                        // Leaving zero points turns the red text back to white.
                        this.LastPointText.color = Color.white;
                    }
                    pointNum++;
                    MartialController.Instance.skill_point++;

                    this.recoverTime = skill_point_recover_time;
                    MartialController.Instance.skill_point_ct = skill_point_recover_time;
                }
                else
                {
                    // This guard keeps the count from passing maxPoint when the callback fires
                    // while it is already full.
                    if (pointNum < maxPoint)
                    {
                        pointNum++;
                        MartialController.Instance.skill_point++;
                    }
                    t.Stop();
                    LastPointText.text = "" + pointNum + Singleton<LanguageSystem>.Instance.getText("MartialDetail", "dsym");
                    LastPointText.color = Color.green;
                    MartialController.Instance.skill_point_ct = 0;
                    return;
                }
            }
            // Runs on every tick that does not stop the timer, including the tick that just
            // restarted the countdown.
            TimeSpan timespan = new TimeSpan(0, 0, recoverTime);
            LastPointText.text = pointNum + " (" + timespan.Minutes.ToString("00") + ":" + timespan.Seconds.ToString("00") + ")";
        }



        /// <summary>
        /// 修行界面
        /// </summary>
        public void MartialStatePanel(SkillVO ChooseSkillVo, int chooseSkill, int isPadded = 0)
        {

            // isPadded only sets the auto-buy toggle; 1 turns it on and any other value turns it
            // off.
            if (isPadded == 1)
            {
                this.Toggle_AutoBuy.isOn = true;
            }
            else
            {
                this.Toggle_AutoBuy.isOn = false;
            }

            martialState.SetActive(true);
            ChooseMartial.SetActive(false);
            // The Line object is a sibling of ChooseMartial; it is shown only while the unequipped
            // list is open.
            ChooseMartial.transform.parent.Find("Line").gameObject.SetActive(false);

            LockMartial.SetActive(false);
            for (int i = 0; i < BringSkillList.transform.childCount; i++)
            {
                // All slot highlights are cleared here; this method never turns one back on.
                BringSkillList.transform.GetChild(i).Find("choose").gameObject.SetActive(false);
            }

            if (chooseBringSkill != chooseSkill)
            {
                chooseBringSkill = chooseSkill;
            }

            Text price = go.transform.Find("martialState/TopInfo/Price/PriceNum").GetComponent<Text>();

            // A skill is locked while its unlock level is above the player's level. A locked skill
            // shows a locked description and its required level, with no next-level info or point
            // cost.
            bool needLock = ChooseSkillVo.unlock > Singleton<UserModel>.Instance.Level;
            Text martialName = go.transform.Find("martialState/TopInfo/martialName").GetComponent<Text>();
            martialName.text = ChooseSkillVo.name;
            martialName.color = MartialController.skillQuality[ChooseSkillVo.quality];
            if (needLock) martialName.text += Singleton<LanguageSystem>.Instance.getText("MartialDetail", "wjs");

            // 技能描述
            Text text = go.transform.Find("martialState/detailText").GetComponent<Text>();
            // The description is built piece by piece from localized fragments, the skill text and
            // newline separators, then assigned once below.
            string content = System.String.Empty;

            if (needLock)
            {
                content += Singleton<LanguageSystem>.Instance.getText("MartialDetail", "jnsm") + ChooseSkillVo.desc + "</color>\n";
            }
            else if (!needLock)
            {
                content += Singleton<LanguageSystem>.Instance.getText("MartialDetail", "sm") + ChooseSkillVo.desc + "\n";
                if (ChooseSkillVo.next_id != 0)
                {
                    content += Singleton<LanguageSystem>.Instance.getText("MartialDetail", "xjxg") + Singleton<StaticHttpData>.Instance.GetSkill(ChooseSkillVo.next_id).desc + "\n";
                }
                else
                {

                    content += Singleton<LanguageSystem>.Instance.getText("MartialDetail", "ymj");
                }
            }

            if (!needLock)
            {
                string canLevelUpColor;
                // The color name is red when a next level exists and its unlock level is above the
                // player's level. It is placed between two localized fragments in front of that
                // level.
                if (ChooseSkillVo.next_id != 0 && (Singleton<StaticHttpData>.Instance.GetSkill(ChooseSkillVo.next_id).unlock > Singleton<UserModel>.Instance.Level))
                {
                    canLevelUpColor = "red";
                }
                else
                {
                    canLevelUpColor = "lime";
                }

                if (ChooseSkillVo.next_id != 0)
                {
                    content += Singleton<LanguageSystem>.Instance.getText("MartialDetail", "xydj") + canLevelUpColor + Singleton<LanguageSystem>.Instance.getText("MartialDetail", "xydjj") + Singleton<StaticHttpData>.Instance.GetSkill(ChooseSkillVo.next_id).unlock + Singleton<LanguageSystem>.Instance.getText("MartialDetail", "ji");
                }
                else
                {
                    content += Singleton<LanguageSystem>.Instance.getText("MartialDetail", "yddj");
                }
                Debug.Log("id=" + ChooseSkillVo.id + ",name=" + ChooseSkillVo.name + ",levelup=" + ChooseSkillVo.levelup_misc);
                // The color name is reused for the point cost: red when levelup_misc is above the
                // current points, lime otherwise.
                if (ChooseSkillVo.levelup_misc > pointNum)
                {
                    canLevelUpColor = "red";
                }
                else
                {
                    canLevelUpColor = "lime";
                }

                if (ChooseSkillVo.next_id != 0)
                {
                    // At the top level (next_id 0) the cost shows a plain 0.
                    point.text = "<color=" + canLevelUpColor + ">" + ChooseSkillVo.levelup_misc.ToString() + "</color>";
                }
                else
                {
                    point.text = "0";
                }
            }
            else
            {
                content += "\n" + Singleton<LanguageSystem>.Instance.getText("MartialDetail", "jsdj") + ChooseSkillVo.unlock + Singleton<LanguageSystem>.Instance.getText("MartialDetail", "j");
            }

            text.text = content;

            Debug.Log("ashdiuwayhiewyouhakshdsksahdkisdh" + ChooseSkillVo.item_num);

            // 如果有下一阶，则显示升级材料和升级费用
            string[] aa = ChooseSkillVo.item_num.Split(new char[]{
                    '_'
                });
            int hasItemNum;


            // The owned count comes from GetItemNumById only when the package holds the item, and
            // is 0 otherwise.
            if (Singleton<PackageModel>.Instance.GetItemByItemId(int.Parse(aa[0])) != null)
            {
                hasItemNum = Singleton<PackageModel>.Instance.GetItemNumById(int.Parse(aa[0]), true);
            }
            else
            {
                hasItemNum = 0;
            }
            Debug.Log("aa.length=" + aa.Length + ",ChooseSkillVo.item_num=" + ChooseSkillVo.item_num);


            // The material and price block is shown only when there is a next level.
            if (ChooseSkillVo.next_id != 0)
            {
                UseInfo.gameObject.SetActive(true);
                int needItemNum = int.Parse(aa[1]);
                ItemVO itemVO = Singleton<StaticHttpData>.Instance.GetItem(int.Parse(aa[0]));
                int bringItemNum = Singleton<PackageModel>.Instance.GetItemNumById(int.Parse(aa[0]), true);
                string numColor;
                // The have/need text is green when the owned count meets or exceeds the need, red
                // otherwise.
                if (bringItemNum >= needItemNum)
                {
                    numColor = "#57F10B";
                }
                else
                {
                    numColor = "#E41401";
                }

                UseInfo.transform.Find("material/materialText").GetComponent<Text>().text = String.Format("{0}\t<color={1}>{2}/{3}</color>", Singleton<StaticHttpData>.Instance.GetItem(int.Parse(aa[0])).name, numColor, bringItemNum, needItemNum);
                int price1 = Singleton<StaticHttpData>.Instance.GetSkill(ChooseSkillVo.id).levelup_gold;
                // The gold price is orange only when strictly below the player's gold. A price
                // equal to the gold shows red, even though SkillLevelUp lets an equal amount pass.
                string color1 = (price1 < Singleton<UserModel>.Instance.Gold) ? "#FF7800" : "#E41401";
                UseInfo.transform.Find("price/priceText").GetComponent<Text>().text = String.Format("<color={0}>{1}</color>", color1, price1);

                SetStroneInfo(Strone, Singleton<StaticHttpData>.Instance.GetItem(int.Parse(aa[0])), int.Parse(aa[1]));
            }
            else
            {
                UseInfo.gameObject.SetActive(false);
            }

            if (ChooseSkillVo.next_id != 0)
            {
                // Assigning a new ButtonClickedEvent replaces the level-up button's listeners, so
                // repeat visits never stack SkillLevelUp calls.
                Button.ButtonClickedEvent btnClickEvent = new Button.ButtonClickedEvent();

                btnClickEvent.AddListener(delegate
                {
                    SkillLevelUp();
                });
                go.transform.Find("martialState/martialUpBtn").GetComponent<Button>().onClick = btnClickEvent;
                go.transform.Find("martialState/martialUpBtn").GetComponent<Button>().interactable = true;
            }
            else
            {
                // With no next level the button is only disabled; any listener set earlier stays.
                go.transform.Find("martialState/martialUpBtn").GetComponent<Button>().interactable = false;
            }


            go.transform.Find("martialState/GameObject/price").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("MartialDetail", "xhtq");
            go.transform.Find("martialState/point").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("MartialDetail", "xhjnd");

        }

        /// <summary>
        /// Fills the material icon widget: the item sprite, native size with a centered anchor, an
        /// xN count, and a frame sprite and UV effect chosen by quality.
        /// </summary>
        private void SetStroneInfo(GameObject IconGO, ItemVO Info, int num)
        {
            Image iconImage = IconGO.transform.Find("Image").GetComponent<Image>();
            // An icon value of "0" falls back to the icon/item_1 sprite.
            if (Info.icon == "0")
            {
                iconImage.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                iconImage.overrideSprite = Resources.Load("icon/" + Info.icon, typeof(Sprite)) as Sprite;
            }

            iconImage.SetNativeSize();
            iconImage.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            iconImage.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);

            Text levelText = IconGO.transform.Find("Level").GetComponent<Text>();
            levelText.text = string.Format("x{0}", num);

            // An existing effect is destroyed and its component reused, so the widget never holds
            // two effect components. Qualities 0 to 2 end with no effect configured.
            UIUVEffectItem effectControl = IconGO.GetComponent<UIUVEffectItem>();
            if (effectControl != null)
            {
                effectControl.DestoryEffect();
            }
            else
            {
                effectControl = IconGO.AddComponent<UIUVEffectItem>();
            }

            // A quality outside 0 to 5 matches no case and leaves the frame sprite unchanged.
            switch (Info.quality)
            {
                case 0:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    effectControl.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 4:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    effectControl.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 5:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    effectControl.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25, 14, true, false);
                    break;
            }
        }


        /// <summary>
        /// 未装备状态
        /// </summary>
        public void SetMartialList(int chooseSkill, SkillVO skillInfo)
        {

            //重置装备技能面板
            martialState.gameObject.SetActive(false);
            // Switches from the detail view to the unequipped-skill chooser for the given slot.
            ChooseMartial.gameObject.SetActive(true);
            ChooseMartial.transform.parent.Find("Line").gameObject.SetActive(true);

            // Only the highlight of the previously selected slot is turned off before the
            // selection moves.
            if (chooseBringSkill != chooseSkill)
            {
                BringSkillList.transform.GetChild(chooseBringSkill).Find("choose").gameObject.SetActive(false);
                chooseBringSkill = chooseSkill;
            }


            // Unloading is offered only when the slot holds a skill.
            if (skillInfo != null)
            {
                Btn_Unload.gameObject.SetActive(true);
            }
            else
            {
                Btn_Unload.gameObject.SetActive(false);
            }

            //加载未装备技能
            DisplayUtils.DestoryAllChildren(NoEquipSkillGrid.transform);

            // The grid is rebuilt from scratch on each call. Ids without static skill data are
            // skipped, and every entry is created in mode 2 with index 0.
            if (noEquipSkillsList != null)
            {
                Debug.Log("技能个数" + this.noEquipSkillsList.Count);
                for (int i = 0; i < noEquipSkillsList.Count; i++)
                {
                    SkillVO item = Singleton<StaticHttpData>.Instance.GetSkill(noEquipSkillsList[i]);
                    if (item != null)
                    {
                        // This local go is the new grid entry and hides the panel root field of
                        // the same name.
                        GameObject go = DisplayUtils.CreateUiToParent("GUI/Martial/MartialItem", NoEquipSkillGrid.transform);
                        go.GetComponent<MartialItem>().SetMartialItem(this, 0, 2, item);
                    }
                }
            }
        }

        /// <summary>
        /// 卸下技能
        /// </summary>
        void UnloadSkill(int choose, SkillVO item)
        {
            // item.id is read while the form is built, so the unload button is only usable on a
            // filled slot, which SetMartialList ensures by hiding it otherwise.
            WWWForm form = new WWWForm();
            form.AddField("skillId", item.id);
            HTTP.JsonAct("?act=Skill.unloadSkill", form, (GameResponse ret) =>
            {
                // The callback reads chooseBringSkill again instead of the choose argument, and
                // returns the slot's current skill to the unequipped list before emptying the
                // slot.
                GameObject item1 = BringSkillList.transform.GetChild(chooseBringSkill).gameObject;
                noEquipSkillsList.Add(item1.GetComponent<MartialItem>().SkillInfo.id);

                item1.GetComponent<MartialItem>().SetMartialItem(this, chooseBringSkill, 0, null);
                // SetSkill then rebuilds every slot from UserModel.Skills and selects slot 0.
                SetSkill();
            });
        }

        /// <summary>
        /// 装备技能
        /// </summary>
        public void LoadSkill(int skillID)
        {
            // Mounts skillID into the selected slot; the index is taken when the request is built.
            WWWForm form = new WWWForm();
            form.AddField("index", chooseBringSkill);
            form.AddField("skillId", skillID);
            HTTP.JsonAct("?act=Skill.mountSkill", form, (GameResponse ret) =>
            {
                GameObject item1 = BringSkillList.transform.GetChild(chooseBringSkill).gameObject;
                // The skill being replaced, if any, goes back into the unequipped list before the
                // new one is shown.
                if (item1.GetComponent<MartialItem>().SkillInfo != null)
                {
                    noEquipSkillsList.Add(item1.GetComponent<MartialItem>().SkillInfo.id);
                }

                SkillVO skillInfo = Singleton<StaticHttpData>.Instance.GetSkill(skillID);
                item1.GetComponent<MartialItem>().SetMartialItem(this, chooseBringSkill, 1, skillInfo);
                MartialStatePanel(skillInfo, chooseBringSkill);

                // List.Remove drops only the first matching id, and does nothing if the id is
                // absent.
                noEquipSkillsList.Remove(skillID);
            });

        }


        /// <summary>
        /// 技能升级
        /// </summary>
        private void SkillLevelUp()
        {
            // Checks gold, then points, then level, then materials (only when auto-buy is off). It
            // stops at the first that fails, before sending Skill.levelUp for the selected slot's
            // skill.
            if (MartialController.Instance.isShowEffect)
            {
                MartialController.Instance.DestoryEffect();
            }

            AudioManager.Instance.PlayClick();

            SkillVO chooseSkill = BringSkillList.transform.GetChild(chooseBringSkill).GetComponent<MartialItem>().SkillInfo;
            SkillVO chooseNextSkillVO = Singleton<StaticHttpData>.Instance.GetSkill(chooseSkill.next_id);


            // 金钱
            if (chooseSkill.levelup_gold > Singleton<UserModel>.Instance.Gold)
            {
                AudioManager.Instance.PlayError();
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("MartialDetail", "zzmq"), null, null);
                return;
            }

            // 行动力
            if (chooseSkill.levelup_misc > pointNum)
            {
                AudioManager.Instance.PlayError();
                // bc is the point shortfall. For example, a cost of 5 with 2 points gives bc 3,
                // and the dialog receives 60 and 3 as its values.
                int bc = chooseSkill.levelup_misc - pointNum;
                DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("martial", "buy point", new object[] {
                        bc * 20,bc}), Singleton<LanguageSystem>.Instance.getText("dialog", "tip title"),
                (Action)delegate
    {
        // Confirming the dialog starts BuySkillPoint; this upgrade attempt still returns here.
        this.BuySkillPoint(chooseSkill);
    });
                return;
            }

            // 等级不够
            if (chooseNextSkillVO.unlock > Singleton<UserModel>.Instance.Level)
            {
                AudioManager.Instance.PlayError();
                return;
            }

            string[] aa = chooseSkill.item_num.Split(new char[]{
                    '_'
                });
            int hasItemNum = 0;


            // With auto-buy on, the material check is skipped and isPay is sent instead.
            if (!Toggle_AutoBuy.isOn)
            {
                if (Singleton<PackageModel>.Instance.GetItemByItemId(int.Parse(aa[0])) != null)
                {
                    hasItemNum = Singleton<PackageModel>.Instance.GetItemNumById(int.Parse(aa[0]), true);
                }
                else
                {
                    hasItemNum = 0;
                }

                if (hasItemNum < int.Parse(aa[1]))
                {
                    AudioManager.Instance.PlayError();
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("Totem", "clbg"), null, null);
                    return;
                }
            }




            // isPay is added only when auto-buy is on, so the server sees the field only in that
            // case.
            int isPadded = Toggle_AutoBuy.isOn ? 1 : 0;

            WWWForm form = new WWWForm();
            form.AddField("skillId", chooseSkill.id);
            if (isPadded != 0)
            {
                form.AddField("isPay", isPadded);
            }


            HTTP.JsonAct("?act=Skill.levelUp", form, (GameResponse ret) =>
            {
                // The view is updated only after the level-up effect finishes, inside its
                // completion callback.
                MartialController.Instance.CreateEffect("VFX/u_lvup", MartialController.Instance.View.gameObject, () =>
                {
                    Debug.Log(ret.data.ToJson());
                    this.SetBuyOver(chooseSkill, isPadded);
                });
            });

        }


        /// <summary>
        /// Swaps the selected slot to the next skill, redraws it, and re-selects it with isPadded
        /// so the toggle state is passed along. Then every slot runs CheckNewIcon, since an upgrade
        /// can change what each slot shows.
        /// </summary>
        void SetBuyOver(SkillVO chooseSkill, int isPadded = 0)
        {
            SkillVO NextSkillVO = Singleton<StaticHttpData>.Instance.GetSkill(chooseSkill.next_id);
            // If next_id has no static data, SkillInfo becomes null here.
            BringSkillList.transform.GetChild(chooseBringSkill).GetComponent<MartialItem>().SkillInfo = NextSkillVO;

            refreshSkill();

            BringSkillList.transform.GetChild(chooseBringSkill).GetComponent<MartialItem>().ClickSkill(isPadded);

            for (int i = 0; i < BringSkillList.transform.childCount; i++)
            {
                BringSkillList.transform.GetChild(i).GetComponent<MartialItem>().CheckNewIcon();
            }
        }


        /// <summary>
        /// After User.buySpoints answers, SetBuyOver runs with isPadded left at 0, advancing the
        /// slot to the next skill as the level-up path does.
        /// </summary>
        private void BuySkillPoint(SkillVO currentSkill)
        {

            WWWForm form = new WWWForm();
            form.AddField("skillId", currentSkill.id);
            HTTP.JsonAct("?act=User.buySpoints", form, (GameResponse ret) =>
            {

                this.SetBuyOver(currentSkill);
            });
        }

        /// <summary>
        /// Creates the lists that ShowMartial, SetSkill and the server callbacks clear and append
        /// to, so it must run first. It also loads the button label sprites through ResourceManager
        /// paths.
        /// </summary>
        private void Awake()
        {
            skilla = new List<int>();

            noEquipSkillsListone = new List<int>();
            noEquipSkillsList = new List<int>();

            string path;
            path = ResourceManager.GetPath(false, true, "Martial/zi-qiehuan");
            Btn_Exchange.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Forge/zi_xiexia");
            Btn_Unload.transform.Find("name").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

        }
        /// <summary>
        /// Drives the countdown by passing the current game time to the Timer each frame; the Timer
        /// decides when TimerCallBack fires.
        /// </summary>
        private void Update()
        {
            if (TimerSpan == null)
            {
                return;
            }

            float curtime = Time.time;
            TimerSpan.exec(curtime);
        }

    }

}

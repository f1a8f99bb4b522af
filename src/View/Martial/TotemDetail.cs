/*
 * Runs the totem panel: it ranks the player's owned totem ids into seven fixed family slots, fills
 * the slot list, and shows the selected totem's details, cost and action button. Init builds the
 * slots through GetTotemsList and selects slot 0. MartialStatePanel renders one skill and wires
 * the button to SkillLevelUp. That method checks gold and materials, then posts either a level-up
 * or a mount request. Level-up replies go through SetBuyOver and refreshSkill to refresh one slot,
 * while mount replies rebuild everything through Init. The selected slot index chooseBringSkill
 * and the static Tuteng array, which totemlist aliases, are the state these methods share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Martial
{
    /// <summary>
    /// Expects BringSkillList to have children named "0" to "6", each carrying a TotemItem and a
    /// "choose" child, and expects go to hold the TotemsState/... and LastPointText/... paths
    /// looked up below.
    /// </summary>
    public class TotemDetail : MonoBehaviour
    {
        /// <summary>
        /// 图腾排序
        /// </summary>
        private static int[] Tuteng;
        
        public Text LastPointText;
        /// <summary>
        /// 图腾状态
        /// </summary>
        public GameObject TotemsState;
        /// <summary>
        /// 图腾选择状态
        /// </summary>
        public GameObject ChooseMartial;
        /// <summary>
        /// 技能锁定状态
        /// </summary>
        public GameObject LockMartial;
        /// <summary>
        /// 可选图腾列表状态
        /// </summary>
        public GameObject NoEquipSkillGrid;
        /// <summary>
        /// 卸载护符按钮
        /// </summary>
        public Button Btn_Unload;
        //记录玩家所选择图腾
        private int chooseBringSkill;

        /// <summary>
        /// Root object under which MartialStatePanel finds the name, description and label Text
        /// components by path. It is separate from this component's own gameObject, which is used
        /// for the button paths.
        /// </summary>
        public GameObject go;
        //携带的技能list
        public GameObject BringSkillList;

        /// <summary>
        /// Holds the same array reference that GetTotemsList returns, so it aliases the static
        /// Tuteng and changes whenever that array is updated.
        /// </summary>
        private int[] totemlist;

        private List<int> totos;
        //升级信息
        public GameObject UseInfo;
        //自动购买默认选中
        public Toggle Toggle_AutoBuy;
        //突破石信息
        public GameObject Strone;

        public void Awake()
        {
            // Resets the shared static table to the base id of each of the seven totem families.
            // Every instance writes to the same array, so this also discards higher levels
            // recorded by an earlier panel.
            Tuteng = new int[7] { 73400, 73200, 73600, 73800, 74000, 74200, 74400 };
        }

        void Start()
        {
        }

        void Update()
        {
        }

        public void Init()
        {
            TotemsState.gameObject.SetActive(true);
            ChooseMartial.gameObject.SetActive(false);
            // Each entry becomes the highest owned id in its family, or stays at the family base
            // id if none is owned. Slot i therefore always maps to the same family.
            totemlist = GetTotemsList(UserModel.Totems); //图腾排序
            // Loads skill data in slot order, so AllTotems[i] is meant to describe totemlist[i].
            List<SkillVO> AllTotems = totemlist.Select(skillId => Singleton<StaticHttpData>.Instance.GetSkill(skillId)).Where(skill => skill != null).ToList();
            for (int i = 0; i < 7; i++)
            {
                GameObject go = BringSkillList.transform.Find(i.ToString()).gameObject;
                // State 1 marks a slot whose best id is actually owned. State 0 marks the base
                // entry shown for a family the player has not mounted yet.
                if (UserModel.Totems.Contains(totemlist[i]))
                {
                    Debug.Log("ahdeo;aw9rf0[weru[wa'iref" + totemlist[i]);
                    go.GetComponent<TotemItem>().SetTotemItem(this, i, 1, AllTotems[i]);
                }
                else
                {
                    go.GetComponent<TotemItem>().SetTotemItem(this, i, 0, AllTotems[i]);
                }
                // Selects slot 0 after each rebuild, so Init always ends with the first totem
                // focused and the auto-buy flag passed as 0.
                if (i == 0)
                {
                    chooseBringSkill = i;
                    go.GetComponent<TotemItem>().ClickSkill(0);
                }
            }
        }

        public void CloseChoose()
        {
            // Clears the "choose" highlight on every slot, not just the current one.
            for (int i = 0; i < BringSkillList.transform.childCount; i++)
            {
                BringSkillList.transform.GetChild(i).Find("choose").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 进行排序
        /// </summary>
        /// <returns></returns>
        public int[] GetTotemsList(List<int> Totems)
        {
            // With a null list the table is returned unchanged, holding either the defaults or
            // whatever an earlier call stored.
            if (Totems!=null)
            {
                foreach (var VARIABLE in Totems)
                {
                    // Integer division by 100 picks the family, and the value is kept only when it
                    // is higher than the stored one. For example, 73203 / 100 = 732, and 73203 >
                    // 73200, so Tuteng[1] becomes 73203. Ids from other families are ignored.
                    if (VARIABLE /100 == 734 && VARIABLE > Tuteng[0])
                    {
                        Tuteng[0] = VARIABLE;
                    }
                    if (VARIABLE /100 == 732 && VARIABLE > Tuteng[1])
                    {
                        Tuteng[1] = VARIABLE;
                    }
                    if (VARIABLE /100 == 736 && VARIABLE > Tuteng[2])
                    {
                        Tuteng[2] = VARIABLE;
                    }
                    if (VARIABLE /100 == 738 && VARIABLE > Tuteng[3])
                    {
                        Tuteng[3] = VARIABLE;
                    }
                    if (VARIABLE /100 == 740 && VARIABLE > Tuteng[4])
                    {
                        Tuteng[4] = VARIABLE;
                    }
                    if (VARIABLE /100== 742 && VARIABLE > Tuteng[5])
                    {
                        Tuteng[5] = VARIABLE;
                    }
                    if (VARIABLE /100 == 744 && VARIABLE > Tuteng[6])
                    {
                        Tuteng[6] = VARIABLE;
                    }
                    
                }
            }
            // Returns the static array itself rather than a copy, so callers share it with later
            // calls.
            return Tuteng;
        }

        /// <summary>
        /// 选中技能状态面板
        /// </summary>
        /// <param name="ChooseSkillVo"></param>
        /// <param name="chooseSkill"></param>
        public void MartialStatePanel(SkillVO ChooseSkillVo,int chooseSkill,int isPadded = 0)
        {
            // Only the value 1 turns auto-buy on; any other value turns it off.
            if (isPadded == 1)
            {
                Toggle_AutoBuy.isOn = true;
            }
            else
            {
                Toggle_AutoBuy.isOn = false;
            }
            TotemsState.SetActive(true);
            ChooseMartial.SetActive(false);
            ChooseMartial.transform.parent.Find("Line").gameObject.SetActive(false);
            LockMartial.SetActive(false);
            // Removes the highlight from the previously selected slot before recording the new
            // index. Reselecting the same slot leaves its highlight alone.
            if (chooseBringSkill != chooseSkill)
            {
                BringSkillList.transform.GetChild(chooseBringSkill).Find("choose").gameObject.SetActive(false);
                chooseBringSkill = chooseSkill;
            }
            // True when the skill's unlock level is above the player's level. In that case the
            // name gets a "not activated" suffix, and only the requirement text is shown.
            bool isEmpty = ChooseSkillVo.unlock >
                           Singleton<UserModel>.Instance.Level;
            //图腾名称
            Text martialName = go.transform.Find("TotemsState/TopInfo/martialName").GetComponent<Text>();
            //未激活的名字加锁定
            martialName.text = ChooseSkillVo.name;
            martialName.color = MartialController.skillQuality[ChooseSkillVo.quality];

            if (isEmpty)
            {
                martialName.text += Singleton<LanguageSystem>.Instance.getText("MartialDetail", "wjs");//（未激活）
            }

            //图腾说明
            Text detailText = go.transform.Find("TotemsState/detailText").GetComponent<Text>();
            string desc = string.Empty;
            //是否激活
            if (isEmpty)
            {
                // The closing </color> tag expects the localized prefix to open a color tag.
                desc += Singleton<LanguageSystem>.Instance.getText("Totem", "totemExplain") + ChooseSkillVo.desc + "</color>\n";//【图腾说明】
            }
            else if (!isEmpty)
            {
                desc += Singleton<LanguageSystem>.Instance.getText("Totem", "sm") + ChooseSkillVo.desc + "\n";//【说明】
                if (ChooseSkillVo.next_id != 0)
                {
                    desc += Singleton<LanguageSystem>.Instance.getText("Totem", "totemnextlevel") + Singleton<StaticHttpData>.Instance.GetSkill(ChooseSkillVo.next_id).desc + "\n";//【下一等级技能】
                }
                else
                {
                    desc += Singleton<LanguageSystem>.Instance.getText("Totem", "ymj") + "\n";//【已满级】
                }
            }
          
            if (!isEmpty)
            {
                string levelColor;
                // Red when the skill is already at max level or the next level needs a higher
                // player level; lime when the next level is reachable now.
                if (ChooseSkillVo.next_id == 0 || Singleton<StaticHttpData>.Instance.GetSkill(ChooseSkillVo.next_id).unlock > Singleton<UserModel>.Instance.Level)
                {
                    levelColor = "red";
                }
                else
                {
                    levelColor = "lime";
                }
                //可以强化
                if (ChooseSkillVo.next_id != 0)
                {
                    // The localized "xydj" text is expected to end inside a color tag, so the
                    // color name is spliced straight after it.
                    desc += Singleton<LanguageSystem>.Instance.getText("Totem", "xydj") + levelColor + Singleton<LanguageSystem>
                                .Instance.getText("MartialDetail", "xydjj") + Singleton<StaticHttpData>.Instance.GetSkill(
                                ChooseSkillVo.next_id).unlock + Singleton<LanguageSystem>.Instance.getText("MartialDetail", "ji");//【下一等级需角色等级：“+颜色+””X的黄色字样【级】
                }
                else
                {
                    desc += Singleton<LanguageSystem>.Instance.getText("MartialDetail", "yddj");//已达到最高等级
                }
            }
            else
            {
                desc += Singleton<LanguageSystem>.Instance.getText("MartialDetail", "jsdj") + ChooseSkillVo.unlock + Singleton<LanguageSystem>.Instance.getText("MartialDetail", "j");//技能需要等级
            }
            // item_num is read as "itemId_count". For example, "30015_5" means 5 of item 30015 are
            // needed per upgrade.
            string[] num = ChooseSkillVo.item_num.Split('_');
            int HaveNumber;
            if (Singleton<PackageModel>.Instance.GetItemByItemId(int.Parse(num[0])) != null)
            {
                HaveNumber = Singleton<PackageModel>.Instance.GetItemNumById(int.Parse(num[0]));
            }
            else
            {
                HaveNumber = 0;
            }

            // The material and gold rows and the auto-buy toggle appear only when a next level
            // exists, and are hidden at max level.
            if (ChooseSkillVo.next_id != 0)
            {
                UseInfo.gameObject.SetActive(true);
                Toggle_AutoBuy.gameObject.SetActive(true);
                int needNumber = int.Parse(num[1]);
                ItemVO itemVo = Singleton<StaticHttpData>.Instance.GetItem(int.Parse(num[0]));
                int HaveItem = Singleton<PackageModel>.Instance.GetItemNumById(int.Parse(num[0]));
                string HaveNumColor;
                // Green when the bag holds at least the required count, red otherwise.
                if (HaveItem >= needNumber)
                {
                    HaveNumColor = "#57F10B";
                }
                else
                {
                    HaveNumColor = "#E41401";
                }

                // Arguments {3}/{2} print owned over needed. For example, 3 owned and 5 needed
                // shows "3/5" in red.
                UseInfo.transform.Find("material/materialText").GetComponent<Text>().text = String.Format("{0}\t<color={1}>{3}/{2}</color>", Singleton<StaticHttpData>.Instance.GetItem(int.Parse(num[0])).name, HaveNumColor, needNumber, HaveItem);

                int getGold = Singleton<StaticHttpData>.Instance.GetSkill(ChooseSkillVo.id).levelup_gold;
                // Orange only when the cost is strictly below the player's gold, so gold exactly
                // equal to the cost is shown in red.
                string GoldColor = getGold < Singleton<UserModel>.Instance.Gold ? "#FF7800" : "#E41401";

                UseInfo.transform.Find("price/priceText").GetComponent<Text>().text = String.Format("<color={1}>{0}</color>", getGold, GoldColor);
            }
            else
            {
                UseInfo.gameObject.SetActive(false);
                Toggle_AutoBuy.gameObject.SetActive(false);
            }



            go.transform.Find("TotemsState/GameObject/price").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("MartialDetail","xhtq");
            go.transform.Find("TotemsState/GameObject/Toggle/Label").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("MartialDetail","zdgm");
            go.transform.Find("LastPointText/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("MartialDetail", "hd");
            detailText.text = desc;
            Debug.Log("aa[0]="+num[0]);
            //背包物品的描述
            ItemVO itemInfo = Singleton<StaticHttpData>.Instance.GetItem(int.Parse(num[0]));
            // When the material item has no data, the method stops here, leaving the stone icon
            // and the action button as they were from the previous selection.
            if (itemInfo == null)
            {
                return;
            }
            SetStroneInfo(Strone, itemInfo, int.Parse(num[1]));

            // Configures the action button only when the shown skill is the current best entry of
            // one of the seven families.
            foreach (int VARIABLE in totemlist)
            {
                if (VARIABLE==ChooseSkillVo.id)
                {
                    if (UserModel.Totems.Contains(ChooseSkillVo.id))
                    {
                        // An owned totem gets the upgrade label. The button invokes
                        // SkillLevelUp(1) while a next level exists and is disabled at max level.
                        string path = ResourceManager.GetPath(false, true, "Martial/zi-shengji");
                        //强化、充能   加注名字
                        gameObject.transform.Find("TotemsState/martialUpBtn/name").GetComponent<Image>().sprite =
                            Resources.Load<Sprite>(path);
                        gameObject.transform.Find("TotemsState/martialUpBtn/name").GetComponent<Image>().SetNativeSize();
                        if (ChooseSkillVo.next_id != 0)
                        {
                            // Assigning a new event replaces all earlier listeners, so reselecting
                            // slots does not stack several click handlers.
                            Button.ButtonClickedEvent ench = new Button.ButtonClickedEvent();
                            ench.AddListener(() =>
                            {
                                SkillLevelUp(1);
                            });
                            gameObject.transform.Find("TotemsState/martialUpBtn").GetComponent<Button>().onClick =
                                ench;
                            gameObject.transform.Find("TotemsState/martialUpBtn").GetComponent<Button>().interactable =
                                true;
                        }
                        else
                        {
                            gameObject.transform.Find("TotemsState/martialUpBtn").GetComponent<Button>().interactable =
                                false;
                        }
                    }
                    else
                    {
                        // A totem that is not owned gets the mount label and always invokes
                        // SkillLevelUp(2).
                        string path = ResourceManager.GetPath(false, true, "Martial/zi-chongmai");
                        gameObject.transform.Find("TotemsState/martialUpBtn/name").GetComponent<Image>().sprite =
                            Resources.Load<Sprite>(path);
                        gameObject.transform.Find("TotemsState/martialUpBtn/name").GetComponent<Image>().SetNativeSize();
                        Button.ButtonClickedEvent ench = new Button.ButtonClickedEvent();
                        ench.AddListener(() =>
                        {
                            SkillLevelUp(2);
                        });
                        gameObject.transform.Find("TotemsState/martialUpBtn").GetComponent<Button>().onClick = ench;
                        gameObject.transform.Find("TotemsState/martialUpBtn").GetComponent<Button>().interactable = true;
                    }
                }
            }

        }

        /// <summary>
        /// 技能升级
        /// </summary>
        /// <param name="i"></param>
        void SkillLevelUp(int i)
        {
            // Clears any level-up effect still playing, so a new one can be created.
            if (MartialController.Instance.isShowEffect)
            {
                MartialController.Instance.DestoryEffect();
            }

            AudioManager.Instance.PlayClick();
            // Reads the skill from the selected slot's TotemItem rather than from the panel
            // arguments. After SetBuyOver this is already the new level.
            SkillVO chooseSkill = BringSkillList.transform.GetChild(chooseBringSkill).GetComponent<TotemItem>()
                .SkillInfo;
            SkillVO nextSkill = Singleton<StaticHttpData>.Instance.GetSkill(chooseSkill.next_id);
            // The request is blocked only when the cost exceeds the player's gold, so equal gold
            // is allowed here.
            if (chooseSkill.levelup_gold >
                Singleton<UserModel>.Instance.Gold)
            {
                AudioManager.Instance.PlayError();
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("MartialDetail", "zzmq"));
                return;
            }
            string[] num = chooseSkill.item_num.Split('_');
            // The material check is skipped when auto-buy is on. The request then carries isPay=1
            // and leaves any shortfall to the server.
            if (!Toggle_AutoBuy.isOn)
            {
                int HaveNumber;
                if (Singleton<PackageModel>.Instance.GetItemByItemId(int.Parse(num[0])) != null)
                {
                    HaveNumber = Singleton<PackageModel>.Instance.GetItemNumById(int.Parse(num[0]));
                }
                else
                {
                    HaveNumber = 0;
                }
                if ((HaveNumber < int.Parse(num[1])))
                {
                    AudioManager.Instance.PlayError();
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("Totem","clbg"));//材料不足
                    return;
                }
            }
            // Mode 1 upgrades an owned totem. The isPay field is added only when auto-buy is on,
            // and is omitted otherwise.
            if (i == 1)
            {
                int isPadded = Toggle_AutoBuy.isOn ? 1 : 0;
                Debug.Log("打印技能升级");
                WWWForm form = new WWWForm();
                form.AddField("skillId", chooseSkill.id);
                if (isPadded != 0)
                {
                    Debug.Log("adw;iwahe;foewueofwo['fehwjoifehasdfiojls;o");
                    form.AddField("isPay", isPadded);
                }
                HTTP.JsonAct("?act=Skill.levelUp", form, (ret) =>
                {
                    // The package update and the slot refresh run inside the effect's completion
                    // callback, so the UI changes only after the level-up effect finishes.
                    MartialController.Instance.CreateEffect("VFX/u_lvup", MartialController.Instance.View.gameObject,
                        () =>
                        {
                            Debug.Log(ret.data.ToJson());
                            if (ret.Data.Contains("packageChange"))
                            {
                                PackageChangeVO vo = ret.Data["packageChange"].GetType<PackageChangeVO>();
                                Singleton<PackageModel>.Instance.ModifyPackage(vo);
                            }
                            SetBuyOver(chooseSkill, isPadded);
                        });
                });
            }
            if (i == 2)
            {
                int isPadded = Toggle_AutoBuy.isOn ? 1 : 0;
                WWWForm form = new WWWForm();
                // Mount indices are offset by 15 from the slot index. For example, slot 0 is sent
                // as 15 and slot 6 as 21.
                form.AddField("index", chooseBringSkill+15);
                print(chooseBringSkill);
                form.AddField("skillId", chooseSkill.id);
                if (isPadded!=0)
                {
                    form.AddField("isPay", isPadded);
                }
                HTTP.JsonAct(
                    "?act=Skill.mountSkill", form, (ret) =>
                    {
                        if (ret.Data.Contains("packageChange"))
                        {
                            print(ret.Data.ToJson());
                            PackageChangeVO vo = ret.Data["packageChange"].GetType<PackageChangeVO>();
                            Singleton<PackageModel>.Instance.ModifyPackage(vo);
                        }
                        GameObject go = BringSkillList.transform.Find(chooseBringSkill.ToString()).gameObject;
                        // Adds the mounted id locally, so the following Init counts it as owned
                        // and ranks it into its family slot.
                        UserModel.Totems.Add(chooseSkill.id);
                        Debug.Log("SADHOAWIYHEDWAOE"+ chooseSkill.id);
                        foreach (int VARIABLE in UserModel.Totems)
                        {
                            Debug.Log("UGHAIUHDIWA"+VARIABLE);
                        }
                        // Rebuilds all seven slots and reselects slot 0 instead of keeping the
                        // mounted slot selected.
                        Init();

                    });

            }
            // These notice updates run as soon as a request has been issued, not inside the
            // response callbacks. They also run when i is neither 1 nor 2.
            ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Martial_TotemBtn.ToString(),MartialController.Instance.ValidateShowTotem(null));
            ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_MartialBtn.ToString(), MartialController.Instance.ValidateShowHUDSkill(null));
        }

        private void SetStroneInfo(GameObject IconGO,ItemVO Info,int num)
        {
            Image ItemIcon = IconGO.transform.Find("Image").GetComponent<Image>();
            // An icon value of "0" falls back to the icon/item_1 sprite.
            if (Info.icon == "0")
            {
                ItemIcon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                ItemIcon.overrideSprite = Resources.Load("icon/" + Info.icon, typeof(Sprite)) as Sprite;
            }
            ItemIcon.SetNativeSize();
            // Centers the anchors after SetNativeSize, so the sprite keeps its native size in the
            // middle of the frame.
            ItemIcon.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            ItemIcon.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
            Text ItemCountText = IconGO.transform.Find("Level").GetComponent<Text>();
            // Shows the required count, for example "x5", not the amount owned.
            ItemCountText.text = string.Format("x{0}", num + "");

            // Reuses the UV effect component if present, clearing its old effect first, or adds
            // one. This way, switching to a lower-quality item does not leave a previous glow
            // behind.
            UIUVEffectItem effectItem = IconGO.GetComponent<UIUVEffectItem>();
            if (effectItem != null)
            {
                effectItem.DestoryEffect();
            }
            else
            {
                effectItem = IconGO.AddComponent<UIUVEffectItem>();
            }

            // Picks the frame sprite by quality. Only qualities 3 to 5 get an animated effect, and
            // values outside 0 to 5 leave the frame as it was.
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
                    effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4,4,new Vector3(1f,1f,1f),16,14);
                    break;
                case 4:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"),4,4,new Vector3(1f,1f,1f),16,14);
                    break;
                case 5:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5,5,new Vector3(0.8f,0.8f,0.8f),25,14);
                    break;
            }
        }

        /// <summary>
        /// 选择图腾状态面板
        /// </summary>
        public void SetMartialList(int chooseSkill, SkillVO skillInfo)
        {
            TotemsState.gameObject.SetActive(false);
            ChooseMartial.gameObject.SetActive(true);
            ChooseMartial.transform.parent.Find("Line").gameObject.SetActive(true);
            // Same selection bookkeeping as in MartialStatePanel: the old slot's highlight is
            // cleared and the new index is stored.
            if (chooseBringSkill != chooseSkill)
            {
                BringSkillList.transform.GetChild(chooseBringSkill).Find("choose").gameObject.SetActive(false);
                chooseBringSkill = chooseSkill;
            }
            // The unload button is shown only when the slot already holds a skill.
            if (skillInfo != null)
            {
                Btn_Unload.gameObject.SetActive(true);
            }
            else
            {
                Btn_Unload.gameObject.SetActive(false);
            }
            // Empties the candidate grid.
            DisplayUtils.DestoryAllChildren(NoEquipSkillGrid.transform);
        }

        private void SetBuyOver(SkillVO chooseSkill, int isPadded = 0)
        {
            // Moves the slot to the next level's data. The server is assumed to have accepted the
            // upgrade by the time this callback runs.
            SkillVO nextSkill = Singleton<StaticHttpData>.Instance.GetSkill(chooseSkill.next_id);
            BringSkillList.transform.GetChild(chooseBringSkill).GetComponent<TotemItem>().SkillInfo = nextSkill;
            refreshSkill();
            // Re-renders the slot as owned, then clicks it again with the same auto-buy flag.
            BringSkillList.transform.GetChild(chooseBringSkill).GetComponent<TotemItem>().ClickSkill(isPadded);

            for (int i = 0; i < BringSkillList.transform.childCount; i++)
            {

                // Re-evaluates the new-item marker on every slot, since the upgrade may have
                // consumed gold or materials.
                BringSkillList.transform.GetChild(i).GetComponent<TotemItem>().CheckNewIcon();
            }
        }

        private void refreshSkill()
        {
            GameObject skillItem = BringSkillList.transform.GetChild(chooseBringSkill).gameObject;
            SkillVO chooseSkill = skillItem.GetComponent<TotemItem>().SkillInfo;
            // Forces state 1, because a slot reaching this path always holds an owned totem.
            skillItem.GetComponent<TotemItem>().SetTotemItem(this, chooseBringSkill, 1, chooseSkill);
        }


    }
}

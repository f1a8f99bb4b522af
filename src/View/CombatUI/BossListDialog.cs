/*
 * Shows the player's boss stages as a scrolling list and lets the player fight, reset or mop up
 * bosses. Init fetches the boss list, the used mop-up count and the highest reached stage from the
 * server. RefreshBossList then rebuilds one row per boss, and SetMopInfo sets up the mop-up
 * button. Row clicks close the dialog and send a fight request. Reset buttons send a reset request
 * and rebuild the rows from the returned list. The mop-up button runs the mop-up request, either
 * directly or after a confirmation dialog.
 */
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Controller.CombatUI;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using LitJson;
using Galletor.Hunter.Manager;
using System.Collections.Generic;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Combat.Data;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/BossListDialog")]
    public class BossListDialog : DialogBase
    {
        public GameObject grid;
        public Button MopUp_Button;
        public Text MopTimeText;
        /// <summary>
        /// Raw server entries. Each row reads its "sid", "num" and "reset" fields.
        /// </summary>
        List<JsonData> BossList;
        /// <summary>
        /// Number of mop-ups already used, compared against the VIP limit in SetMopInfo.
        /// </summary>
        private int mopTime;
        /// <summary>
        /// Highest reached stage sid. Rows with a larger sid are drawn locked, and the row with an
        /// equal sid gets the new icon.
        /// </summary>
        private int StatgId;
        #region init
        /// <summary>
        /// BossList and StatgId are assigned before RefreshBossList, and mopTime before SetMopInfo,
        /// because both methods read these fields.
        /// </summary>
        public void Init()
        {
            HTTP.JsonAct("?act=Fight.getBoss", null, (ret) =>
            {
                print("boss列表信息" + ret.data.ToJson());
                BossList = ret.Data["bossList"].asList();
                mopTime = (int)ret.data["bossMopupNum"];
                StatgId = (int)ret.data["MaxStage"];
                RefreshBossList();
                SetMopInfo();
            }, true);
        }


        /// <summary>
        /// Chooses one of three button states from the VIP limit maxNum (boss_quick_num) and the
        /// used count mopTime.
        /// </summary>
        private void SetMopInfo()
        {
            var maxNum = Singleton<StaticHttpData>.Instance.GetVipByVipLevel(Singleton<UserModel>.Instance.Viplv).boss_quick_num;
            string color;
            // Example: with maxNum 5 and mopTime 2, 3 remain, so the button is green and runs
            // MopUpExcute at once. With maxNum 0 and mopTime 1, the mopTime < 3 branch applies and
            // the click opens a confirmation first. With mopTime 3 and nothing remaining, the
            // button is greyed, red and not interactable.
            if (maxNum - mopTime > 0)
            {
                color = "#57F10B";
                MopUp_Button.GetComponent<Image>().material = null;
                MopUp_Button.transform.Find("Image").GetComponent<Image>().material = null;
                MopUp_Button.interactable = true;
                // Old listeners are cleared so that repeated calls don't stack handlers.
                MopUp_Button.onClick.RemoveAllListeners();
                MopUp_Button.onClick.AddListener(MopUpExcute);
            }
            else if (mopTime < 3)
            {
                color = "#57F10B";
                MopUp_Button.GetComponent<Image>().material = null;
                MopUp_Button.transform.Find("Image").GetComponent<Image>().material = null;
                MopUp_Button.interactable = true;
                MopUp_Button.onClick.RemoveAllListeners();
                MopUp_Button.onClick.AddListener(MopUpBtn);
            }
            else
            {
                color = "#E41401";
                Material mat = Resources.Load<Material>("Materials/Grey Material");//灰 
                MopUp_Button.GetComponent<Image>().material = mat;
                MopUp_Button.transform.Find("Image").GetComponent<Image>().material = mat;
                MopUp_Button.interactable = false;
            }
            // The template receives the colour, the remaining count (maxNum - mopTime) and maxNum.
            MopTimeText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("BossListDialog", "MopTime", color, maxNum - mopTime, maxNum);

        }
        #endregion

        /// <summary>
        /// Destroys the current rows and builds one BossListDetail row per BossList entry, looking
        /// up each row's scene and NPC from static data. The row's GameObject name holds the scene
        /// sid, which the click handler later parses back into the boss id.
        /// </summary>
        private void RefreshBossList()
        {
            RemoveAllChild(grid);
            int senceSid = StatgId;
            int number = 0;
            for (int i = 0; i < BossList.Count; i++)
            {
                var item = DisplayUtils.CreateUiToParent("GUI/CombatUI/BossListDetail", grid.transform);
                var sence = Singleton<StaticHttpData>.Instance.GetSence((int)BossList[i]["sid"]);
                var npc = Singleton<StaticHttpData>.Instance.GetNpc(sence.npc_id);
                item.transform.Find("HeadIcon/Text").GetComponent<Text>().text = string.Format("{0}级", npc.lv);
                item.name = sence.sid.ToString();
                item.transform.Find("ResetBtn").GetComponent<Button>().onClick.RemoveAllListeners();
                item.transform.Find("ResetBtn").gameObject.SetActive(false);

                // A row is locked when its sid is past StatgId or the player's Level is below the
                // scene's level_in. A locked row gets grey materials, a non-interactable button
                // and no click listener.
                if (sence.sid > senceSid || sence.level_in > Singleton<UserModel>.Instance.Level)
                {
                    Material mat = Resources.Load<Material>("Materials/Grey Material");//灰       
                    item.transform.Find("SenceName").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("BossListDialog", "SenceName", sence.name);
                    item.transform.Find("BossName").GetComponent<Text>().text = string.Format("<color=grey>{0} {1}级</color>", npc.name, npc.lv);
                    item.transform.Find("Time").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("BossListDialog", "Lock", npc.lv);
                    item.transform.Find("HeadIcon/HeadIcon").GetComponent<Image>().overrideSprite = Resources.Load("icon/head/74X74/" + npc.icon, typeof(Sprite)) as Sprite;
                    item.transform.Find("HeadIcon/HeadIcon").GetComponent<Image>().material = mat;
                    item.transform.Find("HeadIcon/Text").GetComponent<Text>().text = string.Format("{0}级", npc.lv);
                    item.GetComponent<Button>().interactable = false;
                    item.GetComponent<Image>().material = mat;
                }
                else
                {
                    item.transform.Find("SenceName").GetComponent<Text>().text = sence.name;
                    item.transform.Find("BossName").GetComponent<Text>().text = npc.name + " " + npc.lv + "级";
                    // Remaining count is 3 minus the entry's "num", so a num of 1 shows 2 in
                    // green. When num reaches 3, the row switches to the reset button.
                    item.transform.Find("Time").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("BossListDialog", "Time", 3 - (int)BossList[i]["num"]);
                    if (3 - (int)BossList[i]["num"] > 0)
                    {
                        item.transform.Find("Time").GetComponent<Text>().color = Color.green;
                        item.transform.Find("ResetBtn").gameObject.SetActive(false);
                    }
                    else
                    {
                        //显示重置按钮                     
                        item.transform.Find("ResetBtn").gameObject.SetActive(true);
                        Debug.Log("_sence.reset_num=" + sence.reset_num);
                        // When the reset count has reached the scene's reset_num, the reset button
                        // is shown grey and disabled.
                        if ((int)BossList[i]["reset"] >= sence.reset_num)
                        {
                            Material mat = Resources.Load<Material>("Materials/Grey Material");//灰                          
                            item.transform.Find("ResetBtn").GetComponent<Image>().material = mat;
                            item.transform.Find("ResetBtn").GetComponent<Button>().interactable = false;
                        }
                        else
                        {
                            item.transform.Find("ResetBtn").GetComponent<Button>().interactable = true;
                            item.transform.Find("ResetBtn").GetComponent<Image>().material = null;
                            int can = 0;
                            // Example: reset_num 3 and reset 1 give can = 2. Together with
                            // reset_cost, this fills the "xhcz" confirmation text.
                            can = sence.reset_num - (int)BossList[i]["reset"];
                            if (can < 0)
                            {
                                can = 0;
                            }
                            string info = string.Format("{0}", Singleton<LanguageSystem>.Instance.getReplaceTxt("BossListDialog", "xhcz", sence.reset_cost, can));
                            // The handler captures this row's sence and info, so each row's reset
                            // confirms and posts its own sid.
                            item.transform.Find("ResetBtn").GetComponent<Button>().onClick.AddListener(() =>
                            {
                                DialogSystem.Instance.ShowAffirmDialog(info, Singleton<LanguageSystem>.Instance.getText("BossListDialog", "czcs"), () =>
                                {
                                    WWWForm form = new WWWForm();
                                    form.AddField("bossId", sence.sid);
                                    HTTP.JsonAct("?act=Fight.resetBoss", form, (ret) =>
                                    {
                                        // Only BossList is replaced from the reset response.
                                        // mopTime and StatgId keep their values while the rows are
                                        // rebuilt.
                                        BossList = ret.Data["bossList"].asList();
                                        RefreshBossList();
                                    }, true);
                                });
                            });
                        }
                        // Overwrites the count text set above with the "NoneTime" text in red.
                        item.transform.Find("Time").GetComponent<Text>().color = Color.red;
                        item.transform.Find("Time").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("BossListDialog", "NoneTime");
                    }
                    item.transform.Find("HeadIcon/HeadIcon").GetComponent<Image>().overrideSprite = Resources.Load("icon/head/74X74/" + npc.icon, typeof(Sprite)) as Sprite;
                    item.transform.Find("HeadIcon/Text").GetComponent<Text>().text = string.Format("{0}级", npc.lv);
                    // The row's name is copied into a local, so the handler parses this row's sid.
                    string name = item.name;
                    item.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // The dialog is closed before ChooseBossBtn runs.
                        close();
                        ChooseBossBtn(name);
                    });
                }

                //进入最大关卡
                if (senceSid == sence.sid)
                {
                    // Marks the row whose sid equals StatgId and remembers its index for
                    // scrolling.
                    item.transform.Find("NewIcon").gameObject.SetActive(true);
                    number = i;
                }
            }
            // Example: if the marked row is at index 4, the grid moves to y = 404. When the marked
            // row is at index 0, or no row matches, the grid position is left unchanged.
            if (number != 0)
            {
                float noww = 101 * number;
                grid.transform.localPosition = new Vector3(grid.transform.localPosition.x, noww);
            }

            return;
        }

        /// <summary>
        /// Receives a row name holding the scene sid. If CanCombatSpecial is false, it returns
        /// without sending a request.
        /// </summary>
        private void ChooseBossBtn(string name)
        {
            if (!CombatUIController.Instance.CanCombatSpecial)
            {
                return;
            }

            int bossId = int.Parse(name);
            WWWForm form = new WWWForm();
            form.AddField("bossId", bossId);
            HTTP.JsonAct("?act=Fight.fightBoss", form, delegate (GameResponse ret)
            {
                CombatLog log = ret.data.GetType<CombatLog>();
                // The fight coroutine starts on M6Main.Instance rather than on this dialog, and
                // receives the CombatLog parsed from the response.
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.BossFight(log));
            }, true);
        }

        #region 扫荡按钮
        /// <summary>
        /// Shows the "sfqrsd" confirmation and runs MopUpExcute only when the player confirms.
        /// </summary>
        private void MopUpBtn()
        {
            DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getText("BossListDialog", "sfqrsd"), Singleton<LanguageSystem>.Instance.getText("BossListDialog", "sdbs"), MopUpExcute);
        }
        /// <summary>
        /// Sends the mop-up request and shows the returned items. When the response includes
        /// "packageChange", it is applied to PackageModel. The dialog then closes.
        /// </summary>
        private void MopUpExcute()
        {
            HTTP.JsonAct("?act=Fight.mopup", null, delegate (GameResponse ret)
            {
                //获得界面回调
                DialogSystem.Instance.ShowGetItemDialog(ret.data, Singleton<LanguageSystem>.Instance.getText("BossListDialog", "sdbs"), Singleton<LanguageSystem>.Instance.getText("BossListDialog", "gxhd"));

                if (ret.data["packageChange"] != null)
                {
                    PackageChangeVO package = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(package);
                }
                close();
            }, true);
        }



        #endregion
        #region 替换UI方法
        /// <summary>
        /// Loads and instantiates a prefab, optionally parents it, and resets its local scale,
        /// position, rotation and sizeDelta.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            Object prefabToLoad = Resources.Load(prefabPath);
            GameObject newUi = Instantiate(prefabToLoad) as GameObject;
            if (parent != null)
            {
                newUi.transform.SetParent(parent.transform);
            }
            newUi.transform.localScale = Vector3.one;
            newUi.transform.localPosition = Vector3.zero;
            newUi.transform.localEulerAngles = Vector3.zero;
            newUi.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return newUi;
        }

        /// <summary>
        /// Destroys every child of the given object.
        /// </summary>
        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                Transform theChildTransform = parentGameObject.transform.GetChild(0);
                // Destroy only takes effect later in the frame. Detaching the child first lowers
                // childCount at once, which lets the while loop finish.
                theChildTransform.SetParent(null);
                Destroy(theChildTransform.gameObject);
            }
        }

        #endregion

        /// <summary>
        /// Sets the mop-up button image from a ResourceManager path, enables closing by clicking
        /// the mask, then fills the title and tip texts.
        /// </summary>
        protected override void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-yijiansaodang");
            CachedTransform.Find("MopUpBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            isClickMaskClose = true;
            base.Awake();
            transform.Find("TopName/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("combatUI", "bossListTitle");
            transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("combatUI", "bossListTips");
        }

        /// <summary>
        /// Creates the dialog view through MonoView and shows it, returning the request to the
        /// caller.
        /// </summary>
        public MonoView.CreateViewRequest<BossListDialog> Create()
        {
            var request = MonoView.Create<BossListDialog>();
            request.View.Show();
            return request;
        }
    }
}

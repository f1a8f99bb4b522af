/*
 * Offline-earnings dialog. Init requests Fight.offLineFight and renders the reply as localized
 * text: offline duration, the last scene's name, fight count, experience, gold and one line per
 * item quality. Both buttons post Fight.offLineAward, with isDiamond 1 for the double button and 0
 * for close. They then apply any package change, restart the combat display, close, and may chain
 * gift dialogs.
 */
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using static Galletor.Hunter.Framework.MonoView;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.User;
using LitJson;
using System;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.CommonUI;
using Galletor.Hunter.Controller.HUD;
using UnityEngine.UI;
using Database;
using Galletor.Hunter.Framework.Config;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/offLineFightDialog")]
    public class offLineFightDialog : DialogBase
    {
        public Text TopText;
        public Text ShowText;
        public Button DoubleBtn;
        public Button CloseBtn;

        public void Init()
        {
            HTTP.JsonAct("?act=Fight.offLineFight", null, (GameResponse ret) =>
            {
                Debug.Log("离线收益内容" + ret.data.ToJson());
                // award.time is in seconds, and whole days are folded into the hours while
                // leftover seconds are dropped: 93784 s is 1 day 2 h 3 min 4 s and shows as 26
                // hours 3 minutes.
                int time = (int)ret.data["award"]["time"];
                TimeSpan span = new TimeSpan(0, 0, 0, time);
                int hours = span.Days * 24 + span.Hours;
                string showtime = string.Format(LanguageSystem.Instance.getText("offLineFightDialog", "xsfz"), hours, span.Minutes);
                int sceneId = (int)ret.data["last_fight_npcCopy"];
                Debug.Log("当前场景ID" + sceneId);
                // The scene id comes from last_fight_npcCopy and is resolved through the static
                // scene table to get its name.
                SenceVO scene = StaticHttpData.Instance.GetSence(sceneId);
                string text = LanguageSystem.Instance.getReplaceTxt("fight", "offLineFight", showtime,
                    scene.name,
                    ret.data["award"]["fightNum"],
                    ret.data["award"]["exp"],
                    ret.data["award"]["gold"]);

                int[] numItem = GetItemNum(ret.data["award"]["items"]);
                // Both arrays are indexed by item quality 0 to 4, matching GetItemNum's five
                // counters: a rich-text colour and the language key of that quality's name.
                string[] color = { "white", "#00ff00", "#0000ff", "#7700ff", "#ff7700" };
                string[] colorkey = { "white", "green", "blue", "purple", "orange" };
                for (int i = 0; i < 5; i++)
                {
                    // A line is appended for every quality, even when its count is zero.
                    text += LanguageSystem.Instance.getText("fight", "drop item") + string.Format("<color={0}>", color[i]) + LanguageSystem.Instance.getText("common", colorkey[i]) + LanguageSystem.Instance.getText("common", "item") + "x " + numItem[i] + "</color>\n";
                }
                ShowText.text = text;
            }, true);

            // These listeners are added without clearing, so a second Init would make each click
            // send the award request twice.
            DoubleBtn.onClick.AddListener(() =>
            {
                BtnClick(true);
            });

            CloseBtn.onClick.AddListener(() =>
            {
                BtnClick(false);
            });
        }

        private int[] GetItemNum(JsonData itemData)
        {
            // Per-quality counts, all zero when items is missing. Example: items of quality 1, 1
            // and 3 yield [0, 2, 0, 1, 0]. A quality outside 0 to 4 throws
            // IndexOutOfRangeException.
            int[] numArr = new int[5];
            if (itemData == null)
            {
                return numArr;
            }
            else
            {
                System.Collections.Generic.List<JsonData> items = itemData.asList();
                foreach (JsonData item in items)
                {
                    ItemVO itemVo = StaticHttpData.Instance.GetItem((int)item["itemId"]);
                    numArr[itemVo.quality]++;
                }
            }

            return numArr;
        }

        private void BtnClick(bool isDiamond)
        {
            WWWForm param = new WWWForm();
            param.AddField("isDiamond", isDiamond == true ? 1 : 0);
            HTTP.JsonAct("?act=Fight.offLineAward", param, (ret) =>
            {
                // packageChange is optional in the reply and is applied only when present.
                if (ret.data.Contains("packageChange"))
                {
                    PackageChangeVO package = ret.data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(package);
                }

                // The coroutine runs on M6Main.Instance, so it is not tied to this dialog, which
                // closes on the next line.
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());
                close();
                if (HUDController.Instance.showGiftIcon)
                {
                    // After the quick gift dialog, the first-recharge dialog follows unless
                    // FirstGiftStatue is 1.
                    DialogSystem.Instance.QuickGiftDialog(() => {
                        if (HUDController.Instance.FirstGiftStatue != 1)
                        {
                            DialogSystem.Instance.ShowFirstRechargeDialog();
                        }
                    });
                }
            });
        }

        protected override void Awake()
        {
            base.Awake();
            transform.Find("WeaponTips/TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("combatUI", "offlineTitle");
            string path;
            path = Galletor.Hunter.Manager.ResourceManager.GetPath(false, true, "CombatUI/shuangbeijiangli");
            CachedTransform.Find("WeaponTips/BottomBtn/DoubleBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = Galletor.Hunter.Manager.ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-blue");
            CachedTransform.Find("WeaponTips/BottomBtn/CloseBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public CreateViewRequest<offLineFightDialog> Create()
        {
            var request = MonoView<offLineFightDialog>.Create();
            request.View.Show();
            return request;
        }
    }
}

/*
 * Queues short reward and task messages and shows them together in one log Text. A coroutine
 * started in Start checks the queue every frame, slides the joined lines in from above, then fades
 * them out after a pause. ShowReward also sends reward totals to the HUD, flies item icons while
 * the combat UI is active, and applies the package change to the package model. ShowTaskReward
 * puts the quest line ahead of its reward lines.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.Common;
namespace Galletor.Hunter.Combat.Huds
{
    public class CombatLogPanel : MonoBehaviour
    {

        /// <summary>
        /// Holds at most five pending lines, because AppendLine drops the oldest first. With five
        /// queued, a sixth pushes out the first one.
        /// </summary>
        private readonly List<string> mTextList = new List<string>();

        private Text mText;

        private Tween mFadeTween;

        public void AppendLine(string format, params object[] args)
        {
            while (this.mTextList.Count >= 5)
            {
                this.mTextList.RemoveAt(0);
            }


            // Without arguments the text is stored as given, so braces in a plain message are
            // never parsed as format items.
            if (args.Length == 0)
            {
                this.mTextList.Add(format);
                return;
            }

            this.mTextList.Add(string.Format(format, args));
        }

        public void ShowReward(RewardInfo reward, PackageChangeVO pcv)
        {
            if (reward == null) {
                return;
            }
            // Collects one line per positive amount for the HUD text sent at the end, separate
            // from the log lines queued through AppendLine.
            var logText = string.Empty;
            if (reward.gold > 0)
            {
                AppendLine(LanguageSystem.Instance.getText("CombatLogPanel", "jingbic"), reward.gold);
                logText += LanguageSystem.Instance.getText("CombatLogPanel", "jingbi") + reward.gold + "\n";
                
            }
            if (reward.exp > 0)
            {
                AppendLine(LanguageSystem.Instance.getText("CombatLogPanel", "jingyanc"), reward.exp);
                logText += LanguageSystem.Instance.getText("CombatLogPanel", "jingyan") + reward.exp + "\n";
                
            }
            if (reward.smelting > 0)
            {
                AppendLine(LanguageSystem.Instance.getText("CombatLogPanel", "ronglianzhic") + reward.smelting);
                logText += LanguageSystem.Instance.getText("CombatLogPanel", "ronglianzhi") + reward.smelting + "\n";
            }
            if (pcv != null)
            {
                foreach (var item in pcv.addItems)
                {
                    if (CombatUIController.Instance.View.isActiveAndEnabled) {
						var itemGo = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", TopMsgController.Instance.container);
                        itemGo.GetComponent<ItemIconView>().Init(item, null, false);
						// The icon's x offset is the item count times 30, negative for an even
						// count. For example, 3 items give x = 90 and 4 items give x = -120.
						int add = pcv.addItems.Length % 2 == 0 ? -1 : 1;
						itemGo.transform.localPosition = new Vector3(add * pcv.addItems.Length * 30, 0);
						itemGo.transform.localScale = Vector3.one;
						TopMsgController.Instance.ShowItemMove(itemGo, new Vector3(60, -400), 0.5f, 0.5f);
                    }
                    AppendLine(LanguageSystem.Instance.getText("CombatLogPanel", "huode") + " {0}", getTintItemNameById(item.itemId));
                }
                // Applied after the icons and log lines are created for every added item.
                PackageModel.Instance.ModifyPackage(pcv);
            }
            HUDController.Instance.ShowCombatGetText(logText);
        }

        public void ShowTaskReward(QuestVO quest, RewardInfo reward,PackageChangeVO pcv)
        {
            if (quest == null)
            {
                return;
            }

            // Queued before ShowReward so the quest name sits above its reward lines.
            AppendLine(LanguageSystem.Instance.getText("CombatLogPanel","renwuwancheng") + "<color=orange>" + quest.name + "</color>");
            ShowReward(reward,pcv);
        }

        protected void Awake()
        {
            this.mText = this.transform.Find("Text - Log").GetComponent<Text>();
            this.mText.text = string.Empty;
            // An own material copy lets the fade change alpha on this Text only.
            this.mText.material = new Material(this.mText.defaultMaterial);
        }


        protected void Start()
        {
            this.StartCoroutine(this.run());
        }

        private string getTintItemNameById(int id)
        {
            var itemInfo = StaticHttpData.Instance.GetItem(id);
            if (itemInfo == null)
            {
                return string.Empty;
            }

            var name = itemInfo.name;

            // The colours are indexed by item quality, so quality must lie from 0 to 4.
            var tints = new[] { "#ffffff", "#00ff00", "#0000ff", "#7700ff", "#ff7700" };
            var tint = tints[itemInfo.quality];

            // 使用<color>标签改变颜色
            var tintName = string.Format("<color={0}>{1}</color>",tint, name);
            return tintName;
        }

        private IEnumerator run()
        {
            while (true)
            {
                // An empty queue just waits one frame.
                if (this.mTextList.Count == 0)
                {
                    yield return null;
                    continue;
                }

                var buffer = new StringBuilder();
                foreach (var text in this.mTextList)
                {
                    buffer.AppendLine(text);
                }
                // Everything queued so far is shown at once; lines that arrive during the slide
                // wait for the next pass.
                this.mTextList.Clear();

                // Resets the alpha that an earlier fade may have brought to 0.
                this.mText.material.color = Color.white;
                // Starts two text heights above the current spot. After a finished slide that spot
                // is zero, so the text drops in from above.
                this.mText.rectTransform.anchoredPosition = new Vector3(this.mText.rectTransform.anchoredPosition.x, this.mText.rectTransform.anchoredPosition.y + this.mText.rectTransform.sizeDelta.y * 2);
                this.mText.text = buffer.ToString();

                // Kills a pending fade so it cannot dim the new text mid-display.
                if (this.mFadeTween != null)
                {
                    this.mFadeTween.Kill(false);
                }

                // The coroutine waits for the 0.5 s slide; the 0.5 s fade then starts after a 5 s
                // delay without blocking the next batch.
                yield return this.mText.rectTransform.DOAnchorPos(Vector2.zero, 0.5f).OnComplete(() => this.mFadeTween = this.mText.material.DOFade(0f, 0.5f).SetDelay(5f)).WaitForCompletion();
            }
        }
    }
}

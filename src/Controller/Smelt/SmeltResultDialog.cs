/*
 * Shows a smelting or reward result as a chain of floating text labels, then one label and one
 * flying icon per received item. InitItem and Init both add the received items to a shared queue
 * and create a summary label. Each label scales in, and when that tween ends ShowList schedules
 * the label's fade-out and moves the queue forward by one item through CreatItemList. The chain
 * stops when Num reaches the length of GetItem; both are then reset for the next use.
 */
namespace Galletor.Hunter.Controller.Smelt
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;

    using Galletor.Hunter.Controller.TopMsg;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Framework.Language;
    using Galletor.Hunter.Model.Package;
    using Galletor.Hunter.Util;
    using Galletor.Hunter.View.Activity;

    public class SmeltResultDialog : MonoBehaviour
    {
        //道具品质
        private static Color[] ItemQuality = new Color[]{
            Color.white,
            Color.green,
            Color.blue,
            Color.magenta,
            Color.Lerp(Color.red,Color.yellow,0.5f),
            Color.red,
        };

        /// <summary>
        /// Index of the next queued item to show. CreateItem also uses it to set that item's icon
        /// offset.
        /// </summary>
        private int Num = 0;

        private List<PackageInfoVO> GetItem = new List<PackageInfoVO>();

        /// <summary>
        /// 初始界面
        /// 
        /// </summary>
        public void InitItem(int gold, int diamond, int exp, PackageInfoVO[] items)
        {
            // Both entry points add to the same queue, so a call made before an earlier chain
            // finishes adds more items to it.
            if (items != null && items.Length > 0)
            {
                foreach (var item in items)
                {
                    this.GetItem.Add(item);
                }

            }

            // Each non-zero amount adds one translated line. If all three are zero the label is
            // empty, but it is still created, so the item chain still starts.
            string text = string.Empty;
            if (gold != 0)
            {
                text += Singleton<LanguageSystem>.Instance.getText("SmeltResultDialog", "hdjb") + gold;
            }
            if (diamond != 0)
            {
                text += "\n" + Singleton<LanguageSystem>.Instance.getText("SmeltResultDialog", "hdzs") + diamond;
            }
            if (exp != 0)
            {
                text += "\n" + Singleton<LanguageSystem>.Instance.getText("SmeltResultDialog", "hdjj") + exp;
            }
            this.CreateLabel(text, new Color(1f, 0.5f, 0f));
        }
        /// <summary>
        /// 刷新炼化值
        /// </summary>
        /// <param name="item"></param>
        public void Init(int add_smelt, PackageInfoVO[] item)
        {
            if (item != null && item.Length > 0)
            {
                foreach (var item1 in item)
                {
                    this.GetItem.Add(item1);
                }
            }

            // Unlike InitItem, this shows the refining amount even when it is zero.
            this.CreateLabel(Singleton<LanguageSystem>.Instance.getText("SmeltResultDialog", "hdlrlz") + add_smelt, new Color(1f, 0.5f, 0f));
        }

        /// <summary>
        /// 动作
        /// </summary>
        private void ShowList(Text PreText)
        {
            // The label stays for 3 seconds, fades over 0.2 seconds and is then destroyed. The
            // next item starts at once, so item labels appear about 0.2 seconds apart while
            // earlier ones are still visible.
            var seq = PreText.DOFade(0f, 0.2f).SetDelay(3f)
                .OnComplete(() =>
                {
                    GameObject.Destroy(PreText.gameObject);
                });

            CreatItemList();
        }

        /// <summary>
        /// 生成道具列表
        /// </summary>
        private void CreatItemList()
        {
            // The queue is exhausted. No new label is created here to trigger another step, so
            // clearing and resetting ends the chain.
            if (this.Num >= this.GetItem.Count)
            {
                this.GetItem.Clear();
                this.Num = 0;
            }
            else
            {
                // Num is read before the increment, so the label, the icon and the icon's offset
                // all refer to the same item.
                this.CreateLabel("获得" + this.GetItem[Num].ItemVO.name + " " + this.GetItem[Num].num, ItemQuality[this.GetItem[Num].ItemVO.quality]);
                this.CreateItem(this.GetItem[Num]);
                this.Num++;
                return;
            }
        }

        private void CreateLabel(string text, Color useColor)
        {
            // The label starts at x scale 4 and is tweened back to 1. The tween's completion
            // drives ShowList, which continues the chain.
            GameObject label = new GameObject("InfoLabe");

            label.transform.SetParent(transform.Find("TextLayer"));
            label.transform.localPosition = Vector3.zero;
            label.transform.localScale = new Vector3(4f, 1f, 1f);

            Text textInfo = label.AddComponent<Text>();
            Outline outline = label.AddComponent<Outline>();
            outline.effectColor = Color.black;
            textInfo.font = Resources.Load("Fonts/方正粗圆繁体") as Font;
            textInfo.fontSize = 30;
            Color c = useColor;
            textInfo.color = c;
            textInfo.text = text;

            var seq = textInfo.transform.DOScale(Vector3.one, 0.2f)
                .OnComplete(() =>
                {
                    ShowList(textInfo);
                });
        }

        /// <summary>
        /// 创建道具
        /// </summary>
        private void CreateItem(PackageInfoVO info)
        {
            GameObject itemObj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", Singleton<TopMsgController>.Instance.container);
            itemObj.GetComponent<ItemIconView>().Init(info, null, false);

            
            // Icons alternate left and right at a growing distance: Num 0, 1, 2 and 3 give x
            // offsets 0, 30, -60 and 90.
            int ddd = Num % 2 == 0 ? -1 : 1;
            itemObj.transform.localPosition = new Vector3(ddd * Num * 30, 0f);
            itemObj.transform.localScale = Vector3.one;

            Singleton<TopMsgController>.Instance.ShowItemMove(itemObj, new Vector3(60f, -400f), 0.3f, 0.2f);
        }
    }
}

/*
 * A singleton for top-layer feedback. It stacks short text messages and plays reward pop-ups,
 * where item icons fly to the bag position and are then destroyed. Two lists track the live
 * message views and the moving icons, so Clear can tear both down. The container is the object
 * tagged TopMsgLayer, looked up once on first use and then cached.
 */
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.TopMsg;

namespace Galletor.Hunter.Controller.TopMsg
{
    /// <summary>
    /// 顶层提示：飘字消息、获得物品飞入背包
    /// </summary>
    public class TopMsgController : Singleton<TopMsgController>
    {
        private const string ItemIconPath = "GUI/Activity/RebateActivity/ItemIcon";
        //物品飞向背包按钮的位置
        private static readonly Vector3 BagPosition = new Vector3(60f, -400f, 0f);
        //连续消息的间隔高度
        private const float MsgSpace = 40f;

        private readonly List<TopMsgView> mMsgs = new List<TopMsgView>();
        private readonly List<GameObject> mMovingItems = new List<GameObject>();
        private Transform mContainer;

        /// <summary>
        /// 顶层提示层
        /// </summary>
        public Transform container
        {
            get
            {
                if (mContainer == null)
                {
                    // Looked up once and cached, so the tagged layer must exist before the first
                    // message.
                    mContainer = GameObject.FindWithTag(LayerTagNames.TopMsgLayer).transform;
                }
                return mContainer;
            }
        }

        public void showMsg(string msg)
        {
            showMsg(msg, Vector3.zero);
        }

        /// <summary>
        /// 在 position 处显示一条飘字，已有消息时往下排
        /// </summary>
        public void showMsg(string msg, Vector3 position)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            TopMsgView view = MonoView.Create<TopMsgView>().View;
            view.CachedTransform.SetParent(container, false);
            view.CachedTransform.localScale = Vector3.one;
            // Each message already showing pushes the new one down by MsgSpace; with two active
            // messages, the new one sits 80 units below position.
            view.CachedTransform.localPosition = position - new Vector3(0f, MsgSpace * mMsgs.Count, 0f);
            mMsgs.Add(view);
            // When the view finishes, this callback takes it out of mMsgs, so the next message
            // stacks higher again.
            view.Init(msg, () => mMsgs.Remove(view));
        }

        /// <summary>
        /// 显示语言表里 module/key 的文字
        /// </summary>
        public void showLangMsg(string module, string key, Vector3 position)
        {
            showMsg(LanguageSystem.Instance.getText(module, key), position);
        }

        /// <summary>
        /// 奖励飘字：金币、钻石、经验逐条提示，物品图标飞入背包
        /// </summary>
        public void ShowSlide(JsonData award)
        {
            if (award == null)
            {
                return;
            }
            // Each field produces its own line, and only when present and positive.
            showAmount(award, "gold", "coin");
            showAmount(award, "diamond", "diamond");
            showAmount(award, "exp", "exp");
            if (award["items"] == null)
            {
                return;
            }
            // Converts the items array into package VOs with the GetType extension.
            PackageInfoVO[] items = award["items"].GetType<PackageInfoVO[]>();
            for (int i = 0; i < items.Length; i++)
            {
                GameObject icon = DisplayUtils.CreateUiToParent(ItemIconPath, container);
                icon.GetComponent<ItemIconView>().Init(items[i], null, false);
                // Centres the row on x = 0 with 100-unit spacing; three items sit at -100, 0 and
                // 100.
                icon.transform.localPosition = new Vector3((i - (items.Length - 1) / 2f) * 100f, 0f, 0f);
                icon.transform.localScale = Vector3.one;
                // Delays of 0.5, 0.6, 0.7 seconds and so on stagger the icons, and each flight
                // lasts 0.5 seconds.
                ShowItemMove(icon, BagPosition, 0.5f + 0.1f * i, 0.5f);
            }
        }

        private void showAmount(JsonData award, string field, string langKey)
        {
            if (award[field] == null)
            {
                return;
            }
            // Assumes an integer JSON value; zero and negative values show nothing.
            int num = (int)award[field];
            if (num > 0)
            {
                showMsg(string.Format("{0} +{1}", LanguageSystem.Instance.getText("common", langKey), num));
            }
        }

        /// <summary>
        /// 物品图标延迟 delay 秒后用 duration 秒移到 target，然后销毁
        /// </summary>
        public void ShowItemMove(GameObject item, Vector3 target, float delay, float duration)
        {
            // Tracked so Clear can stop and destroy icons that are still in flight.
            mMovingItems.Add(item);
            item.transform.DOLocalMove(target, duration)
                .SetDelay(delay)
                .OnComplete(() =>
                {
                    mMovingItems.Remove(item);
                    Object.Destroy(item);
                });
        }

        /// <summary>
        /// 清除所有提示（重新登录时）
        /// </summary>
        public void Clear()
        {
            // Loops over a copy, so the list may change while views are removed.
            foreach (TopMsgView view in mMsgs.ToArray())
            {
                view.Remove();
            }
            mMsgs.Clear();
            foreach (GameObject item in mMovingItems)
            {
                if (item != null)
                {
                    // Killing the tween skips its OnComplete, so that callback cannot remove items
                    // from mMovingItems during this loop or destroy the item a second time.
                    item.transform.DOKill();
                    Object.Destroy(item);
                }
            }
            mMovingItems.Clear();
        }
    }
}

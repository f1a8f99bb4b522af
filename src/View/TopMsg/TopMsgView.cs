/*
 * Shows one line of top-screen text. Init sets the text and starts a tween that waits StayTime,
 * rises FloatHeight over FloatTime, and then calls Remove. Remove can also be called early: it
 * stops the tween, runs onEnd once and disposes the view.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;

namespace Galletor.Hunter.View.TopMsg
{
    /// <summary>
    /// 顶部飘字：显示一行提示，停留后上飘并销毁
    /// </summary>
    [RequirePrefab("GUI/TopMsg/TopMsgView")]
    public class TopMsgView : MonoView
    {
        public Text MsgText;

        private const float StayTime = 1f;
        private const float FloatTime = 0.5f;
        private const float FloatHeight = 60f;

        private Action mOnEnd;

        /// <summary>
        /// 显示消息，飘完后回调 onEnd 并销毁自己
        /// </summary>
        public void Init(string msg, Action onEnd)
        {
            MsgText.text = msg;
            mOnEnd = onEnd;
            // The rise starts from the current local y, so a message at y 100 ends at 160, 1.5
            // seconds after Init.
            CachedTransform.DOLocalMoveY(CachedTransform.localPosition.y + FloatHeight, FloatTime)
                .SetDelay(StayTime)
                .OnComplete(Remove);
        }

        /// <summary>
        /// 立即移除
        /// </summary>
        public void Remove()
        {
            // Once the view is disposed, further calls do nothing, so onEnd and Dispose never run
            // twice.
            if (IsDisposed)
            {
                return;
            }
            // Killing the tween first keeps it from moving a disposed transform or firing Remove
            // again after an early call.
            CachedTransform.DOKill();
            if (mOnEnd != null)
            {
                mOnEnd();
                mOnEnd = null;
            }
            Dispose();
        }
    }
}

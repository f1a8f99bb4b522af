/*
 * Shows a power-change popup in the top message layer. Bangding records the current military power
 * and subscribes to user-data changes. On each change, showPowerMsg animates from the recorded
 * value to the new one and hides the popup after ShowTime if no further change arrived.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter.Controller.TopMsg
{
    /// <summary>
    /// 战力变化提示：用户信息更新时战力有变化就在顶层显示战力和增减值
    /// </summary>
    public class TopMuiController : Singleton<TopMuiController>
    {
        private const string PowerNumPath = "GUI/TopMsg/TopPowerNum";
        private const float ShowTime = 1.5f;

        private int mPower;
        private PowerNumView mView;

        /// <summary>
        /// 绑定：记下当前战力，之后用户信息变化时提示
        /// </summary>
        public void Bangding()
        {
            mPower = Singleton<UserModel>.Instance.MilitaryPower;
            // Unsubscribing first keeps repeated calls from adding the handler twice.
            Singleton<UserModel>.Instance.userVOChanged -= showPowerMsg;
            Singleton<UserModel>.Instance.userVOChanged += showPowerMsg;
        }

        public void showPowerMsg()
        {
            int power = Singleton<UserModel>.Instance.MilitaryPower;
            if (power == mPower)
            {
                return;
            }
            if (mView == null)
            {
                // Created lazily on the first change and reused after that.
                mView = DisplayUtils.CreateUiToParent(PowerNumPath, Singleton<TopMsgController>.Instance.container).GetComponent<PowerNumView>();
                mView.transform.localScale = Vector3.one;
            }
            mView.gameObject.SetActive(true);
            // Snaps the display to the old value, then animates it to the new value over 1.5
            // seconds; for example, 1000 counts up to 1200.
            mView.SetPowerNum(mPower, 0, false, false);
            mView.SetPowerNum(power, ShowTime);
            mPower = power;
            M6Main.Instance.DelayExecute(ShowTime, () =>
            {
                // If power changed again during the wait, that later call handles hiding, so this
                // one leaves the view visible.
                if (mView != null && Singleton<UserModel>.Instance.MilitaryPower == power)
                {
                    mView.gameObject.SetActive(false);
                }
            });
        }
    }
}

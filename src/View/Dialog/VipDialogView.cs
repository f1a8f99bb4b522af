/*
 * Shows the player's VIP level, how much more recharge is needed for the next level, a progress
 * bar toward it and a pager of perks for each VIP level. Awake fills the fixed localized labels,
 * and Init must then be called to read UserModel, fill the header, progress and perks page, and
 * wire the buttons. The left and right buttons change currentShowVip and call CheckLRBtn, which
 * hides a button at either end. It then slides MoveGO out and, when the tween completes,
 * SetVipInfo fills the new page and slides it in from the opposite side. _fromLeft carries the
 * direction between those two steps. The dialog also has buttons to log out, open recharge or
 * settings, and close.
 */
using Connector;
using UnityConsoleLog;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Vip;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Controller.TopMsg;

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// Bound to the VIPView prefab, whose child paths are looked up by name throughout, so renaming
    /// a child in the prefab breaks the matching Find call.
    /// </summary>
    [RequirePrefab("GUI/VIP/VIPView")]
    public class VipDialogView : DialogBase
    {
        public Text VipLvText;
        public Text DiamondNumText;
        public ImgStrView VipNextNum;
        public Slider VipSlider;
        public ImgStrView VipNum;

        //权益显示
        public GameObject VipInfo;

        public UnityEngine.UI.Button LogoutBtn;

        public UnityEngine.UI.Button RechargeBtn;
        public UnityEngine.UI.Button OptionBtn;
        public UnityEngine.UI.Button CloseBtn;

        //左右页相关
        public GameObject MoveGO;
        public UnityEngine.UI.Button LeftButton;
        public UnityEngine.UI.Button RightButton;

        /// <summary>
        /// The player's real VIP level, read once in Init. Remaining recharge and the slider are
        /// measured from this level.
        /// </summary>
        private int _vipLv = 0;

        private bool _fromLeft;
        /// <summary>
        /// The level whose perks are shown, which starts at _vipLv and then moves with the pager
        /// independently of it.
        /// </summary>
        private int currentShowVip;

        public void Init()
        {
            _vipLv = UserModel.Instance.Viplv;
            currentShowVip = _vipLv;

            // At level 0 the header uses a plain "VIP0" format in grey, and above 0 it uses the
            // localized text.
            if(_vipLv > 0)
            {
                VipLvText.text = LanguageSystem.Instance.getReplaceTxt("Vip","vip lv",_vipLv);
            }
            else 
            {
                VipLvText.text = string.Format("VIP{0}",_vipLv);
                VipLvText.color = Color.grey;
            }


            SetNextInfo();

            SetSlider();

            // Passing false fills the first perks page at once, without the slide animation.
            CheckLRBtn(false);

            // Each call adds listeners without removing earlier ones, so calling Init more than
            // once would make one click run its handler more than once.
            SetButtonClick();
        }

        private void SetNextInfo()
        {
            VIPVo nextVo = StaticHttpData.Instance.GetVipByVipLevel(_vipLv + 1);
            // With no row for the next level, the player is at the top level and the Remaining
            // block is hidden.
            if(nextVo== null)
            {
                CachedTransform.Find("Remaining").gameObject.SetActive(false);
                return;
            }
            // For example, a next-level requirement of 500 and 320 VIP points give 180.
            int remaining = nextVo.recharge - UserModel.Instance.VipPoint;

            DiamondNumText.text = remaining.ToString();
            VipNextNum.SetValue(_vipLv + 1, false, ImgStrView.PivotType.Left);

            CachedTransform.Find("Remaining/Text1/Diamond/Text2").GetComponent<Text>().text = LanguageSystem.Instance.getText("Vip","gkcw");
        }

        private void SetSlider()
        {
            VIPVo thisVo = StaticHttpData.Instance.GetVipByVipLevel(_vipLv);
            VIPVo nextVo = StaticHttpData.Instance.GetVipByVipLevel(_vipLv + 1);
            // At the top level the bar is full and the text repeats the current level's
            // requirement as n/n.
            if (nextVo == null)
            {
                VipSlider.value = 1;
                VipSlider.transform.Find("Text").GetComponent<Text>().text = thisVo.recharge + "/" + thisVo.recharge;
                return;
            }
            // The float cast avoids integer division: 320 / 500 would give 0, while the float form
            // gives 0.64.
            float slider = (float)UserModel.Instance.VipPoint/nextVo.recharge;
            VipSlider.value = slider;
            VipSlider.transform.Find("Text").GetComponent<Text>().text = UserModel.Instance.VipPoint + "/" + nextVo.recharge;
        }

        //边界和动画效果判定
        private void CheckLRBtn(bool showEffect = true)
        {
            // The left button is hidden below level 1 and the right button at or above VipMaxLv.
            // Because this runs before the tween starts, the pager index stays between 0 and the
            // maximum level.
            if(currentShowVip < 1)
            {
                LeftButton.gameObject.SetActive(false);
            }
            else
            {
                LeftButton.gameObject.SetActive(true);
            }

            if(currentShowVip >= StaticHttpData.Instance.VipMaxLv())
            {
                RightButton.gameObject.SetActive(false);
            }
            else
            {
                RightButton.gameObject.SetActive(true);
            }

            if(showEffect)
            {
                // The right button sets _fromLeft, so d is 640 and the page moves out to -640.
                // SetVipInfo then puts it at +640 and tweens it back to 0, so it enters from the
                // right. The left button mirrors this. Each move takes 0.1 seconds.
                int d = _fromLeft?640:-640;
                // The page is refilled only in OnComplete, so its content changes while it is off
                // to the side.
                MoveGO.transform.DOLocalMoveX(-d,0.1f).OnComplete(()=>{
                    SetVipInfo(currentShowVip,showEffect);
                });
            }
            else
            {
                SetVipInfo(currentShowVip,showEffect);
            }
        }

        private void ClickLeftBtn()
        {
            _fromLeft = false;
            currentShowVip --;
            CheckLRBtn();
        }

        private void ClickRightBtn()
        {
            _fromLeft = true;
            currentShowVip ++;
            CheckLRBtn();
        }

        /// <summary>
        /// 显示权益数量
        /// </summary>
        private void SetVipInfo(int lv,bool showEffect)
        {
            // Uses the same _fromLeft sign as CheckLRBtn, so the page enters from the side
            // opposite to the one it left by.
            if(showEffect)
            {
                int d = _fromLeft?640:-640;
                MoveGO.transform.localPosition = new Vector3(d,0);
                MoveGO.transform.DOLocalMoveX(0,0.1f);
            }
            VipNum.SetValue(lv,false, ImgStrView.PivotType.Left);
            // Every perk value comes from the VIP table row for lv. EXP and bag values are shown
            // as stored, and the others go through localized templates.
            VIPVo vo = StaticHttpData.Instance.GetVipByVipLevel(lv);
            VipInfo.transform.Find("IntervalText/Text").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("Vip","second text",vo.search_time);
            VipInfo.transform.Find("FastBattleText/Text").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("Vip","times text",vo.quick_fight_num);
            VipInfo.transform.Find("EXPText/Text").GetComponent<Text>().text = vo.exp_add;
            VipInfo.transform.Find("MonthLoginText/Text").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("Vip","times text",vo.resign_num);
            VipInfo.transform.Find("BagOpenText/Text").GetComponent<Text>().text = vo.open_slot_add;
            VipInfo.transform.Find("WorldHornText/Text").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("Vip","times text",vo.horn_num);
            VipInfo.transform.Find("FastBossBattleText/Text").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("Vip","times text",vo.boss_quick_num);
            VipInfo.transform.Find("FastVIPSenceText/Text").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("Vip","times text",vo.vipscene_quick_num);

            // The exclusive label is replaced with level-specific text only for levels above 0.
            // The gift and martial labels below are replaced for every level, overwriting the
            // generic names set in Awake.
            if(lv>0)
            {
                VipInfo.transform.Find("VIPExcusiveText/Name").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("Vip","Excusive",lv);
            }

            VipInfo.transform.Find("VIPExcusiveText/Text").gameObject.SetActive(false);
            VipInfo.transform.Find("VIPExcusiveText").gameObject.SetActive(true);
            VipInfo.transform.Find("VIPGiftText/Name").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("Vip","VIPGift",lv);
            VipInfo.transform.Find("MartialText/Name").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("Vip","Martial",lv);
            
        }

        private void LogoutGame()
        {
            // Detaches the top bar's power message handler from user data changes before logging
            // out, so it is no longer called for this user.
            UserModel.Instance.userVOChanged -= TopMuiController.Instance.showPowerMsg;
            MpassportController.Instance().Logout();
        }

        private void SetButtonClick()
        {
            CloseBtn.onClick.AddListener(close);

            LogoutBtn.onClick.AddListener(LogoutGame);
            // Recharge and settings each open their own screen and then close this dialog.
            RechargeBtn.onClick.AddListener(() =>
            {
                RechargeController.Instance.Init();
                close();
            });
            OptionBtn.onClick.AddListener(() =>
            {
                DialogSystem.Instance.ShowSettingDialog();
                this.close();
            });

            LeftButton.onClick.AddListener(ClickLeftBtn);
            RightButton.onClick.AddListener(ClickRightBtn);
        }

        protected override void Awake()
        {
            base.Awake();

            // These labels and the Name captions do not depend on the level, so they are set once
            // here, before Init fills in the values.
            CachedTransform.Find("Remaining/Text1").GetComponent<Text>().text = LanguageSystem.Instance.getText("Vip","next recharge1");
            CachedTransform.Find("Remaining/Text1/Diamond/Text2").GetComponent<Text>().text = LanguageSystem.Instance.getText("Vip","gkcw");
            CachedTransform.Find("Tips/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Vip","vip tips1");
            CachedTransform.Find("Tips/PointText").GetComponent<Text>().text = LanguageSystem.Instance.getText("Vip","vip tips2");

            VipInfo.transform.Find("IntervalText/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("Vip","interval");
            VipInfo.transform.Find("FastBattleText/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("Vip","fast battle");
            VipInfo.transform.Find("EXPText/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("Vip","exp");
            VipInfo.transform.Find("MonthLoginText/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("Vip","month login");
            VipInfo.transform.Find("BagOpenText/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("Vip","bag open");
            VipInfo.transform.Find("WorldHornText/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("Vip","world horn");
            VipInfo.transform.Find("VIPExcusiveText/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("Vip","vip excusive");
            VipInfo.transform.Find("VIPGiftText/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("Vip","vip gift");
            VipInfo.transform.Find("MartialText/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("Vip","martial");
            VipInfo.transform.Find("FastBossBattleText/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("Vip","boss fast battle");
            VipInfo.transform.Find("FastVIPSenceText/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("Vip","vip sence fast battle");
        }
    }
}

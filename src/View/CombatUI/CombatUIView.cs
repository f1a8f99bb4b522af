/*
 * Combat-screen view. Awake swaps four button images for sprites loaded by path. OnShow turns on
 * HUD indicators, starts a per-second countdown on the HUD special button and requests the mail
 * list; OnHide turns those HUD elements off again. The mail reply decides whether EmailBtn is
 * visible and, when mail exists, starts a looping fade on the _NewIcon badge. The badge loop is
 * two DOTween halves that call each other from OnComplete and is steered by the isShow flag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Team;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.CommonUI;
using Galletor.Hunter.Model.Mail;
using LitJson;
using DG.Tweening;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Config;
using System.Linq;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/CombatUIView")]
    public class CombatUIView : SceneBase
    {
        public Button AccelerateBtn;
        public Button InviteBtn;
        public Button FightBossBtn;
        public Button ChatBtn;
        public Button ExpBtn;
        public Button EmailBtn;
        public Button SocietyBuffIcon;
        public Button ExitBtn;
        public Button RankActiviBtn;
        public Button MoveBtn;
        public GameObject BottonGO;
        public GameObject UnlockSystem;
        public GameObject MainTask;
        public Image _NewIcon; //红色提示
        List<MailVo> MailList = new List<MailVo>();   //邮件列表

        /// <summary>
        /// Steers the badge fade loop: each fade half checks it when it runs, so clearing it makes
        /// the next half snap the alpha instead of starting another tween.
        /// </summary>
        private bool isShow = false;

        public GameObject InfoPanelGO;
        public Text InfoTitle;
        public Text InfoText;
        protected override void Awake()
        {
            base.Awake();
            isHideCombat = false;
            string spriteIconPath;
            spriteIconPath = ResourceManager.GetPath(false, true, "CombatUI/icon_chongbang");
            //退出战斗
            spriteIconPath = ResourceManager.GetPath(false, true, "CombatUI/tuichutiaozhan");
            // These Find paths are relative to the view root and must match the prefab hierarchy;
            // a missing child makes Find return null and the GetComponent call throw.
            CachedTransform.Find("Bottom/ExitBtn/Image").GetComponent<Image>().sprite =
                Resources.Load<Sprite>(spriteIconPath);
            //加速战斗
            spriteIconPath = ResourceManager.GetPath(false, true, "CombatUI/kuaisuzhandou");
            CachedTransform.Find("Bottom/AccelerateBtn/Image").GetComponent<Image>().sprite =
                Resources.Load<Sprite>(spriteIconPath);
            //邀请组队
            spriteIconPath = ResourceManager.GetPath(false, true, "CombatUI/yaoqingzudui");
            CachedTransform.Find("Bottom/InviteBtn/Image").GetComponent<Image>().sprite =
                Resources.Load<Sprite>(spriteIconPath);
            //挑战boss
            spriteIconPath = ResourceManager.GetPath(false, true, "CombatUI/tiaozhanBOSS");
            CachedTransform.Find("FightBossBtn/Image").GetComponent<Image>().sprite =
                Resources.Load<Sprite>(spriteIconPath);
        }

        protected override void OnShow()
        {
            base.OnShow();
            HUDController.Instance.CheckToFirstRechargeBtn(true);
            if (HUDController.Instance.isRedBagTime)
                HUDController.Instance.ShowRedBagIcon(true);
            // Each show starts another countdown coroutine and sends another mail request.
            ShowCheckToSpeciaBtn();
            IsShowMailIcon();
        }

        protected override void OnHide()
        {
            base.OnHide();
            HUDController.Instance.CheckToGift(false);
            HUDController.Instance.CheckToFirstRechargeBtn(false);
            HUDController.Instance.ShowRedBagIcon(false);
            HUDController.Instance.View.SpecialBtn.gameObject.SetActive(false); //隐藏优惠
        }

        //检测是否有邮件给予领取
        void IsShowMailIcon()
        {
            // The reply's data.mailList is converted to MailVo[]; an empty list hides the mail
            // button, while a non-empty one shows it and starts the badge fade.
            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=Mail.main", null, (ret) =>
            {
                MailList = ret.data["mailList"].GetType<MailVo[]>().ToList(); //邮件列表

                if (MailList.Count == 0 && EmailBtn.gameObject != null)
                    EmailBtn.gameObject.SetActive(false);

                if (MailList.Count > 0 && EmailBtn.gameObject != null)
                {
                    EmailBtn.gameObject.SetActive(true);
                    ShowNewNIcon();
                }
            }, true);
        }

        //显示优惠
        public void ShowCheckToSpeciaBtn()
        {
            StartCoroutine(changeTime());
        }
        /// <summary>
        /// Counts down in seconds from the current server time to TimeManager.overTime, refreshing
        /// the HUD special button once per second; if that end time has already passed, the button
        /// is hidden instead.
        /// </summary>
        IEnumerator changeTime()
        {

            overTime = Galletor.Hunter.Framework.GameTime.TimeManager.overTime;
            int loginTime = GetSpecialGiftTime();

            if (loginTime < overTime)
            {
                // Example: 90061 seconds left becomes 90060 after the first wait and shows as
                // 25:01:00, because hours are not wrapped at 24.
                int actResidueTime = overTime - loginTime;
                while (actResidueTime > 0)
                {
                    HUDController.Instance.View.SpecialBtn.gameObject.SetActive(true);
                    yield return new WaitForSeconds(1f);
                    actResidueTime--;
                    PlayerPrefs.SetInt("time", actResidueTime);
                    HUDController.Instance.View.SpecialBtn.transform.Find("Text").GetComponent<Text>().text = string.Format("{0:d2}:{1:d2}:{2:d2}", actResidueTime / 60 / 60, actResidueTime / 60 % 60, actResidueTime % 60);
                    // From one day (86400 s) left, every tick also starts a flicker, so the text
                    // flashes once per second.
                    if (actResidueTime <= 86400)
                    {
                        StartCoroutine(flicker());
                    }
                }
            }
            else
            {
                HUDController.Instance.View.SpecialBtn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// One flash: the text fades out and tweens to white over 0.1 s, holds for 0.4 s, then
        /// fades back in and tweens to red; the 0.55 s total fits inside the 1 s tick that starts
        /// it.
        /// </summary>
        IEnumerator flicker()
        {
            if (HUDController.Instance.View.SpecialBtn.transform.Find("Text").GetComponent<Text>() != null)
            {
                HUDController.Instance.View.SpecialBtn.transform.Find("Text").GetComponent<Text>().DOFade(0, 0.1f);
                HUDController.Instance.View.SpecialBtn.transform.Find("Text").GetComponent<Text>().DOColor(Color.white, 0.1f);
                yield return new WaitForSeconds(0.4f);
                HUDController.Instance.View.SpecialBtn.transform.Find("Text").GetComponent<Text>().DOFade(1, 0.1f);
                HUDController.Instance.View.SpecialBtn.transform.Find("Text").GetComponent<Text>().DOColor(Color.red, 0.1f);
                yield return new WaitForSeconds(0.05f);
            }
        }
        /// <summary>
        /// End time of the offer, re-read from TimeManager each time changeTime starts.
        /// </summary>
        int overTime;

        //活动限时时间
        public int GetSpecialGiftTime()
        {
            // Current server time, used as the countdown's starting point against overTime.
            int time = TimeManager.NowServer;
            return time;
        }
        //红色提示
        public void ShowNewNIcon()
        {
            // Does nothing when no badge is assigned; otherwise marks the loop as running,
            // activates the badge and begins with the fade-out half.
            if (_NewIcon == null)
            {
                return;
            }
            isShow = true;
            _NewIcon.gameObject.SetActive(true);
            HideIconFunc();
        }

        //红色提示
        void HideNewNIcon()
        {
            if (_NewIcon == null)
            {
                return;
            }
            // Clearing isShow makes the pending tween's completion callback take its else branch,
            // which ends the loop instead of scheduling the next half.
            isShow = false;
            _NewIcon.gameObject.SetActive(false);
        }

        //红色提示
        void RestartNIcon()
        {
            // Acts only while the loop runs: it kills tweens targeting the badge Image and
            // restarts the loop from the fade-out half.
            if (isShow && _NewIcon != null)
            {
                _NewIcon.DOKill();
                isShow = false;
                ShowNewNIcon();
            }
        }

        /// <summary>
        /// Fade-in half: the Image and its first child's Text reach full alpha over 1 s, and
        /// completion of the Image tween hands over to HideIconFunc; the first child must carry a
        /// Text.
        /// </summary>
        void ShowIconFunc()
        {
            if (isShow)
            {
                _NewIcon.DOFade(1, 1f).OnComplete(HideIconFunc);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1, 1f);
            }
            else
            {
                _NewIcon.DOFade(1, 0);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1, 0);
            }
        }

        /// <summary>
        /// Fade-out half: both fade to zero over 1 s and completion calls ShowIconFunc, giving a 2
        /// s cycle; with isShow false the alphas are set at once and nothing more is scheduled.
        /// </summary>
        void HideIconFunc()
        {
            if (isShow)
            {
                _NewIcon.DOFade(0, 1f).OnComplete(ShowIconFunc);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0, 1f);
            }
            else
            {
                _NewIcon.DOFade(1, 0);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0, 0f);
            }
        }
    }
}

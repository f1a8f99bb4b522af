/*
 * Drives a chest-draw shop panel with a gold side and a diamond side. Init fetches the remaining
 * gold draws, a cooldown and the prices from the server, then fills the texts and wires the four
 * buttons. Each button handler posts a draw request, applies any returned package change to
 * PackageModel and passes the awarded items to ShowChestAward. The cooldown in _cdTime is shared:
 * Update counts it down, SetCountDownText renders it and makes the single diamond draw free at
 * zero, and DiamondOneClick asks for a free or paid draw based on it.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Unit;
using Galletor.Hunter.Framework;
using System;

using Connector.Serialization;

using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Player;
using Galletor.Hunter.Service;
using Galletor.Hunter.Service.GameEvent;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Shop
{
    public class TreasureView : SubNormalShopPanel 
    {
        public Text LeftOneText;
        public Text LeftTenText;
        public Text LeftLastText;
        public Button LeftOneBtn;
        public Button LeftTenBtn;

        public Text RightOneText;
        public Text RightTenText;
        public Text RightLastText;
        public Button RightOneBtn;
        public Button RightTenBtn;

        public Image DiamondIcon;

        /// <summary>
        /// Gold draws left, as reported by the server and then lowered locally after each
        /// successful gold draw.
        /// </summary>
        private int _goldRemianNum;
        /// <summary>
        /// Seconds until the next free single diamond draw; any value below 1 means a free draw is
        /// available now.
        /// </summary>
        private int _cdTime;
        private int _goldPrice;
        private int _diamondPrice;
        private int _diamondsPrice;
        /// <summary>
        /// Server time at the last countdown render; Update measures elapsed time from this value.
        /// </summary>
        private long _serverTime;
        private int _dataTime;

        public override void Init()
        {
            // Repeated calls within 60 seconds of the last fetch keep the cached values and send
            // no request.
            if (_dataTime != 0)
            {
                if((TimeManager.NowServer - _dataTime) < 60)
                return;
            }

            HTTP.JsonAct("?act=Chest.main", null, delegate(GameResponse ret)
            {
                _dataTime = TimeManager.NowServer;
                _goldRemianNum = (int) ret.data["remainNum"];
                _cdTime = (int) ret.data["cd_time"];
                _goldPrice = (int) ret.data["gold"];
                _diamondPrice = (int) ret.data["diamond"];
                _diamondsPrice = (int) ret.data["diamonds"];
                // Setprice must run before SetCountDownText, because the latter may overwrite the
                // single diamond price with the free-draw text.
                Setprice();
                SetCountDownText();

                LeftLastText.text = Singleton<LanguageSystem>.Instance
                    .getReplaceTxt("shop", "last time", _goldRemianNum);
                SetBtnClick();
            });
            
        }

        void Setprice()
        {
            LeftOneText.text = _goldPrice.ToString();
            // Ten gold draws cost ten single ones, so 150 becomes 1500; the ten-diamond price
            // comes from the server as its own field.
            LeftTenText.text = (_goldPrice *10).ToString();
            // Shows the diamond icon again in case an earlier free state hid it.
            DiamondIcon.gameObject.SetActive(true);
            RightOneText.text = _diamondPrice.ToString();
            RightTenText.text = _diamondsPrice.ToString();
        }

        void SetCountDownText()
        {
            // Formats the seconds as hours, minutes and seconds, so 3725 becomes "01:02:05". It
            // also resets the baseline that Update measures from.
            TimeSpan difSpan = new TimeSpan(0, 0, _cdTime);
            _serverTime = TimeManager.NowServer;
            RightLastText.text = string.Format("{0}:{1}:{2}", difSpan.Hours.ToString("D2"),
                    difSpan.Minutes.ToString("D2"), difSpan.Seconds.ToString("D2")) + Singleton<LanguageSystem>.Instance.getText("shop","free");
            if (_cdTime < 1)
            {
                DiamondIcon.gameObject.SetActive(false);
                RightOneText.text = Singleton<LanguageSystem>.Instance.getText("shop", "free draw");
            }
                
        }

        void SetBtnClick()
        {
            // Old listeners are removed so that repeated Init calls do not stack duplicate
            // handlers.
            LeftOneBtn.onClick.RemoveAllListeners();
            LeftOneBtn.onClick.AddListener(()=>
            {
                goldBtnClick(1);
            });
            LeftTenBtn.onClick.RemoveAllListeners();
            LeftTenBtn.onClick.AddListener(()=>
            {
                goldBtnClick(10);
            });
            RightOneBtn.onClick.RemoveAllListeners();
            RightOneBtn.onClick.AddListener(DiamondOneClick);
            RightTenBtn.onClick.RemoveAllListeners();
            RightTenBtn.onClick.AddListener(DiamondTenClick);
        }

        void goldBtnClick(int time)
        {
            // The remaining count is checked locally: with 5 left, the ten-draw shows a message
            // and sends no request.
            if (_goldRemianNum < time)
            {
                DialogSystem.Instance.ShowConfirmDialog(
                    Singleton<LanguageSystem>.Instance.getText("shop", "time not enough"), null, null);
                return;
            }

            WWWForm postData = new WWWForm();
            postData.AddField("count", time);
        
            HTTP.JsonAct("?act=Chest.goldDraw", postData, delegate(GameResponse ret)
            {
                // Only the success callback lowers the local count, by the number of draws
                // requested.
                _goldRemianNum -= time;
                LeftLastText.text = Singleton<LanguageSystem>.Instance
                    .getReplaceTxt("shop", "last time", _goldRemianNum);

                // A missing packageChange leaves the package untouched; the award list is read
                // either way.
                if (ret.data["packageChange"] != null)
                {
                    var packageChangeVO = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packageChangeVO);
                }

                var changeARR = ret.data["award"]["items"].GetType<PackageInfoVO[]>();
                DialogSystem.Instance.ShowChestAward(changeARR);
            });
        }

        void DiamondOneClick()
        {
            WWWForm postData = new WWWForm();
            // isDiamond is 0 once the cooldown has run out and 1 while the draw must be paid.
            if (_cdTime < 1)
            {
                postData.AddField("isDiamond", 0);
            }
            else
            {
                postData.AddField("isDiamond", 1);
            }
        
            HTTP.JsonAct("?act=Chest.diamondDrawOne", postData, delegate(GameResponse ret)
            {
                if (ret.data["packageChange"] != null)
                {
                    var packageChangeVO = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packageChangeVO);
                }

                var changeARR = ret.data["award"]["items"].GetType<PackageInfoVO[]>();
                DialogSystem.Instance.ShowChestAward(changeARR);

                // After a free draw, the server's new cooldown restarts the countdown and restores
                // the paid price display.
                if (_cdTime < 1)
                {
                    _cdTime = (int) ret.data["cd_time"];
                    Setprice();
                    SetCountDownText();
                }

            });
        }

        void DiamondTenClick()
        {
            HTTP.JsonAct("?act=Chest.diamondDrawTen", null, delegate(GameResponse ret)
            {
                if (ret.data["packageChange"] != null)
                {
                    var packageChangeVO = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packageChangeVO);
                }

                var changeARR = ret.data["award"]["items"].GetType<PackageInfoVO[]>();
                DialogSystem.Instance.ShowChestAward(changeARR);
            });
        }

        void Update()
        {
            // Stops once the cooldown reaches zero, which leaves the free-draw text from
            // SetCountDownText in place.
            if (_cdTime < 1)
                return;

            // Subtracts whole elapsed seconds: a 3-second gap takes 600 to 597. SetCountDownText
            // then resets the baseline, so the same time is not counted twice.
            if (TimeManager.NowServer - _serverTime > 0)
            {
                _cdTime = _cdTime - (int) (TimeManager.NowServer - _serverTime);
                SetCountDownText();
            }
        }
    }
}

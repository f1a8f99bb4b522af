/*
 * Shows the result screen after an abattoir match. It displays a localized win or lose title, the
 * current player's VIP badge, level, name and military power, and the new rank and score with
 * arrows and coloured deltas. Init stores the caller's callback and hooks the BackClick area;
 * clicking there runs the callback and then closes the dialog. Awake fills the fixed labels and
 * turns off mask-click closing before the base setup runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.View.Adventure
{
    [Framework.RequirePrefab("GUI/Adventure/Abattoir/AbattoirEndDialog")]
    public class AbattoirEndDialog : DialogBase
    {
        public Text Title;
        public GameObject VipGO;
        public Text LevelText;
        public Text NameText;
        public ImgStrView BattleISV;

        public Text RankText;
        public Text RankChange;
        public GameObject RankGO;

        public Text PointText;
        public Text PointChange;
        public GameObject PointGO;

        /// <summary>
        /// Set by Init and run by ClickSysClose just before the dialog closes. It may be null.
        /// </summary>
        private Action _callback;

        public void Init(bool isWin, int rank, int rankChange, int point, int pointChange, Action callback)
        {
            // The result flag only picks the language key, win or lose, under the
            // AbattoirEndDialog section.
            string str = isWin ? "win" : "lose";
            Title.text = Singleton<LanguageSystem>.Instance.getText("AbattoirEndDialog", str);

            _callback = callback;

            SetUserInfo();
            SetAbattoirInfo(rank, rankChange, point, pointChange);

            // Assigning onClick replaces any earlier handler, so calling Init again does not stack
            // close handlers.
            EventTriggerListener.Get(transform.Find("BackClick").gameObject).onClick = ClickSysClose;
        }

        private void SetUserInfo()
        {
            // Any VIP level above zero shows the VIP2 badge; level zero shows the plain VIP badge.
            if (Singleton<UserModel>.Instance.Viplv > 0)
            {
                VipGO.transform.Find("VIP").gameObject.SetActive(false);
                VipGO.transform.Find("VIP2").gameObject.SetActive(true);
            }
            else
            {
                VipGO.transform.Find("VIP").gameObject.SetActive(true);
                VipGO.transform.Find("VIP2").gameObject.SetActive(false);
            }
            // The digit sprite path is icon/VipNum/ plus the level, so level 3 loads icon/VipNum/3
            // into the single Num/0 slot.
            VipGO.transform.Find("Num/0").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/VipNum/" + Singleton<UserModel>.Instance.Viplv);
            LevelText.text = string.Format("{0}级", Singleton<UserModel>.Instance.Level);
            NameText.text = Singleton<UserModel>.Instance.UserName;
            BattleISV.SetValue(Singleton<UserModel>.Instance.MilitaryPower, false);
        }

        private void SetAbattoirInfo(int rank, int rankChange, int point, int pointChange)
        {
            // The rank goes through the language table's replacement template, while the score
            // below is shown as a bare number.
            RankText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("AbattoirEndDialog", "rank", rank);
            // The delta text is reactivated first because the zero-change branch hides it, so an
            // earlier zero result does not leave it hidden.
            RankChange.gameObject.SetActive(true);
            // The sign picks the arrow and the colour. A rankChange of 2 shows Up and a green 2;
            // -2 shows Down and a red -2, with the minus sign coming from the number itself. A
            // change of 0 hides both arrows and the delta text.
            if (rankChange > 0)
            {
                RankGO.transform.Find("Up").gameObject.SetActive(true);
                RankGO.transform.Find("Down").gameObject.SetActive(false);
                RankChange.text = string.Format("<color=#57F10B>{0}</color>", rankChange);
            }
            else if (rankChange < 0)
            {
                RankGO.transform.Find("Up").gameObject.SetActive(false);
                RankGO.transform.Find("Down").gameObject.SetActive(true);
                RankChange.text = string.Format("<color=#E41401>{0}</color>", rankChange);
            }
            else
            {
                RankGO.transform.Find("Up").gameObject.SetActive(false);
                RankGO.transform.Find("Down").gameObject.SetActive(false);
                RankChange.gameObject.SetActive(false);
            }

            // The score and its change follow the same three-way rule as the rank above.
            PointText.text = point.ToString();
            PointChange.gameObject.SetActive(true);
            if (pointChange > 0)
            {
                PointGO.transform.Find("Up").gameObject.SetActive(true);
                PointGO.transform.Find("Down").gameObject.SetActive(false);
                PointChange.text = string.Format("<color=#57F10B>{0}</color>", pointChange);
            }
            else if (pointChange < 0)
            {
                PointGO.transform.Find("Up").gameObject.SetActive(false);
                PointGO.transform.Find("Down").gameObject.SetActive(true);
                PointChange.text = string.Format("<color=#E41401>{0}</color>", pointChange);
            }
            else
            {
                PointGO.transform.Find("Up").gameObject.SetActive(false);
                PointGO.transform.Find("Down").gameObject.SetActive(false);
                PointChange.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The callback runs before close, so it runs while the dialog is still open. A null
        /// callback just closes.
        /// </summary>
        private void ClickSysClose(GameObject o)
        {
            if (_callback != null)
            {
                _callback();
            }

            this.close();
        }
        protected override void Awake()
        {
            transform.Find("BottomInfo/Rank/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "currentRank");
            transform.Find("BottomInfo/Point/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "currentScore");
            transform.Find("TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "closeTips");
            // With mask-click closing off, dismissal goes through BackClick, which runs the
            // callback first.
            isClickMaskClose = false;
            base.Awake();
        }
    }

}

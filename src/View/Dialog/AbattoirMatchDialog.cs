/*
 * Runs the waiting screen while a match is sought, for either the abattoir or a society manor
 * fight. Init records the server time, resets a 60-second countdown, sets the title for the chosen
 * mode and shows the cancel button only to that mode's leader. Update lowers the countdown by
 * elapsed server seconds, refreshes the label and a random tip, and closes the dialog at zero.
 * Cancelling asks the matching model to stop matching and closes at once.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;

using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Adventure/Abattoir/AbattoirMatchDialog")]
    public class AbattoirMatchDialog : DialogBase
    {
        public Text SecondText;
        public Text TipsText;
        public Button CancelBtn;
        /// <summary>
        /// Seconds left. It starts at 60, and Init resets it to 60.
        /// </summary>
        private int _second = 60;
        /// <summary>
        /// Server time at the last countdown step; Update measures elapsed time against it.
        /// </summary>
        private int _localtime;
        private MathDlgType type;

        protected override void Awake()
        {
            string imgPath = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_quxiaopipei");
            CachedTransform.Find("canel_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(imgPath);

            // Shows the starting count before Init or Update runs.
            SecondText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("Abattoir", "match", _second);
        }

        public void Init(MathDlgType type)
        {
            _localtime = TimeManager.NowServer;
            _second = 60;

            this.type = type;
            string leaderId = string.Empty;
            // The mode decides both the title and which model supplies the leader id compared
            // below.
            switch (type)
            {
                case MathDlgType.Abattoir:
                    CachedTransform.Find("TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "title");
                    leaderId = Singleton<AbattoirModel>.Instance.GetLeaderId().ToString();
                    break;
                case MathDlgType.ManorFight:
                    CachedTransform.Find("TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor","ManorName");
                    leaderId = Singleton<SocietyManorModel>.Instance.GetLeaderId().ToString();
                    break;
            }

            if (leaderId == Singleton<UserModel>.Instance.Uid)
            {
                CancelBtn.gameObject.SetActive(true);
                CancelBtn.onClick.RemoveAllListeners();
                CancelBtn.onClick.AddListener(CancelMath);
            }
            else
            {
                CancelBtn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Asks the model for the current mode to stop matching, then closes whatever the mode.
        /// </summary>
        private void CancelMath()
        {
            switch (type)
            {
                case MathDlgType.Abattoir:
                    Singleton<AbattoirModel>.Instance.CancelMatch();
                    break;
                case MathDlgType.ManorFight:
                    Singleton<SocietyManorModel>.Instance.CancelMatch();
                    break;
            }
            this.close();
        }

        protected void Update()
        {
            // The countdown steps only once at least one full second of server time has passed,
            // and it subtracts the whole gap. A 3-second stall therefore takes the count from 60
            // to 57 in one update.
            if (_second > 0 && TimeManager.NowServer - _localtime >= 1)
            {
                _second -= TimeManager.NowServer - _localtime;
                _localtime = TimeManager.NowServer;
                SecondText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("Abattoir", "match", _second);

                // A fresh tip from StaticHttpData replaces the old one at each step.
                string tipsTxt = Singleton<StaticHttpData>.Instance.GetRandomNoticeByType(5);
                TipsText.text = tipsTxt;
            }
            // Because a step subtracts the whole gap, the count can drop below zero; any value at
            // or under zero closes the dialog.
            if (_second <= 0)
            {
                this.close();
            }
        }

        /// <summary>
        /// Selects the title, the source of the leader id and the model that CancelMath calls.
        /// </summary>
        public enum MathDlgType
        {
            Abattoir,
            ManorFight
        }
    }
}

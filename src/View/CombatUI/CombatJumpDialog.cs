/*
 * Shows the battle name with a countdown while a battle is about to start. Init runs the callback
 * after 3 through M6Main. It also starts a chain of one-shot alarms, each one unit of server time
 * ahead, which decrements the counter and re-registers, e.g. showing 3, 2, 1 and then closing the
 * dialog at 0.
 */
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Manager;
using LitJson;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/CombatJumpDialog")]
    public class CombatJumpDialog: DialogBase
    {
        public Text BattleName;
        public Text CountDownText;

        private Alarm _alarm;
        private int countdownTime;

        

        public void Init(string name, System.Action callback)
        {
            countdownTime = 3;
            BattleName.text = name;
            // Runs on M6Main independently of the alarm chain, so the callback doesn't wait for
            // the dialog to close.
            M6Main.Instance.DelayExecute(3, callback);
            RegisterAlarm();
        }

        private void RegisterAlarm()
        {
            // The previous alarm is unregistered before a new one is set, so only one alarm is
            // registered at a time.
            if (_alarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_alarm);
            }
            if (countdownTime < 1)
            {
                close();
                return;
            }
            CountDownText.text = string.Format(Singleton<LanguageSystem>.Instance.getText("CombatJumpDialog", "mhtz"), countdownTime);
            // The alarm time is the next server time unit multiplied by 1000.
            _alarm = new Alarm((TimeManager.NowServer + 1) * 1000L, () =>
            {
                countdownTime--;
                RegisterAlarm();
            });
            TimeManager.Instance.RegisterAlarm(_alarm);
        }

        protected override void Awake()
        {
            base.Awake();
            transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("combatUI", "battleTips");
        }
    }

}

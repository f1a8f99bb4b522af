/*
 * Quick-fight confirmation dialog. Init stores an optional callback and requests
 * Fight.showQuickFight. The reply fills the diamond cost, VIP level and remaining-count line and
 * the award line, and enables OK, which runs the callback and then closes.
 */
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using static Galletor.Hunter.Framework.MonoView;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.User;
using LitJson;
using System;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Config;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/QuickFightDialog")]
    public class QuickFightDlg : DialogBase
    {
        public Text TitleText;
        public Text TopText;
        public Text AwardText;
        public Button OKButton;
        public Text TipsText;

        private Action _callback;

        public void Init(Action callback)
        {
            _callback = callback;

            //设置text
            HTTP.JsonAct("?act=Fight.showQuickFight", null, (GameResponse ret) =>
            {
                // OK is wired only inside the reply, so it has no handler until the data arrives;
                // clearing first stops repeated Init calls from stacking handlers.
                OKButton.onClick.RemoveAllListeners();
                OKButton.onClick.AddListener(ClickOk);
                TopText.text = LanguageSystem.Instance.getReplaceTxt("fight", "quick fight tips1", ret.data["quickDiamond"]) + "\n" + LanguageSystem.Instance.getReplaceTxt("fight", "quick fight tips2"
                , UserModel.Instance.Viplv, ret.data["remainNum"]);
                SetMiddleText(ret.data["award"]);
            }, true);
        }

        private void SetMiddleText(JsonData award)
        {
            int fightNum = (int)award["fightNum"];
            int gold = (int)award["gold"];
            int exp = (int)award["exp"];

            // Values go to the template in the order fight count, experience, gold; each award
            // field must be an integer for the casts above.
            AwardText.text = LanguageSystem.Instance.getReplaceTxt("fight", "quick fight award", fightNum, exp, gold);
        }


        private void ClickOk()
        {
            // The callback is optional and runs before the dialog closes.
            if (_callback != null)
            {
                _callback();
            }
            close();
        }

        protected override void Awake()
        {
            base.Awake();
            TitleText.text = LanguageSystem.Instance.getText("fight", "quick fight");
            TipsText.text = LanguageSystem.Instance.getText("fight", "quick fight tips");
        }
    }
}

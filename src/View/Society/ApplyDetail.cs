/*
 * A row in the society dialog that shows one applicant and lets the player accept or reject them.
 * Init fills in the head icon, level, name and military power from the user record, then wires
 * both buttons. Either button passes three things to the parent dialog's ChildClickBtn: the
 * applicant's uid, this row's GameObject and the decision.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Society
{
    public class ApplyDetail : MonoBehaviour
    {
        public Image HeadIcon;

        public Text LevelText;

        public Text NameText;

        public ImgStrView BattleISV;

        public Button AgreeBtn;
        public Button RejectBtn;

        private UserVO UserInfo;

        private SocietyDialog Dialog;

        

        public void Init(UserVO Info, SocietyDialog parent)
        {
            this.UserInfo = Info;
            this.Dialog = parent;
            string path;
            // sex values 1, 2 and 3 choose the man, woman and barbarian icons. Any other value
            // falls back to the man icon.
            switch (UserInfo.sex)
            {
                case 1:
                    path = "icon/man_74";
                    break;
                case 2:
                    path = "icon/woman_74";
                    break;
                case 3:
                    path = "icon/barbarian_74";
                    break;
                default:
                    path = "icon/man_74";
                    break;
            }
            HeadIcon.sprite = Resources.Load(path, typeof(Sprite)) as Sprite;
            LevelText.text = String.Format("{0}级", UserInfo.lv);
            NameText.text = UserInfo.name;
            BattleISV.SetValue(UserInfo.MilitaryPower.ToString(), ImgStrView.PivotType.Left);

            // Listeners are cleared first, so a reused row does not call the parent twice.
            AgreeBtn.onClick.RemoveAllListeners();
            AgreeBtn.onClick.AddListener(AgreeBtnCB);

            RejectBtn.onClick.RemoveAllListeners();
            RejectBtn.onClick.AddListener(RejectBtnCB);
        }

        private void AgreeBtnCB()
        {
            // The uid must be a numeric string. The row itself is passed along with the choice,
            // true for agree and false for reject.
            Dialog.ChildClickBtn(int.Parse(UserInfo.uid), this.gameObject, true);
        }

        private void RejectBtnCB()
        {
            Dialog.ChildClickBtn(int.Parse(UserInfo.uid), this.gameObject, false);
        }

    }
}

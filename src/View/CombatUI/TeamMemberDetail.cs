/*
 * One member row in the team dialog. Awake loads the kick button image. InitDetail fills name,
 * guild, level and head icon from a UserVO and sets up the kick button by comparing uids with the
 * leader id. A confirmed kick sends Team.kick and removes the row once the reply arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Net;

namespace Galletor.Hunter.View.CombatUI
{
    public class TeamMemberDetail : MonoBehaviour
    {
        public Text Name;
        public Text Society;
        public Text Level;
        public Image HeadIcon;
        public Button Kick;

        UserVO mInfo;

        void Awake()
        {
            string str;
            str = Galletor.Hunter.Manager.ResourceManager.GetPath(false, true, "CombatUI/tichu");
            transform.Find("KickBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(str);
        }

        public void InitDetail(UserVO info,int LeaderId)
        {
            mInfo = info;
            Name.text = info.name;
            // uid is a numeric string; int.Parse throws FormatException on anything else.
            if (int.Parse(info.uid) == LeaderId)
            {
                Name.text += LanguageSystem.Instance.getText("TeamMemberDetail", "zd");
            }
            // An empty guild name shows a localized placeholder; otherwise the name is shown in
            // square brackets.
            Society.text = info.sociatyName == string.Empty ? LanguageSystem.Instance.getText("TeamMemberDetail", "wdgh") : "[" + info.sociatyName + "]";
            Level.text = string.Format("{0}级", info.lv);
            string path = string.Empty;
            // sex values 1, 2 and 3 choose distinct icons, and any other value falls back to the
            // same icon as 1.
            switch (info.sex)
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

            HeadIcon.overrideSprite = Resources.Load(path, typeof(Sprite)) as Sprite;

            // When the local user is not the leader, kick is greyed out and gets no listener; for
            // the leader it works on every row except the leader's own, where it is hidden.
            if (LeaderId != int.Parse(UserModel.Instance.Uid))
            {
                Kick.interactable = false;
                Kick.transform.Find("Image").GetComponent<Image>().color = Color.grey;
            }
            else
            {
                if (info.uid == UserModel.Instance.Uid)
                {
                    Kick.gameObject.SetActive(false);
                }
                Kick.onClick.AddListener(KickBtn);
            }




        }

        void KickBtn()
        {
            DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getText("TeamMemberDetail", "ncdyj") + mInfo.name + LanguageSystem.Instance.getText("TeamMemberDetail", "tcdw"), LanguageSystem.Instance.getText("TeamMemberDetail", "tc"),() => {
                WWWForm param = new WWWForm();
                param.AddField("toId", mInfo.uid);
                HTTP.JsonAct("?act=Team.kick", param, (ret) =>
                {
                    // The row is destroyed only after the server replies, not when the kick is
                    // confirmed.
                    Object.Destroy(gameObject);
                });
            });
        }
    }
}

/*
 * Team dialog. Init reads the server's team JSON, creates one FormTeamDetail row per member under
 * TMList, passes each row the leader id, and wires the invite and leave buttons to the
 * Team.teamCall and Team.quit requests. Awake sets the localized title and button images, and
 * Create builds and shows a new instance.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using static Galletor.Hunter.Framework.MonoView;
using Galletor.Hunter.Framework.Net;
using LitJson;
using System;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Pomelo.DotNetClient;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/FormTeamView")]
    public class FormTeamDialog : DialogBase
    {
        public GameObject TMList;
        public Button InviteBtn;
        public Button ExitBtn;
        public Text TipsText;

        private int mTeamLeader;

        public void Init(JsonData TeamInfo, string ExpInfo)
        {
            // The leader id is compared with each member's parsed uid in
            // TeamMemberDetail.InitDetail to mark the leader and decide who may kick.
            mTeamLeader = (int)TeamInfo["teamLeader"];
            TipsText.text = LanguageSystem.Instance.getReplaceTxt("fight", "team tips", ExpInfo);

            UserVO[] memberList = TeamInfo["memberInfos"].GetType<UserVO[]>();

            for (int i = 0; i < memberList.Length; i++)
            {
                GameObject go = CreateUi("GUI/CombatUI/FormTeamDetail", TMList);
                go.GetComponent<TeamMemberDetail>().InitDetail(memberList[i], mTeamLeader);
            }

            // Clearing before adding keeps repeated Init calls from stacking handlers, which would
            // send one request per stacked handler on each click.
            InviteBtn.onClick.RemoveAllListeners();
            ExitBtn.onClick.RemoveAllListeners();

            InviteBtn.onClick.AddListener(InviteMemberBtn);
            ExitBtn.onClick.AddListener(ExitTeamBtn);
        }

        void ExitTeamBtn()
        {
            // The dialog closes as soon as leaving is confirmed, and the Team.quit reply is
            // ignored.
            DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getText("FormTeamDialog", "crtc"), LanguageSystem.Instance.getText("FormTeamDialog", "tcdw"), () =>
            {
                close();
                HTTP.JsonAct("?act=Team.quit", null, (GameResponse ret) =>
                {
                });
            });
        }

        void InviteMemberBtn()
        {
            // The dialog closes and the success notice appears only once the teamCall reply
            // arrives.
            HTTP.JsonAct("?act=Team.teamCall", null, (GameResponse ret) =>
            {
                close();
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("FormTeamDialog", "yqfscg"));
            });
        }

        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            UnityEngine.Object perfab = Resources.Load(prefabPath);
            GameObject go = Instantiate(perfab) as GameObject;
            if (parent != null)
            {
                go.transform.SetParent(parent.transform);
            }
            // SetParent keeps the world position by default, so local scale, position and rotation
            // are reset here; a zero sizeDelta makes the rect exactly fill its anchor area, which
            // needs a RectTransform on the prefab root.
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            go.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

            return go;
        }

        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                // Each child is detached before Destroy because Destroy only takes effect at the
                // end of the frame; without detaching, childCount would never drop and the loop
                // would not end.
                Transform childTransform = parentGameObject.transform.GetChild(0);
                childTransform.SetParent(null);
                Destroy(childTransform.gameObject);
            }
        }


        protected override void Awake()
        {
            isClickMaskClose = true;
            base.Awake();
            transform.Find("TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("combatUI","TeamTitle");
            string str;
            str = Galletor.Hunter.Manager.ResourceManager.GetPath(false, true, "Common/WenZi/zi-tuichuduiwu");
            CachedTransform.Find("BtnList/ExitBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(str);
            str = Galletor.Hunter.Manager.ResourceManager.GetPath(false, true, "CombatUI/yaoqingduiyou");
            CachedTransform.Find("BtnList/InviteBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(str);
        }


        public CreateViewRequest<FormTeamDialog> Create()
        {
            var request = MonoView<FormTeamDialog>.Create();
            request.View.Show();
            return request;
        }


    }
}

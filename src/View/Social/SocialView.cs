/*
 * A social screen whose shown work is labelling its worship and friend tab buttons from the
 * language table when created.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.Mail;
using Galletor.Hunter.MonoUI;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.View.Social
{
    using UnityEngine;
    using UnityEngine.UI;

    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Framework.Language;

    [RequirePrefab("GUI/Social/SocialView")]
    public class SocialView : SceneBase
    {
        public Button WorshipBtn;
        public Button FriendBtn;

        public GameObject BottomGO;

        /// <summary>
        /// Each tab's label is found through a child named Name, so both buttons need a child with
        /// that name.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            //tab文本
            this.WorshipBtn.transform.Find("Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("social", "worship");
            this.FriendBtn.transform.Find("Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("social", "friend");
        }
    }
}

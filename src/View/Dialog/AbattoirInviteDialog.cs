/*
 * Shows an invitation to join an abattoir team. Awake loads localized images for the two buttons
 * and sets the title. Init sets the invitation text and wires the buttons: accepting joins the
 * given team, and either button closes the dialog.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Util;

using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Adventure/Abattoir/AbattoirInviteDialog")]
    public class AbattoirInviteDialog : DialogBase
    {
        public Text ContentText;
        public Button Btn_OK;
        public Button Btn_Cancel;

        protected override void Awake()
        {
            Transform trans = CachedTransform;

            string imgPath = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_canrenjujue");
            trans.Find("btns/cancel_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(imgPath);
            imgPath = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_fengliqianwang");
            trans.Find("btns/ok_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(imgPath);

            trans.Find("TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "InviteTitle");
        }

        public void Init(int teamId, string content)
        {
            ContentText.text = content;
            // AddListener appends, so listeners from each Init call accumulate on both buttons.
            Btn_OK.onClick.AddListener(() =>
            {
                // Joins the team whose id Init received, passing an empty second argument, then
                // closes.
                Singleton<AbattoirModel>.Instance.AddTeam(teamId, string.Empty);
                this.close();
            });
            Btn_Cancel.onClick.AddListener(() =>
            {
                this.close();
            });
        }
    }
}

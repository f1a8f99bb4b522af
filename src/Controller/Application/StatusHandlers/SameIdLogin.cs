/*
 * Status handler for a login from the same account elsewhere. It shows a localized confirm dialog,
 * and confirming marks the game as logged out and logs out of the platform.
 */
using System;
using Galletor.Hunter.Model.Application;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Controller.Login;

namespace Galletor.Hunter.Controller.Application.StatusHandlers
{
    public class SameIdLogin : IStatusHandler
    {
        #region IStatusHandler

        public StatusCode Code
        {
            get
            {
                return StatusCode.SameIdLogin;
            }
        }

        public void Handle()
        {

            String confirmContent = Singleton<LanguageSystem>.Instance.getText("system", "error_2");
            // If the open confirm dialog already shows this text, nothing happens, so several
            // responses with this status do not stack duplicate dialogs.
            if (DialogSystem.Instance.CurDialog is ConfirmDialog)
            {
                var currentConfirm = (DialogSystem.Instance.CurDialog as ConfirmDialog);
                if (currentConfirm.txt_content.text == confirmContent) return;
            }

            // The logout runs only when the player confirms.
            DialogSystem.Instance.ShowConfirmDialog(confirmContent, () =>
            {
                MpassportController.Instance().SetGameStatus(GameStatusMode.LogOutSuccess);
                LoginController.Instance.LogoutPlat();
            });
        }

        #endregion
    }

}

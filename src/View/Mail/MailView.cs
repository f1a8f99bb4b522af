/*
 * Mail list dialog. Awake runs the base setup and then sets the localized tip text; DestroyTarget
 * gives other code a way to remove a GameObject, such as a row from GridPanel.
 */
using UnityEngine;
using Galletor.Hunter.Controller.Mail;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Event.Mail;
using Galletor.Hunter.Model.Battle;
using Galletor.Hunter.View.Guide;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.View.Mail
{
    /// <summary>
    ///     邮件视图
    /// </summary>
    [RequirePrefab("GUI/Mail/MailView")]
    public class MailView : DialogBase
    {
        /// <summary>
        ///     邮件列表格子
        /// </summary>
        public GameObject GridPanel;

        /// <summary>
        ///     邮件数量
        /// </summary>
        public Text MailNum;

        protected override void Awake()
        {
            base.Awake();

            // The tip label must exist at "MainPanel/TopTips/TipsText", or GetComponent throws.
            if (transform != null)
            {
                transform.Find("MainPanel/TopTips/TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Mail", "tips");
            }
        }

        /// <summary>
        /// 销毁
        /// </summary>
        /// <param name="target"></param>
        public void DestroyTarget(GameObject target)
        {
            // Unity's Destroy is deferred to the end of the current frame, so the target still
            // exists and counts as a child until then.
            Destroy(target);
        }
    }
}

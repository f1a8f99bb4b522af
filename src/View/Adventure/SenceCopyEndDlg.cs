/*
 * Scene-copy clear dialog. Init shows the map name and the earned experience and gold as a
 * localized label plus the amount, for example "<exp label> +120" for 120 experience.
 */
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Adventure
{
    /// <summary>
    /// 场景副本通关：副本名和获得的经验、金币
    /// </summary>
    [RequirePrefab("GUI/Adventure/SenceCopy/SenceCopyEndDlg")]
    public class SenceCopyEndDlg : DialogBase
    {
        public Text Txt_Name;
        public Text Txt_Exp;
        public Text Txt_Gold;

        public void Init(string mapName, int exp, int gold)
        {
            Txt_Name.text = mapName;
            Txt_Exp.text = string.Format("{0} +{1}", Singleton<LanguageSystem>.Instance.getText("common", "exp"), exp);
            Txt_Gold.text = string.Format("{0} +{1}", Singleton<LanguageSystem>.Instance.getText("common", "coin"), gold);
        }
    }
}

/*
 * Main quest detail dialog. Init looks up the quest by id and shows its name, its progress capped
 * at the target and colored when complete, and its rewards. It also makes the Ok button close the
 * dialog.
 */
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// 主线任务详情：任务名、进度和奖励
    /// </summary>
    [RequirePrefab("GUI/Dialog/MainTaskDialog")]
    public class MainTask : DialogBase
    {
        public Text Txt_Name;
        public Text Txt_Progress;
        public Text Txt_Reward;
        public Button Btn_Ok;

        /// <summary>
        /// status: 1 进行中，2 已完成
        /// </summary>
        public void Init(int id, int num, int status)
        {
            QuestVO quest = StaticHttpData.Instance.GetQuest(id);
            Txt_Name.text = quest.name;
            //类型 15 为等级任务，进度取当前等级
            int progress = quest.type == 15 ? UserModel.Instance.Level : num;
            // Progress is capped at the target: level 32 on a level quest with value 30 shows
            // "(30/30)".
            if (progress > quest.value)
            {
                progress = quest.value;
            }
            string progressText = string.Format("({0}/{1})", progress, quest.value);
            Txt_Progress.text = status == 2 ? string.Format("<color=#57F10B>{0}</color>", progressText) : progressText;
            Txt_Reward.text = string.Format("{0} +{1}  {2} +{3}  {4} +{5}",
                LanguageSystem.Instance.getText("common", "exp"), quest.exp,
                LanguageSystem.Instance.getText("common", "coin"), quest.gold,
                LanguageSystem.Instance.getText("common", "diamond"), quest.diamond);
            // Clearing first keeps repeated Init calls from attaching close more than once.
            Btn_Ok.onClick.RemoveAllListeners();
            Btn_Ok.onClick.AddListener(close);
        }
    }
}

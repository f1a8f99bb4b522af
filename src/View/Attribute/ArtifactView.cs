/*
 * Advancement screen for the artifact selected in its ArtifactController. UpdateArtifact reads the
 * current artifact and progress from the controller and the owned item count from PackageModel. It
 * then fills the name, stage, power, progress bar and item requirement.
 */
using UnityEngine.UI;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Attribute
{
    /// <summary>
    /// 神器进阶界面：名称、阶数、战力、进阶进度和进阶道具
    /// </summary>
    [RequirePrefab("GUI/Attribute/ArtifactView")]
    public class ArtifactView : SceneBase
    {
        public Text Txt_Name;
        public Text Txt_Level;
        public ImgStrView BattleNumISV;
        public Slider Slider_Schedule;
        public Text Txt_Schedule;
        public Text Txt_Item;
        public Button Btn_Advance;
        public Button Btn_Buy;
        public Button Btn_Close;

        /// <summary>
        /// 刷新当前神器；showEffect 为 false 时战力数字不播放滚动效果（如只是买了道具）
        /// </summary>
        public void UpdateArtifact(bool showEffect = true)
        {
            // Controller must be an ArtifactController; otherwise the cast yields null and the
            // next line throws. A null CurArtifact leaves the previous display unchanged.
            ArtifactController controller = Controller as ArtifactController;
            ArtifactVO artifact = controller.CurArtifact;
            if (artifact == null)
            {
                return;
            }
            Txt_Name.text = artifact.name;
            Txt_Level.text = string.Format("{0}阶", artifact.level);
            BattleNumISV.SetValue(artifact.MilitaryPower, showEffect, ImgStrView.PivotType.Left);

            // Progress comes from the controller, not from the artifact. The maximum is set before
            // the value so the slider does not clamp the value against an old maximum.
            int schedule = controller.CurSchedule;
            Slider_Schedule.maxValue = artifact.schedule_max;
            Slider_Schedule.value = schedule;
            Txt_Schedule.text = string.Format("{0}/{1}", schedule, artifact.schedule_max);

            int have = Singleton<PackageModel>.Instance.GetItemNumById(artifact.item_id);
            ItemVO item = Singleton<StaticHttpData>.Instance.GetItem(artifact.item_id);
            // Example: owning 3 of the 5 needed shows "3/5" in the shortage color, and 5 or more
            // uses the other color. An item with no config shows an empty name.
            string color = have >= artifact.item_num ? "#57F10B" : "#E41401";
            Txt_Item.text = string.Format("{0} <color={1}>{2}/{3}</color>", item != null ? item.name : string.Empty, color, have, artifact.item_num);
            //已是最高阶
            Btn_Advance.interactable = artifact.next_id != 0;
        }
    }
}

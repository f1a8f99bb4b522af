/*
 * Shows an artifact advancement popup. Init loads the new artifact's name image and gives the
 * number view the previous and then the new military power. It closes the dialog after five
 * seconds while a once-per-second alarm counts the label down from 5. Awake fills the fixed text
 * and the power-up image.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Attribute
{
    [RequirePrefab("GUI/Attribute/AdvanceDialog")]
    public class ArtifactAdvanceDialog : DialogBase
    {
        public Image ArtifactNameImg;
        public ImgStrView BattleNumISV;
        public Text CountDownText;

        /// <summary>
        /// Only one alarm is pending at a time, because RegisterAlarm unregisters the previous one
        /// first.
        /// </summary>
        Alarm _alarm;
        int countdownTime = 0;
        ArtifactVO artifactInfo;

        public void Init(int artifactId)
        {
            artifactInfo = StaticHttpData.Instance.GetArtifact(artifactId);
            // The previous level is taken as artifactId - 1; its power is passed with false and
            // the new power with true.
            ArtifactVO preInfo = StaticHttpData.Instance.GetArtifact(artifactId - 1);
            string path = ResourceManager.GetPath(false, true, ("Artifact/name_" + artifactInfo.sid));
            ArtifactNameImg.sprite = Resources.Load<Sprite>(path);
            BattleNumISV.SetValue(preInfo.MilitaryPower, false, ImgStrView.PivotType.Left);
            BattleNumISV.SetValue(artifactInfo.MilitaryPower, true, ImgStrView.PivotType.Left);

            countdownTime = 5;
            M6Main.Instance.DelayExecute(5f, close);
            RegisterAlarm();
        }

        void RegisterAlarm()
        {
            if (_alarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_alarm);
            }
            // At zero the chain stops and leaves no alarm pending; the delayed call from Init
            // closes the dialog.
            if (countdownTime < 1)
            {
                return;
            }
            CountDownText.text = LanguageSystem.Instance.getReplaceTxt("common", "jump countdown", countdownTime);
            // Fires at the next server second, in milliseconds: now 100 gives 101000. Each firing
            // decrements the count and reschedules, so the text shows 5, 4, 3, 2, 1.
            _alarm = new Alarm((TimeManager.NowServer + 1) * 1000L, () =>
            {
                countdownTime--;
                RegisterAlarm();
            });
            TimeManager.Instance.RegisterAlarm(_alarm);
        }

        protected override void Awake()
        {
            base.Awake();
            CachedTransform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("artifact", "AdvanceDlg");
            string path = ResourceManager.GetPath(false, true, "Attribute/zhanlitisheng");
            CachedTransform.Find("BattleNumimg").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}

/*
 * Shows one buff's remaining time as whole seconds, with a masker fill that grows as the buff runs
 * out; it is refreshed every frame from Buff.
 */
using Galletor.Hunter.Combat.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Combat.Huds {
    public class UnitBuffIcon : MonoBehaviour {
        public UnitBuff Buff {
            get;
            set;
        }

        private Text mRemainTimeText;
        private Image mMaskerImage;

        protected void Awake() {
            mRemainTimeText = transform.Find("Text - RemainTime").GetComponent<Text>();
            mMaskerImage = transform.Find("Image - Masker").GetComponent<Image>();
            setProgress(0, 0);
        }

        protected void Update() {
            if (Buff == null) {
                return;
            }
            setProgress(Buff.Remain, Buff.Duration);
        }

        private void setProgress(float remainTime, float duration) {
            // A negative remaining time or a non-positive duration blanks the icon, and this also
            // avoids dividing by zero. For example, 2.3 remaining of 10 shows "3s" with a fill of
            // 0.77.
            if (remainTime < 0 || duration <= 0) {
                mRemainTimeText.text = string.Empty;
                mMaskerImage.fillAmount = 0;
            } else {
                mRemainTimeText.text = string.Format("{0}s", Mathf.Ceil(remainTime));
                mMaskerImage.fillAmount = 1 - remainTime / duration;
            }
        }
    }
}

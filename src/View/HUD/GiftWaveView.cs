/*
 * On enable, wires the attached Button to open the quick gift dialog and starts an endless wiggle:
 * a chain of local Z rotations to +15, -15, 0, +15, -15 and 0 degrees, then a one-second
 * DelayExecute that calls WaveGift again. Disabling clears toWave, so the next scheduled WaveGift
 * returns before starting any tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;

namespace Galletor.Hunter.View.HUD
{
    public class GiftWaveView:MonoBehaviour
    {
        private bool toWave;

        void OnEnable()
        {
            // Listeners are cleared first because OnEnable runs on every re-enable, and adding
            // again without clearing would open the dialog once per past enable.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(() =>
            {
                DialogSystem.Instance.QuickGiftDialog();
            });
            toWave = true;
            DOTween.Init();
            WaveGift();
        }

        void OnDisable()
        {
            toWave = false;
        }

        private void WaveGift()
        {
            if (!toWave) return;

            // One wiggle takes 0.4 s in total (0.05 + 0.1 + 0.05 + 0.05 + 0.1 + 0.05). The 1 s
            // delay is scheduled when the fifth tween completes, alongside the final
            // return-to-zero tween.
            transform.DOLocalRotate(new Vector3(0,0,15),0.05f).OnComplete(()=>
            {
                transform.DOLocalRotate(new Vector3(0, 0, -15), 0.1f).OnComplete(() => {
                    transform.DOLocalRotate(new Vector3(0, 0, 0), 0.05f).OnComplete(() => {
                        transform.DOLocalRotate(new Vector3(0, 0, 15), 0.05f).OnComplete(() => {
                            transform.DOLocalRotate(new Vector3(0, 0, -15), 0.1f).OnComplete(() => {
                                transform.DOLocalRotate(new Vector3(0, 0, 0), 0.05f);
                                M6Main.Instance.DelayExecute(1f,WaveGift);
                            });
                        });
                    });
                });
            });
        }
    }
}

/*
 * Runs a press-and-hold voice recorder: pressing starts recording through the shared microphone
 * controller and starts the one-second TimeDown loop, and releasing stops recording. On release,
 * the clip is saved and posted only if at least one tick has passed. Both pointer handlers do
 * nothing unless the controller initialization in Start succeeded. When the 30-second limit is
 * reached, TimeDown calls OnPointerUp itself, so a long press ends the same way as a release.
 */
namespace Galletor.Hunter.View.MainInterFace
{
    using System.Collections;
    using System.Diagnostics;
    using Galletor.Framework.Log;
    using Galletor.Hunter.Controller.MainInterface;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Framework.GameTime;
    using Galletor.Hunter.Framework.Language;
    using Galletor.Hunter.Model.User;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class MicroPhoneBtn : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        private MicroPhoneController _microphoneContro = MicroPhoneController.Instance;
        public GameObject ShowInfo;
        public Text InfoText;
        public Text TipsText;
        public AudioSource AudioS;
        private int _recordServerTime;
        /// <summary>
        /// Seconds counted by TimeDown for the current recording. It is reset to 0 only after a
        /// clip has been sent.
        /// </summary>
        private int _recordTime;
        private bool _isSuccess;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (this._isSuccess && this._microphoneContro.StartRecord(this.AudioS))
            {
                base.StartCoroutine(TimeDown());
                this.ShowInfo.gameObject.SetActive(true);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (this._isSuccess && this._microphoneContro.StopRecord(this.AudioS))
            {
                this.ShowInfo.gameObject.SetActive(false);
                // Releases before the first tick are dropped. The length passed on is _recordTime
                // + 1, so releasing after about 2.5 s (_recordTime 2) reports 3.
                if (this._recordTime >= 1)
                {
                    // The clip name is the user id with the current server time appended, so each
                    // of a user's clips gets its own name.
                    string recordName = UserModel.Instance.Uid + TimeManager.NowServer;
                    this._microphoneContro.SaveClipData(this.AudioS, recordName, this._recordTime + 1);
                    this._microphoneContro.PostVoice(recordName, this._recordTime + 1);
                    this._recordTime = 0;
                }
            }
        }

        private void SetTipsText(int time)
        {
            this.InfoText.text = time.ToString();
            this.TipsText.text = LanguageSystem.Instance.getText("MicroPhoneBtn", "voice_input");
            // Two dots are added 0.33 s apart. TimeDown calls this once a second, which resets the
            // tip text, so the tip cycles through zero, one and two trailing dots.
            M6Main.Instance.DelayExecute(0.33f, () =>
            {
                this.TipsText.text = this.TipsText.text + ".";
                M6Main.Instance.DelayExecute(0.33f, () =>
                {
                    this.TipsText.text = this.TipsText.text + ".";
                });
            });
        }

        private void Start()
        {
            _isSuccess = _microphoneContro.Initilize();
            this.AudioS.playOnAwake = false;
        }

        private IEnumerator TimeDown()
        {
            int time = 0;
            while (time < 30)
            {
                // The loop ends when the controller stops recording, or when _recordTime no longer
                // matches this loop's own count, for example after a later press starts another
                // TimeDown that rewrites it.
                if (!_microphoneContro.isRecording||time - _recordTime > 1||time<_recordTime)
                {
                    UnityEngine.Debug.Log("IsRecording false");
                    yield break;
                }
                _recordTime = time;
                SetTipsText(_recordTime);
                yield return new WaitForSeconds(1f);
                time++;
            }
            if (time >= 30)
            {
                MLogger.Log("RECORD_TIME is out! stop record!");
                // Passing null here is enough, because OnPointerUp never reads its event argument.
                OnPointerUp(null);
            }
            yield return 0;
        }
    }
}

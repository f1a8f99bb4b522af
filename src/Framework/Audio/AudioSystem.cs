/*
 * Plays looping background music on one AudioSource added lazily to this singleton object. The
 * mute flag follows the music switch in system settings every frame.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Systemsetting;

namespace Galletor.Hunter.Framework.Audio
{
    /// <summary>
    /// 背景音乐：循环播放，换曲时从头放新的；设置里关掉音乐时静音
    /// </summary>
    [SingletonMono(Hierarchy = "Framework")]
    public class AudioSystem : MonoBehaviour
    {
        private AudioSource mBgmSource;

        public static AudioSystem Instance
        {
            get { return SingletonMono.GetInstance<AudioSystem>(); }
        }

        public void PlayBGM(AudioClip clip)
        {
            if (this.mBgmSource == null)
            {
                this.mBgmSource = this.gameObject.AddComponent<AudioSource>();
                this.mBgmSource.playOnAwake = false;
                this.mBgmSource.loop = true;
            }
            // The same clip that is already playing keeps going instead of restarting from the
            // start.
            if (this.mBgmSource.clip == clip && this.mBgmSource.isPlaying)
                return;

            this.mBgmSource.Stop();
            this.mBgmSource.clip = clip;
            this.mBgmSource.mute = !SystemSettingModel.Instance.musicSwitch;
            // A null clip stops the music and leaves the source idle.
            if (clip != null)
                this.mBgmSource.Play();
        }

        protected void Update()
        {
            // Reapplied each frame, so turning the setting on or off takes effect without
            // replaying the track.
            if (this.mBgmSource != null)
                this.mBgmSource.mute = !SystemSettingModel.Instance.musicSwitch;
        }
    }
}

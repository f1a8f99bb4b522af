/*
 * Plays UI and combat sound effects through one AudioSource. Each Play* method names a clip under
 * the SFX Resources folder, and the shared Play checks the sound-effect setting, loads the clip
 * and plays it one-shot.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Systemsetting;

namespace Galletor.Hunter.Manager
{
    /// <summary>
    /// 界面与战斗音效，受设置里的音效开关控制
    /// </summary>
    [SingletonMono(Hierarchy = "Framework")]
    public class AudioManager : MonoBehaviour
    {
        private const string SfxRoot = "Sounds/SFX/";

        private AudioSource mSource;

        public static AudioManager Instance
        {
            get { return SingletonMono.GetInstance<AudioManager>(); }
        }

        void Awake()
        {
            mSource = gameObject.AddComponent<AudioSource>();
            // The source plays only on demand through PlayOneShot.
            mSource.playOnAwake = false;
        }

        public void PlayClick()
        {
            Play("click");
        }

        public void PlayError()
        {
            Play("error");
        }

        public void PlayOpen()
        {
            Play("open");
        }

        public void PlaySell()
        {
            Play("sell");
        }

        public void PlayLevelUp()
        {
            Play("levelup");
        }

        //战斗胜利/失败
        public void PlayStWin()
        {
            Play("st_win");
        }

        public void PlayStLose()
        {
            Play("st_lose");
        }

        //角色死亡/怪物死亡
        public void PlayDie()
        {
            Play("die");
        }

        public void PlayMDie()
        {
            Play("m_die");
        }

        private void Play(string name)
        {
            // The setting is read on every call, so toggling it takes effect immediately.
            if (!SystemSettingModel.Instance.effectSwitch)
            {
                return;
            }
            // The clip is loaded on each call; a missing clip is silently skipped.
            AudioClip clip = Resources.Load<AudioClip>(SfxRoot + name);
            if (clip != null)
            {
                // PlayOneShot lets overlapping sounds play together.
                mSource.PlayOneShot(clip);
            }
        }
    }
}

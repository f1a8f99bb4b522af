/*
 * Adds click feedback to a Button. In Start it registers a sound call, plus either a scale bounce
 * or, for Button_dj, the bounce followed by a UV sprite-sheet effect that a settings switch can
 * turn off. It also drives an optional looping highlight: ShowAlfaImage activates an image and
 * repeats a fade-and-grow cycle until HideAlfaImage sets notShowAlfa. CreateEffect spawns a
 * particle prefab and destroys it after its duration.
 */
using UnityEngine;
using System.Collections;
using Galletor.Hunter.Manager;
using DG.Tweening;
using System;
using UnityEngine.UI;

namespace Galletor.Hunter.View.HUD
{
    public class HUDclick : MonoBehaviour
    {

        //组件
        public Button _button;
        public AudioClip BGM;
        //enum
        public enum ButtonEffect
        {
            Button_dj,
            Button_Scale
        };

        public ButtonEffect _effect;

        public Image _NewIcon;

        void Awake()
        {
            // The Button is cached in Awake because Start and Btn_Scale use _button. An unassigned
            // BGM falls back to the Sounds/BGM/main clip.
            _button = gameObject.GetComponent<Button>();
            if(BGM==null)
            { BGM = Resources.Load("Sounds/BGM/main") as AudioClip; }
        }

        void Start()
        {
            // Listeners are added in Start, which Unity runs once per component, so they are not
            // duplicated when the object is re-enabled.
            _button.onClick.AddListener(PlayBGM);
            switch (_effect)
            {
                case ButtonEffect.Button_dj:
                    _button.onClick.AddListener(Btn_dj);
                    break;
                case ButtonEffect.Button_Scale:
                    _button.onClick.AddListener(Btn_Scale);
                    break;
                default:
                    break;
            }
        }

        private Image _alfaImage;

        private bool notShowAlfa = false;

        /// <summary>
        /// notShowAlfa is reset here, so calling this after HideAlfaImage starts the loop again.
        /// </summary>
        public void ShowAlfaImage(Image AlfaImage)
        {
            notShowAlfa = false;
            AlfaImage.gameObject.SetActive(true);
            _alfaImage = AlfaImage;
            ShowCombatImage();
        }

        public void HideAlfaImage()
        {
            if (_alfaImage == null)
            {
                return;
            }
            // The flag must be set before DOKill. DOKill targets the Image, which owns the fade
            // tween, while the scale tween belongs to the transform. When that scale tween
            // completes, ShowCombatImage sees the flag and ends the loop.
            notShowAlfa = true;
            _alfaImage.DOKill(true);
            _alfaImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Each cycle resets the image to opaque, scale 1 and size 118×132. After 1.2 s it fades to
        /// 0 over 0.8 s and grows to 1.5× over 1.0 s. When the scale tween completes at 2.2 s, the
        /// next cycle begins.
        /// </summary>
        private void ShowCombatImage()
        {
            if (!notShowAlfa)
            {
                _alfaImage.color = Color.white;
                _alfaImage.transform.localScale = Vector3.one;
                _alfaImage.GetComponent<RectTransform>().sizeDelta = new Vector2(118, 132);
                _alfaImage.DOFade(0, 0.8f).SetDelay(1.2f);
                _alfaImage.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1.0f).SetDelay(1.2f).OnComplete(() =>
                {
                    ShowCombatImage();
                });
            }
        }

        void Btn_dj()
        {
            Btn_Scale();
            
            if (!Model.Systemsetting.SystemSettingModel.Instance.effectImgSwitch)
            {
                return;
            }
            // Requires a UIUVEffectItem on the same object. The previous effect is destroyed
            // before it is reconfigured, so rapid clicks replace the effect rather than stacking
            // it.
            UIUVEffectItem _effectItem = this.GetComponent<UIUVEffectItem>();
            _effectItem.DestoryEffect();
            Texture2D _texture = Resources.Load<Texture2D>("VFX/Textures/u_dj512");
            _effectItem.SetConfig(_texture, 4, 4, new Vector3(2, 2, 2), 16, 30, true, true);
            _effectItem.Show();
        }

        private System.Collections.IEnumerator Btndj()
        {

            yield return new WaitForEndOfFrame();

            CreateEffect("VFX/u_dj", gameObject);
            Btn_Scale();
        }

        void Btn_Scale()
        {
            // The button grows to 1.1× in x and y over 0.1 s, then returns to 1.0 over 0.1 s; z
            // stays at 1.
            _button.transform.DOScale(new Vector3(1.1f, 1.1f, 1.0f), 0.1f).OnComplete(() =>
            {
                _button.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.1f);
            });
        }

        /// <summary>
        /// The parent is optional, and with no parent the effect keeps its world placement. The
        /// prefab root must have a ParticleSystem, whose duration sets when it is destroyed and the
        /// callback runs.
        /// </summary>
        public void CreateEffect(string VFXPath, GameObject parent, Action CallBack = null)
        {
            UnityEngine.Object obj = Resources.Load((VFXPath));

            GameObject VFX = Instantiate(obj) as GameObject;

            if (parent != null)
            {
                VFX.transform.SetParent(parent.transform);
            }

            VFX.transform.localScale = Vector3.one;

            VFX.transform.localPosition = Vector3.zero;

            VFX.transform.localEulerAngles = Vector3.zero;

            var delay = VFX.GetComponent<ParticleSystem>().duration;

            M6Main.Instance.DelayExecute(delay, () =>
            {
                Destroy(VFX);

                if (CallBack != null)
                {
                    CallBack();
                }
            });
        }

        void PlayBGM()
        {
            AudioManager.Instance.PlayOpen();
        }
    }
}

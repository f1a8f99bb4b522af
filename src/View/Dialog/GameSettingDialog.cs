/*
 * Drives a settings dialog of on/off switches for music, sound effects, visual effects, auto-smelt
 * and four per-quality smelt flags. All values are read from and written straight to the
 * SystemSettingModel singleton. Awake fills the localized labels. Init must then be called to snap
 * each switch to its stored value and hook up the click handlers. Each click flips one model flag
 * and animates its switch through SetApplyBtn. The OK button posts every current flag to the
 * server and closes the dialog in the response callback.
 */
#region Using

using UnityEngine;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Task;
using Galletor.Hunter.Framework.UI;
using Galletor.Hunter.Model.Systemsetting;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Framework;
using Galletor.Hunter.Model.ClientModel;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.User;

#endregion

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// The child paths looked up in Awake and SetApplyBtn must exist in the prefab named here, or
    /// Find returns null and the lookup throws.
    /// </summary>
    [RequirePrefab("GUI/VIP/SettingDialog")]
    public class GameSettingDialog : DialogBase
    {
        /// <summary>
        /// Each switch button needs child objects named Open, Close and Button, which SetApplyBtn
        /// restyles and moves.
        /// </summary>
        public Button MusicOpenBtn;
        public Button SFXOpenBtn;
        public Button EffectOpenBtn;
        public Button SmeltOpenBtn;
        /// <summary>
        /// These per-quality toggles map in order white, green, blue, purple to the codes 0 to 3
        /// that ClickOKBtn sends.
        /// </summary>
        public Button S_WhiteBtn;
        public Button S_GreenBtn;
        public Button S_BlueBtn;
        public Button S_PurpleBtn;
        public Button OK_Btn;
        public Text UIDText;

        /// <summary>
        /// Passing false to SetApplyBtn places each knob without a tween. AddListener accumulates,
        /// so calling Init again would register every handler a second time and a click would
        /// toggle more than once.
        /// </summary>
        public void Init()
        {
            bool Music = SystemSettingModel.Instance.musicSwitch;
            SetApplyBtn(Music, MusicOpenBtn.gameObject, false);
            MusicOpenBtn.onClick.AddListener(ClickMusicBtn);

            bool SFX = SystemSettingModel.Instance.effectSwitch;
            SetApplyBtn(SFX, SFXOpenBtn.gameObject, false);
            SFXOpenBtn.onClick.AddListener(ClickSFXBtn);

            bool Effect = SystemSettingModel.Instance.effectImgSwitch;
            SetApplyBtn(Effect, EffectOpenBtn.gameObject, false);
            EffectOpenBtn.onClick.AddListener(ClickEffectBtn);

            bool Smlet = SystemSettingModel.Instance.autoSmeltSwitch;
            SetApplyBtn(Smlet, SmeltOpenBtn.gameObject, false);
            SmeltOpenBtn.onClick.AddListener(ClickSmletBtn);

            bool SmeltW = SystemSettingModel.Instance.autoSmeltWhiteSwith;
            SetApplyBtn(SmeltW, S_WhiteBtn.gameObject, false);
            S_WhiteBtn.onClick.AddListener(ClickSmletWBtn);

            bool SmeltG = SystemSettingModel.Instance.autoSmeltGreenSwith;
            SetApplyBtn(SmeltG, S_GreenBtn.gameObject, false);
            S_GreenBtn.onClick.AddListener(ClickSmletGBtn);

            bool SmeltB = SystemSettingModel.Instance.autoSmeltBlueSwith;
            SetApplyBtn(SmeltB, S_BlueBtn.gameObject, false);
            S_BlueBtn.onClick.AddListener(ClickSmletBBtn);

            bool SmeltP = SystemSettingModel.Instance.autoSmeltPurpleSwith;
            SetApplyBtn(SmeltP, S_PurpleBtn.gameObject, false);
            S_PurpleBtn.onClick.AddListener(ClickSmletPBtn);

            OK_Btn.onClick.AddListener(ClickOKBtn);

            // The localized text is used as a format string with the user's Uid as its argument.
            UIDText.text = string.Format(Singleton<LanguageSystem>.Instance.getText("SmeltResultDialog", "js"), Singleton<UserModel>.Instance.Uid);
        }

        /// <summary>
        /// Each switch handler reads the stored flag, animates the switch to the opposite state and
        /// writes the inverted value back. Nothing reaches the server until OK is pressed.
        /// </summary>
        void ClickMusicBtn()
        {
            bool Open = SystemSettingModel.Instance.musicSwitch;
            SetApplyBtn(!Open, MusicOpenBtn.gameObject, true);

            SystemSettingModel.Instance.musicSwitch = !Open;
        }

        void ClickSFXBtn()
        {
            bool Open = SystemSettingModel.Instance.effectSwitch;
            SetApplyBtn(!Open, SFXOpenBtn.gameObject, true);

            SystemSettingModel.Instance.effectSwitch = !Open;
        }

        void ClickEffectBtn()
        {
            bool Open = SystemSettingModel.Instance.effectImgSwitch;
            SetApplyBtn(!Open, EffectOpenBtn.gameObject, true);

            SystemSettingModel.Instance.effectImgSwitch = !Open;
        }

        void ClickSmletBtn()
        {
            bool Open = SystemSettingModel.Instance.autoSmeltSwitch;
            SetApplyBtn(!Open, SmeltOpenBtn.gameObject, true);

            SystemSettingModel.Instance.autoSmeltSwitch = !Open;
            // Open holds the value from before the click, so this branch runs when auto-smelt is
            // being turned off. It clears all four quality flags so that none stays on while the
            // master switch is off.
            if (Open)
            {
                SetApplyBtn(false, S_WhiteBtn.gameObject, true);
                SetApplyBtn(false, S_GreenBtn.gameObject, true);
                SetApplyBtn(false, S_BlueBtn.gameObject, true);
                SetApplyBtn(false, S_PurpleBtn.gameObject, true);
                SystemSettingModel.Instance.autoSmeltWhiteSwith = false;
                SystemSettingModel.Instance.autoSmeltGreenSwith = false;
                SystemSettingModel.Instance.autoSmeltBlueSwith = false;
                SystemSettingModel.Instance.autoSmeltPurpleSwith = false;
            }
        }

        /// <summary>
        /// Picking a quality while auto-smelt is off first turns the master switch on through
        /// ClickSmletBtn. That call sees Open as false, so it clears nothing, and the white flag is
        /// then toggled as usual. The green, blue and purple handlers follow the same steps.
        /// </summary>
        void ClickSmletWBtn()
        {
            bool openX = SystemSettingModel.Instance.autoSmeltSwitch;
            if (!openX)
            {
                ClickSmletBtn();
            }
            bool Open = SystemSettingModel.Instance.autoSmeltWhiteSwith;
            SetApplyBtn(!Open, S_WhiteBtn.gameObject, true);

            SystemSettingModel.Instance.autoSmeltWhiteSwith = !Open;
        }

        void ClickSmletGBtn()
        {
            bool openX = SystemSettingModel.Instance.autoSmeltSwitch;
            if (!openX)
            {
                ClickSmletBtn();
            }
            bool Open = SystemSettingModel.Instance.autoSmeltGreenSwith;
            SetApplyBtn(!Open, S_GreenBtn.gameObject, true);

            SystemSettingModel.Instance.autoSmeltGreenSwith = !Open;
        }

        void ClickSmletBBtn()
        {
            bool openX = SystemSettingModel.Instance.autoSmeltSwitch;
            if (!openX)
            {
                ClickSmletBtn();
            }
            bool Open = SystemSettingModel.Instance.autoSmeltBlueSwith;
            SetApplyBtn(!Open, S_BlueBtn.gameObject, true);

            SystemSettingModel.Instance.autoSmeltBlueSwith = !Open;
        }

        void ClickSmletPBtn()
        {
            bool openX = SystemSettingModel.Instance.autoSmeltSwitch;
            if (!openX)
            {
                ClickSmletBtn();
            }

            bool Open = SystemSettingModel.Instance.autoSmeltPurpleSwith;
            SetApplyBtn(!Open, S_PurpleBtn.gameObject, true);

            SystemSettingModel.Instance.autoSmeltPurpleSwith = !Open;
        }

        /// <summary>
        /// The flags sent here are the model values the click handlers have already changed.
        /// </summary>
        void ClickOKBtn()
        {
            WWWForm form = new WWWForm();
            // Booleans are sent as 1 or 0.
            form.AddField("is_auto_smelting", SystemSettingModel.Instance.autoSmeltSwitch ? 1 : 0);
            if (SystemSettingModel.Instance.autoSmeltSwitch)
            {
                // With white and blue on, quality builds as "0_2_" and is trimmed to "0_2". With
                // none on, it stays empty and is still sent. When auto-smelt is off, no quality
                // field is added.
                string quality = string.Empty;

                if (SystemSettingModel.Instance.autoSmeltWhiteSwith)
                    quality += "0_";
                if (SystemSettingModel.Instance.autoSmeltGreenSwith)
                    quality += "1_";
                if (SystemSettingModel.Instance.autoSmeltBlueSwith)
                    quality += "2_";
                if (SystemSettingModel.Instance.autoSmeltPurpleSwith)
                    quality += "3_";
                // Removes the trailing underscore left by the last appended code.
                if (quality.Length > 0)
                    quality = quality.Substring(0, quality.Length - 1);
                form.AddField("quality", quality);
            }
            form.AddField("music", SystemSettingModel.Instance.musicSwitch ? 1 : 0);
            form.AddField("special_effect", SystemSettingModel.Instance.effectImgSwitch ? 1 : 0);
            form.AddField("sound_effect", SystemSettingModel.Instance.effectSwitch ? 1 : 0);
            // The response value is ignored; the callback only shows a localized confirmation and
            // then closes the dialog.
            HTTP.JsonAct("?act=User.isOpenAutoSmelting", form,
                ret =>
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("SmeltResultDialog", "szcg"), null, null);
                    base.close();
                }, true, false);
        }

        /// <summary>
        /// Shows one switch state: the active side keeps its own material and the other side gets
        /// the grey material, then the knob goes to the active side's position. ShowEffect picks a
        /// 0.3 second DOTween slide over an instant jump.
        /// </summary>
        void SetApplyBtn(bool Open, GameObject OpenBtn, bool ShowEffect = true)
        {
            // The grey material is loaded from Resources on every call.
            Material GhostMaterial = Resources.Load<Material>("Materials/Grey Material");

            Image OpenX = OpenBtn.transform.Find("Open").GetComponent<Image>();
            Image CloseX = OpenBtn.transform.Find("Close").GetComponent<Image>();
            Image Btn = OpenBtn.transform.Find("Button").GetComponent<Image>();

            if (Open)
            {
                OpenX.material = null;
                CloseX.material = GhostMaterial;
                if (ShowEffect)
                {
                    // The tween moves only the local x, so the knob keeps its own y and z.
                    Btn.transform.DOLocalMoveX(OpenX.transform.localPosition.x, 0.3f);
                }
                else
                {
                    // The jump copies the whole local position, including y and z, from the target
                    // side.
                    Btn.transform.localPosition = OpenX.transform.localPosition;
                }
            }
            else
            {
                OpenX.material = GhostMaterial;
                CloseX.material = null;
                if (ShowEffect)
                {
                    Btn.transform.DOLocalMoveX(CloseX.transform.localPosition.x, 0.3f);
                }
                else
                {
                    Btn.transform.localPosition = CloseX.transform.localPosition;
                }
            }
        }

        /// <summary>
        /// Runs before Init, so the labels are filled in even if Init is never called.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            this.transform.Find("TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "title");

            this.transform.Find("Music/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "music");
            this.transform.Find("SFX/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "sfx");
            this.transform.Find("Effect/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "vfx");
            this.transform.Find("Smelt/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "smelt");

            this.transform.Find("S_White/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "white");
            this.transform.Find("S_Green/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "green");
            this.transform.Find("S_Blue/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "blue");
            this.transform.Find("S_Purple/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "purple");
        }
    }
}

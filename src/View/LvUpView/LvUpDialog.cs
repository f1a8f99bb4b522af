/*
 * Shows a level-up notice for either a newly unlocked system (Init) or a newly unlocked skill
 * (InitSkill). Each of these hides the other mode's icon container and sets the level text, the
 * unlock text and the icon. Tapping BackClick fades out the background and texts over half a
 * second. The remaining icon then moves to the HUD bottom button found by GetPos, the callback
 * runs and the dialog closes. The tap handler is removed at the start of this exit, so the
 * sequence runs once.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Warrior;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Debuger;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Http;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Notify;
using Galletor.Hunter.Framework.Sound;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Dialog;
using Resources = UnityEngine.Resources;

namespace Galletor.Hunter.View.LvUpView
{
    [RequirePrefab("GUI/Dialog/LvUpDialog")]
    public class LvUpDialog : DialogBase
    {
        public Text LevelText;
        public Text FunctionText;
        public Image IconImage;
        public Image SkillImage;
        /// <summary>
        /// Only one of these is set, depending on which Init method was used; the close handler
        /// bound there reads it.
        /// </summary>
        UnlockSystemVO _lockSystemVo;
        SkillVO _lockSkillVo;
        Action _callback;

        public void Init(int level, UnlockSystemVO Function, Action callback)
        {
            _lockSystemVo = Function;
            LevelText.text = LanguageSystem.Instance.getReplaceTxt("dialog", "level up", level);
            FunctionText.text = LanguageSystem.Instance.getReplaceTxt("dialog", "unlock system", _lockSystemVo.system);
            this.transform.Find("SkillBG").gameObject.SetActive(false);
            // The icon sprite is picked by the unlocked system's id under icon/Function.
            IconImage.overrideSprite = Resources.Load<Sprite>("icon/Function/" + Function.id);
            // Assigning onClick replaces any earlier BackClick handler rather than adding another.
            EventTriggerListener.Get(transform.Find("BackClick").gameObject).onClick = ClickSysClose;
            CombatUIController.Instance.SetUnlockSystemInfo();
            _callback = callback;
        }

        public void InitSkill(int level, SkillVO skill, Action callback)
        {
            _lockSkillVo = skill;
            _callback = callback;
            this.transform.Find("IconBG").gameObject.SetActive(false);
            LevelText.text = LanguageSystem.Instance.getReplaceTxt("dialog", "level up", level);
            FunctionText.text = LanguageSystem.Instance.getReplaceTxt("dialog", "unlock skill", _lockSkillVo.name);
            SkillImage.overrideSprite = Resources.Load<Sprite>("icon/Skills/" + _lockSkillVo.icon);
            EventTriggerListener.Get(transform.Find("BackClick").gameObject).onClick = ClickSkillClose;
        }

        protected override void Awake()
        {
            // Cleared before base.Awake runs, which leaves closing to the BackClick handlers.
            isClickMaskClose = false;
            base.Awake();
        }

        private void ClickSysClose(GameObject o)
        {
            // Unbinding first stops a second tap from restarting the exit animations.
            EventTriggerListener.Get(transform.Find("BackClick").gameObject).onClick = null;
            transform.Find("Background").GetComponent<Image>().DOFade(0, 0.5f);
            LevelText.DOFade(0, 0.5f);
            // Only the FunctionText fade drives the next step; the other fades run alongside it
            // for the same half second.
            FunctionText.DOFade(0, 0.5f).OnComplete(() =>
            {
                var go = transform.Find("IconBG").gameObject;
                // The icon flies to the HUD button for this system id, and the callback runs
                // before close.
                go.transform.DOMove(GetPos(_lockSystemVo.id), 0.5f).OnComplete(() =>
                {
                    if (_callback != null)
                        _callback();
                    close();
                });
            });
        }

        private void ClickSkillClose(GameObject o)
        {
            EventTriggerListener.Get(transform.Find("BackClick").gameObject).onClick = null;
            transform.Find("Background").GetComponent<Image>().DOFade(0, 0.5f);
            LevelText.DOFade(0, 0.5f);
            FunctionText.DOFade(0, 0.5f).OnComplete(() =>
            {
                var go = transform.Find("SkillBG").gameObject;
                // Skills always fly to the button for id 0, which is MartialBtn.
                go.transform.DOMove(GetPos(0), 0.5f).OnComplete(() =>
                {
                    if (_callback != null)
                        _callback();
                    // Closes through DialogSystem and disposes directly, instead of calling
                    // close().
                    DialogSystem.Instance.Close(this);
                    Dispose();
                });
            });
        }

        private Vector3 GetPos(int Sid)
        {
            string btn = "IndexBtn";
            // Ids not listed here fall back to IndexBtn, the initial value.
            switch (Sid)
            {
                case 0:
                    btn = "MartialBtn";
                    break;
                case 1:
                    btn = "PakageBtn";
                    break;
                case 2:
                case 6:
                case 10:
                    btn = "AttributBtn";
                    break;
                case 7:
                case 8:
                    btn = "IndexBtn";
                    break;
                case 12:
                    btn = "LeaderboardBtn";
                    break;
            }
            var go = GameObject.Find("Canvas/HUDLayer/HUDLayer/Bottom/" + btn);
            // If the button is not found, every corner stays zero and the icon moves to the world
            // origin.
            Vector3[] corner = new Vector3[4];
            if (go != null)
            {
                go.transform.GetComponent<RectTransform>().GetWorldCorners(corner);
            }
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so these
            // take the midpoints of the left and top edges: corners (100,50), (100,150) and
            // (300,150) give the centre (200,100).
            float posYC = corner[0].y + (corner[1].y - corner[0].y) / 2;
            float posXC = corner[1].x + (corner[2].x - corner[1].x) / 2;
            Vector3 v = new Vector3(posXC, posYC, corner[0].z);
            return v;
        }

        /// <summary>
        /// Creates and shows an LvUpDialog and returns the request; its texts and icons are set
        /// only by Init or InitSkill.
        /// </summary>
        public Framework.MonoView.CreateViewRequest<LvUpDialog> Create()
        {
            var request = Framework.MonoView.Create<LvUpDialog>();
            request.View.Show();
            return request;
        }
    }
}

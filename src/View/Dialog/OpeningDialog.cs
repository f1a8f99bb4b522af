/*
 * Plays an opening text. On show, Text_Words is typed out over 16 seconds; after a 3-second pause
 * it fades to transparent over one second, then the callback from Init runs and the dialog closes.
 * A Fire1 release completes whichever tween is running, which skips ahead.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Http;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Sound;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/OpeningDialog")]
    public class OpeningDialog : DialogBase
    {
        public Text Text_Words;

        /// <summary>
        /// Read once at construction, before Awake builds tw1 from it.
        /// </summary>
        string Words = LanguageSystem.Instance.getText("OpeningDialog", "g1");
        Action _callback;
        Tween tw1;
        Tween tw2;

        public void Init(Action callback)
        {
            _callback = callback;
        }

        protected override void Awake()
        {
            base.Awake();
            Color newColor = Text_Words.color;
            newColor.a = 0;
            // Both tweens are built paused, and tw2 starts only from tw1's OnComplete; _callback
            // is invoked without a null check, so Init must be called before the fade ends.
            tw2 = Text_Words.DOColor(newColor, 1)
                .SetAutoKill()
                .OnComplete(() =>
                {
                    _callback();
                    close();
                })
                .Pause()
                .SetDelay(3f);

            tw1 = Text_Words.DOText(Words, 16)
                .SetEase(Ease.Linear)
                .SetAutoKill()
                .OnComplete(() =>
                {
                    tw2.Play();
                })
                .Pause();
        }

        protected override void OnShow()
        {
            base.OnShow();
            tw1.Play();
        }

        /// <summary>
        /// Skips the base show animation: it marks the show as complete and sets full scale at
        /// once.
        /// </summary>
        protected override void ShowEffect()
        {
            hasShowComplete = true;
            transform.localScale = Vector3.one;
        }

        void Update()
        {
            if (Input.GetButtonUp("Fire1"))
            {
                // tw2 is checked first, so a tap during the fade finishes the dialog; otherwise a
                // tap during typing completes tw1, whose OnComplete then starts tw2.
                if (tw2.IsPlaying())
                {
                    tw2.Complete();
                }
                else if (tw1.IsPlaying())
                {
                    tw1.Complete();
                }
            }
        }

        protected override void OnDispose()
        {
            // Dropping the callback releases the caller's delegate when the dialog is disposed.
            _callback = null;
            base.OnDispose();
        }
    }
}

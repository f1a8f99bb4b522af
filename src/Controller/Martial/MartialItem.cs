/*
 * Drives one slot button in a skill grid. SetMartialItem stores the parent, slot number, state and
 * skill, then draws the slot either as an empty plus slot (state 0) or through ShowSkill, which
 * picks icon, text, quality frame, effect and grey material by comparing the skill's unlock level
 * with the player's level. ShowNewIcon starts a badge blink that runs as a fade ping-pong between
 * HideIconFunc and ShowIconFunc while showIcon stays true. CheckNewIcon turns the badge on when
 * the next level is unlocked and affordable, and clicks are routed by state to the parent
 * MartialDetail.
 */
namespace Galletor.Hunter.Controller.Martial
{
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Model.User;
    using Galletor.Hunter.Model.VO.Common;
    using Galletor.Hunter.Util;

    public class MartialItem : MonoBehaviour
    {
        /// <summary>
        /// Display and click mode: 0 is an empty slot, 1 shows level only, 2 shows name and level,
        /// 3 greys the frame and ignores clicks; any other value logs an error on click.
        /// </summary>
        public int ItemState;
        /// <summary>
        /// Slot number handed back to the parent on click; a zero argument to SetMartialItem keeps
        /// the previous value.
        /// </summary>
        public int BringNum;
        /// <summary>
        /// True while the badge blink loop runs; both fade callbacks read it to decide whether to
        /// schedule another fade.
        /// </summary>
        public bool showIcon;
        public SkillVO SkillInfo;
        public MartialDetail ParentMartial;
        public Image _NewIcon;

        public void SetMartialItem(MartialDetail parent, int Bring, int state, SkillVO Skill)
        {
            Image image = base.transform.Find("Image").GetComponent<Image>();
            // Completes any tween still running on the child icon so a leftover animation does not
            // keep changing it after the redraw.
            DOTween.Complete(image);
            // Clears grey materials left by an earlier ShowSkill, because the same slot can be
            // reused for an unlocked skill.
            image.material = null;
            base.GetComponent<Image>().material = null;
            this.ItemState = state;
            if (Bring != 0)
            {
                this.BringNum = Bring;
            }
            this.ParentMartial = parent;
            this.SkillInfo = Skill;
            // State 0 draws a plain frame with a plus sign, no text and no badge, though SkillInfo
            // is still stored for the click.
            if (this.ItemState == 0)
            {
                base.transform.Find("Name").gameObject.SetActive(false);
                base.transform.Find("Level").gameObject.SetActive(false);
                base.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                base.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/plus");
                base.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                this.HideNewIcon();
            }
            else
            {
                this.ShowSkill();
            }
            // Removing all listeners before adding one keeps a single click handler however often
            // the slot is reused.
            this.AddClickEvent();
        }

        public void ShowNewIcon()
        {
            // The guard stops a second call from starting a parallel fade loop while one is
            // already running.
            if ((this._NewIcon == null) || this.showIcon)
            {
                return;
            }
            this.showIcon = true;
            this._NewIcon.gameObject.SetActive(true);
            // Starts with a fade-out; each one-second fade's OnComplete calls the other function
            // until showIcon is cleared.
            this.HideIconFunc();
        }

        public void HideNewIcon()
        {
            this.showIcon = false;
            // Only the flag is cleared here; a fade already running finishes, and its callback
            // then sees false and snaps instead of looping.
            this._NewIcon.gameObject.SetActive(false);
        }

        public void RestartIcon()
        {
            if (this.showIcon && (this._NewIcon != null))
            {
                // Kills the badge image's tweens without completing them and clears the flag so
                // ShowNewIcon's guard lets a fresh loop start.
                this._NewIcon.DOKill(false);
                this.showIcon = false;
                this.ShowNewIcon();
            }
        }

        private void ShowIconFunc()
        {
            if (this.showIcon)
            {
                this._NewIcon.DOFade(1f, 1f).OnComplete(new TweenCallback(this.HideIconFunc));
                this._NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1f, 1f);
            }
            else
            {
                this._NewIcon.DOFade(1f, 0f);
                this._NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1f, 0f);
            }
        }

        private void HideIconFunc()
        {
            if (this.showIcon)
            {
                this._NewIcon.DOFade(0f, 1f).OnComplete(new TweenCallback(this.ShowIconFunc));
                this._NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0f, 1f);
            }
            else
            {
                // Loop stopped: the badge image jumps to alpha 1 and its text to alpha 0 with no
                // further callback.
                this._NewIcon.DOFade(1f, 0f);
                this._NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0f, 0f);
            }
        }

        public void CheckNewIcon()
        {
            // Shown only if a next level exists, its unlock level is at most the player's level
            // and levelup_misc fits within the controller's skill_point; e.g. player level 20,
            // next unlock 18, cost 3 shows the badge with 5 points but hides it with 2.
            if (((this.SkillInfo != null) && (this.SkillInfo.next_id != 0)) && ((Singleton<StaticHttpData>.Instance.GetSkill(this.SkillInfo.next_id).unlock <= Singleton<UserModel>.Instance.Level) && (this.SkillInfo.levelup_misc <= MartialController.Instance.skill_point)))
            {
                this.ShowNewIcon();
            }
            else
            {
                this.HideNewIcon();
            }
        }

        private void ShowSkill()
        {
            Sprite sprite = Resources.Load("icon/Skills/" + this.SkillInfo.icon, typeof(Sprite)) as Sprite;
            base.transform.Find("Image").GetComponent<Image>().overrideSprite = sprite;
            base.transform.Find("Image").GetComponent<Image>().SetNativeSize();
            base.transform.Find("Level").gameObject.SetActive(true);
            // State 1 shows only the level; a locked skill gets a grey icon and no level, while an
            // unlocked one re-checks the badge.
            if (this.ItemState == 1)
            {
                base.transform.Find("Name").gameObject.SetActive(false);
                base.transform.Find("Level").GetComponent<Text>().text = $"{this.SkillInfo.level}级";
                if (Singleton<UserModel>.Instance.Level < this.SkillInfo.unlock)
                {
                    Material material = Resources.Load<Material>("Materials/Grey Material");
                    base.transform.Find("Image").GetComponent<Image>().material = material;
                    base.transform.Find("Level").gameObject.SetActive(false);
                }
                else
                {
                    this.CheckNewIcon();
                }
            }
            else
            {
                base.transform.Find("Name").GetComponent<Text>().text = this.SkillInfo.name;
                base.transform.Find("Name").GetComponent<Text>().color = MartialController.skillQuality[this.SkillInfo.quality];
                // A locked skill shows its required level in red; e.g. unlock 30 at player level
                // 25 shows 30级 in red rather than the current level.
                if (this.SkillInfo.unlock > Singleton<UserModel>.Instance.Level)
                {
                    base.transform.Find("Level").GetComponent<Text>().text = $"{this.SkillInfo.unlock}级";
                    base.transform.Find("Level").GetComponent<Text>().color = Color.red;
                }
                else
                {
                    base.transform.Find("Level").GetComponent<Text>().text = $"{this.SkillInfo.level}级";
                    base.transform.Find("Level").GetComponent<Text>().color = MartialController.skillQuality[this.SkillInfo.quality];
                }
            }
            // Unlocked skills get a quality frame; an existing UV effect is destroyed first so
            // reuse does not stack effects, and one is added if missing.
            if (this.SkillInfo.unlock <= Singleton<UserModel>.Instance.Level)
            {
                Image component = base.GetComponent<Image>();
                UIUVEffectItem item = base.GetComponent<UIUVEffectItem>();
                if (item != null)
                {
                    item.DestoryEffect();
                }
                else
                {
                    item = base.gameObject.AddComponent<UIUVEffectItem>();
                }
                // Qualities 0 to 2 only swap the frame sprite and leave the effect unconfigured,
                // while 3 to 5 also set an animated texture effect.
                if (this.SkillInfo.quality == 0)
                {
                    component.overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                }
                if (this.SkillInfo.quality == 1)
                {
                    component.overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                }
                if (this.SkillInfo.quality == 2)
                {
                    component.overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                }
                if (this.SkillInfo.quality == 3)
                {
                    component.overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    item.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 0x10, 14, true, false);
                }
                else if (this.SkillInfo.quality == 4)
                {
                    component.overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    item.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 0x10, 14, true, false);
                }
                else if (this.SkillInfo.quality == 5)
                {
                    component.overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    item.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, Vector3.one, 0x19, 14, true, false);
                }
            }
            // The frame is greyed for any locked skill and for state 3 even when unlocked.
            if ((this.SkillInfo.unlock > Singleton<UserModel>.Instance.Level) || (this.ItemState == 3))
            {
                Material material2 = Resources.Load<Material>("Materials/Grey Material");
                base.GetComponent<Image>().material = material2;
            }
        }

        public void ClickSkill(int isPadded = 0)
        {
            // An effect the controller is showing is removed before the click is handled.
            if (MartialController.Instance.isShowEffect)
            {
                MartialController.Instance.DestoryEffect();
            }
            int itemState = this.ItemState;
            // States 0 and 1 mark this slot with its choose child and pass slot and skill to the
            // parent, state 2 loads the skill by id, and state 3 does nothing.
            if (itemState == 0)
            {
                base.transform.Find("choose").gameObject.SetActive(true);
                this.ParentMartial.SetMartialList(this.BringNum, this.SkillInfo);
            }
            else if (itemState == 1)
            {
                base.transform.Find("choose").gameObject.SetActive(true);
                this.ParentMartial.MartialStatePanel(this.SkillInfo, this.BringNum, isPadded);
            }
            else if (itemState == 2)
            {
                this.ParentMartial.LoadSkill(this.SkillInfo.id);
            }
            else if (itemState != 3)
            {
                Debug.LogError("skill State Error:" + this.ItemState);
            }
        }

        public void AddClickEvent()
        {
            base.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            base.transform.GetComponent<Button>().onClick.AddListener(delegate {
                this.ClickSkill(0);
            });
        }
    }
}

/*
 * Renders one skill button. Setting Skill moves the Casted subscription, loads the icon and greys
 * it if the owner's level is below the unlock level. Update shows the cooldown state every frame,
 * and a cast plays a punch-scale tween. A click builds rich text from localized strings and shows
 * it in a tips dialog.
 */
using Galletor.Hunter.Combat.Entities;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.Combat.Huds {
    public class UnitSkillIcon : MonoBehaviour {

        private Text mRemainTimeText;
        private Image mMaskerImage;
        private Image mForegroundImage;

        private UnitSkill mSkill;

        public UnitSkill Skill {
            get {
                return mSkill;
            }
            set {
                if (mSkill == value) {
                    return;
                }
                unhook(mSkill);
                // hook and update run before mSkill is assigned, so update reads the new skill
                // through its parameter; update dereferences skill, so it must not be null.
                hook(value);
                update(value);
                mSkill = value;
            }
        }

        protected void Awake() {
            mRemainTimeText = transform.Find("Text - RemainTime").GetComponent<Text>();
            mRemainTimeText.gameObject.SetActive(false);
            mMaskerImage = transform.Find("Image - Masker").GetComponent<Image>();
            mForegroundImage = transform.Find("Image - Foreground").GetComponent<Image>();
            // A Button already on the prefab is reused, with its listeners cleared so clickSkill
            // is its only handler; otherwise a Button is added.
            if (gameObject.GetComponent<Button>() == null) {
                gameObject.AddComponent<Button>().onClick.AddListener(clickSkill);
            } else {
                gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
                gameObject.GetComponent<Button>().onClick.AddListener(clickSkill);
            }
        }

        protected void Update() {
            // When IsCooldown is true the timer is hidden and the mask is cleared. Otherwise
            // Cooldown is rounded, so 2.6 shows "3s".
            if (mSkill.IsCooldown) {
                mRemainTimeText.gameObject.SetActive(false);
                mMaskerImage.fillAmount = 0;
            } else {
                mRemainTimeText.gameObject.SetActive(true);
                mRemainTimeText.text = string.Format("{0}s", Mathf.RoundToInt(mSkill.Cooldown));
                mMaskerImage.fillAmount = mSkill.CooldownPercent;
            }
        }

        private void hook(UnitSkill skill) {
            if (skill == null) {
                return;
            }
            skill.Casted += onSkillCasted;
        }

        private void onSkillCasted() {
            // Punch of 0.3 on each axis over 0.2 s, with vibrato 10 and elasticity 1.
            transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.2f, 10, 1);
        }

        private void unhook(UnitSkill skill) {
            if (skill == null) {
                return;
            }
            skill.Casted -= onSkillCasted;
        }

        private void update(UnitSkill skill) {
            Sprite sprite = Resources.Load<Sprite>("icon/Skills/" + skill.Info.icon);
            // The unlock level is compared with the owner's level at the moment the skill is
            // assigned.
            if (skill.Info.unlock > skill.Owner.Properties.Level) {
                Material greyMaterial = Resources.Load<Material>("Materials/Grey Material");
                mForegroundImage.material = greyMaterial;
            }
            // A missing icon falls back to a default skill sprite.
            if (sprite == null) {
                sprite = Resources.Load<Sprite>("Sprites/Skills/skill_1");
            }
            mForegroundImage.sprite = sprite;
        }

        private void clickSkill() {
            // isLocked chooses between the level line and a localized locked text. Unlocked skills
            // whose next_id resolves get the next-level effect and required level. Locked skills
            // with a next record get only their own unlock level.
            bool isLocked = mSkill.Info.unlock > mSkill.Owner.Properties.Level;
            SkillVO nextLevelSkillVO = Singleton<StaticHttpData>.Instance.GetSkill(mSkill.Info.next_id);
            string content = string.Empty;
            content += string.Format("<color=#E30BFD>{0}</color>", mSkill.Info.name);
            if (!isLocked) {
                content += "  <color=#57F10B> " + mSkill.Info.level + "级</color>\n";
            } else {
                content += Singleton<LanguageSystem>.Instance.getText("UnitSkillIcon", "wjs");
            }
            content += Singleton<LanguageSystem>.Instance.getText("UnitSkillIcon", "jnsm") + mSkill.Info.desc;
            if (!isLocked && nextLevelSkillVO != null) {
                content = content + Singleton<LanguageSystem>.Instance.getText("UnitSkillIcon", "xjxg") + nextLevelSkillVO.desc;
                string colorStr;
                // One color code is used when the owner has not reached the next level's unlock
                // and another when it has; the color and level fill the placeholders of the
                // localized "j" text.
                if (nextLevelSkillVO.unlock > mSkill.Owner.Properties.Level) {
                    colorStr = "#E41401";
                } else {
                    colorStr = "#57F10B";
                }
                content = content + Singleton<LanguageSystem>.Instance.getText("UnitSkillIcon", "xydj") + string.Format(Singleton<LanguageSystem>.Instance.getText("UnitSkillIcon", "j"), colorStr, nextLevelSkillVO.unlock);
                content = content + Singleton<LanguageSystem>.Instance.getText("UnitSkillIcon", "xhjnd") + mSkill.Info.levelup_misc;
            } else if (nextLevelSkillVO != null) {
                content += "</color>\n";
                content = content + Singleton<LanguageSystem>.Instance.getText("UnitSkillIcon", "jsdj") + string.Format(Singleton<LanguageSystem>.Instance.getText("UnitSkillIcon", "j2"), mSkill.Info.unlock);
            }

            DialogSystem.Instance.ShowTipsDialog(content , 500);
        }

    }
}

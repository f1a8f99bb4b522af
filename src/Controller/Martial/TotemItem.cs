/*
 * Drives one slot button in a totem grid, with the same fields, badge blink loop and click
 * rebinding as the martial slot but its own drawing and badge rules. SetTotemItem stores parent,
 * slot number, state and skill; state 0 draws the skill icon with its level, and other states go
 * through ShowSkill, which resets the icon, greys locked skills and evaluates the badge.
 * CheckNewIcon shows the badge when the next level is unlocked and the package holds enough of the
 * item that level names. Clicks for states 0 and 1 clear other selections in the parent, mark this
 * slot and open the parent's state panel.
 */
namespace Galletor.Hunter.Controller.Martial
{
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Model.Package;
    using Galletor.Hunter.Model.User;
    using Galletor.Hunter.Model.VO.Common;
    using Galletor.Hunter.Util;
    using Galletor.Hunter.View.Martial;

    public class TotemItem : MonoBehaviour
    {
        public int ItemState;
        public int BringNum;
        public bool showIcon;
        public SkillVO SkillInfo;
        public TotemDetail ParentMartial;
        public Image _NewIcon;

        public void SetTotemItem(TotemDetail parent, int Bring, int state, SkillVO Skill)
        {
            Image image = base.transform.Find("Image").GetComponent<Image>();
            // Completes leftover tweens on the icon before it is redrawn.
            DOTween.Complete(image);
            this.ItemState = state;
            if (Bring != 0)
            {
                this.BringNum = Bring;
            }
            this.ParentMartial = parent;
            this.SkillInfo = Skill;
            if (this.ItemState == 0)
            {
                // The material is cleared here only for state 0; ShowSkill does its own reset for
                // the other states.
                base.transform.Find("Image").GetComponent<Image>().material = null;
                Sprite sprite = Resources.Load("icon/Skills/" + this.SkillInfo.icon, typeof(Sprite)) as Sprite;
                base.transform.Find("Image").GetComponent<Image>().overrideSprite = sprite;
                base.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                base.transform.Find("Level").gameObject.SetActive(true);
                base.transform.Find("Name").gameObject.SetActive(false);
                base.transform.Find("Level").GetComponent<Text>().text = $"{this.SkillInfo.level}级";
                base.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                // When the player's level is above the skill's unlock level, the icon is greyed
                // and tinted, its level is hidden and the badge is turned off; an equal or lower
                // level keeps the normal icon.
                if (Singleton<UserModel>.Instance.Level > this.SkillInfo.unlock)
                {
                    Material material = Resources.Load<Material>("Materials/Grey Material");
                    base.transform.Find("Image").GetComponent<Image>().material = material;
                    base.transform.Find("Image").GetComponent<Image>().color = Color.grey;
                    base.transform.Find("Level").gameObject.SetActive(false);
                    base.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                    this.HideNewIcon();
                }
            }
            else
            {
                this.ShowSkill();
            }
            this.AddClickEvent();
        }

        public void ShowNewIcon()
        {
            if ((this._NewIcon == null) || this.showIcon)
            {
                return;
            }
            this.showIcon = true;
            this._NewIcon.gameObject.SetActive(true);
            // Begins the fade ping-pong; HideIconFunc and ShowIconFunc hand over to each other on
            // every one-second fade until showIcon is false.
            this.HideIconFunc();
        }

        public void HideNewIcon()
        {
            this.showIcon = false;
            this._NewIcon.gameObject.SetActive(false);
        }

        public void RestartIcon()
        {
            if (this.showIcon && (this._NewIcon != null))
            {
                // Kills tweens on the badge image and resets the flag so the guard in ShowNewIcon
                // allows a new loop.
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
                this._NewIcon.DOFade(1f, 0f);
                this._NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0f, 0f);
            }
        }

        public void CheckNewIcon()
        {
            // If GetSkill returns null for next_id, the method returns early and leaves the badge
            // as it was.
            SkillVO skill = Singleton<StaticHttpData>.Instance.GetSkill(this.SkillInfo.next_id);
            if (skill == null)
            {
                return;
            }
            // item_num is read as id and count joined by an underscore; e.g. 1001_5 needs item
            // 1001 in the package with at least 5 counted, and both parts go through int.Parse, so
            // input without two numeric parts throws.
            string[] strArray = skill.item_num.Split(new char[] { '_' });
            // A child icon carrying the grey material counts as locked and always hides the badge.
            if ((this.SkillInfo != null) && (base.transform.Find("Image").GetComponent<Image>().material != Resources.Load<Material>("Materials/Grey Material")))
            {
                // Needs a non-zero next_id, the next level unlocked at the player's level, the
                // item present in the package and its count at least the required number.
                if (((this.SkillInfo.next_id != 0) && (Singleton<StaticHttpData>.Instance.GetSkill(this.SkillInfo.next_id).unlock <= Singleton<UserModel>.Instance.Level)) && ((Singleton<PackageModel>.Instance.GetItemByItemId(int.Parse(strArray[0])) != null) && (int.Parse(strArray[1]) <= Singleton<PackageModel>.Instance.GetItemNumById(int.Parse(strArray[0]), true))))
                {
                    this.ShowNewIcon();
                }
                else
                {
                    this.HideNewIcon();
                }
            }
            else
            {
                this.HideNewIcon();
            }
        }

        private void ShowSkill()
        {
            // Material and colour are reset first because a reused slot may still be grey from a
            // locked skill.
            base.transform.Find("Image").GetComponent<Image>().material = null;
            base.transform.Find("Image").GetComponent<Image>().color = Color.white;
            Sprite sprite = Resources.Load("icon/Skills/" + this.SkillInfo.icon, typeof(Sprite)) as Sprite;
            base.transform.Find("Image").GetComponent<Image>().overrideSprite = sprite;
            base.transform.Find("Image").GetComponent<Image>().SetNativeSize();
            base.transform.Find("Level").gameObject.SetActive(true);
            if (this.ItemState == 1)
            {
                base.transform.Find("Name").gameObject.SetActive(false);
                base.transform.Find("Level").GetComponent<Text>().text = $"{this.SkillInfo.level}级";
                if (Singleton<UserModel>.Instance.Level < this.SkillInfo.unlock)
                {
                    Material material = Resources.Load<Material>("Materials/Grey Material");
                    base.transform.Find("Image").GetComponent<Image>().material = material;
                    base.transform.Find("Image").GetComponent<Image>().color = Color.grey;
                    base.transform.Find("Level").gameObject.SetActive(false);
                }
                else
                {
                    this.CheckNewIcon();
                }
            }
            // Every unlocked skill re-checks the badge here; for state 1 this repeats the call
            // above, and ShowNewIcon's guard keeps a running blink from restarting.
            if (this.SkillInfo.unlock <= Singleton<UserModel>.Instance.Level)
            {
                this.CheckNewIcon();
            }
            // The frame is greyed for any locked skill and for state 3.
            if ((this.SkillInfo.unlock > Singleton<UserModel>.Instance.Level) || (this.ItemState == 3))
            {
                Material material2 = Resources.Load<Material>("Materials/Grey Material");
                base.GetComponent<Image>().material = material2;
            }
        }

        public void ClickSkill(int isPadded = 0)
        {
            if (MartialController.Instance.isShowEffect)
            {
                MartialController.Instance.DestoryEffect();
            }
            // Both accepted states deselect every slot through the parent before marking this one;
            // any other state, including 2 and 3, logs an error.
            switch (this.ItemState)
            {
                case 0:
                    this.ParentMartial.CloseChoose();
                    base.transform.Find("choose").gameObject.SetActive(true);
                    this.ParentMartial.MartialStatePanel(this.SkillInfo, this.BringNum, isPadded);
                    break;

                case 1:
                    this.ParentMartial.CloseChoose();
                    base.transform.Find("choose").gameObject.SetActive(true);
                    this.ParentMartial.MartialStatePanel(this.SkillInfo, this.BringNum, isPadded);
                    break;

                default:
                    Debug.LogError("skill State Error:" + this.ItemState);
                    break;
            }
        }

        public void AddClickEvent()
        {
            // Rebinding leaves exactly one click listener after each setup.
            base.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            base.transform.GetComponent<Button>().onClick.AddListener(delegate {
                this.ClickSkill(0);
            });
        }
    }
}

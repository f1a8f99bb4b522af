/*
 * Shows one stat-bonus point as an icon, a label and a title marker, all chosen by an integer
 * state. Clicking the point opens a tip dialog with its activation status, unlock level and stat
 * bonuses. Init stores the point data and must run before SetState, because every state reads it.
 * getEffectString builds the bonus text used both by the state-1 label and by the tip. SetName
 * places the point's name to the left or right of the icon according to its z value.
 */
namespace Galletor.Hunter.View.Martial
{
    using Galletor.Framework.Log;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Framework.Dialog;
    using Galletor.Hunter.Framework.Language;
    using Galletor.Hunter.Model.Attribute;
    using Galletor.Hunter.Model.User;
    using Galletor.Hunter.Model.VO.Common;
    using UnityEngine;
    using UnityEngine.UI;

    public class AcupointView : MonoBehaviour
    {
        public Image PointImage;
        public Text PointName;
        public Image title;
        /// <summary>
        /// Point data set by Init. It supplies the unlock level, chance, name, side and the stat
        /// values.
        /// </summary>
        private AcupointVO _acupointInfo;
        /// <summary>
        /// The state last passed to SetState. ClickBtn treats 1 as activated and every other value
        /// as not activated.
        /// </summary>
        private int status;

        private void ClickBtn()
        {
            string tipsStr = string.Empty;
            if (status ==1)
            {
                tipsStr += LanguageSystem.Instance.getText("martial", "activate");
            }
            else
            {
                tipsStr += LanguageSystem.Instance.getText("martial", "not activate");
            }
            tipsStr += "\n";
            string levelcolor;
            // The colour code depends on the player's level: one code is used below the unlock
            // level and the other once that level is reached.
            if (UserModel.Instance.Level<_acupointInfo.unlock)
            {
                levelcolor = "E41401";
            }
            else
            {
                levelcolor = "57F10B";
            }
            // The localized template is filled in this order: bonus text, colour code, unlock
            // level, chance.
            tipsStr += LanguageSystem.Instance.getReplaceTxt("martial", "regulating point", new object[] { getEffectString(), levelcolor, _acupointInfo.unlock, _acupointInfo.chance });
            DialogSystem.Instance.ShowTipsDialog(tipsStr, 300, null);
        }

        public void Init(AcupointVO info, int state)
        {
            this._acupointInfo = info;
            this.SetState(state);
        }

        /// <summary>
        /// Each state sets the title visibility, sprite, label and click behaviour. In state 0 the
        /// title is hidden, the label is grey with the unlock level, and a click shows tips. In
        /// state 1 the title shows and the label lists the bonuses in green; no click listener is
        /// added here. In state 2 the title shows and a click shows tips. Any other value logs an
        /// error and returns before the sprite load, so the previous look stays.
        /// </summary>
        public void SetState(int state)
        {
            this.status = state;
            string loadPath;
            switch (state)
            {
                case 0:
                    this.title.gameObject.SetActive(false);
                    loadPath = "icon/Regulating/Regulating_2";
                    // Listeners are cleared before adding, so calling SetState again does not
                    // stack several ClickBtn handlers on the same button.
                    this.PointImage.GetComponent<Button>().onClick.RemoveAllListeners();
                    this.PointImage.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(ClickBtn));
                    this.PointName.color = new Color(0.47f, 0.47f, 0.47f, 1f);
                    this.PointName.text = _acupointInfo.unlock + "级可激活";
                    break;

                case 1:
                    this.title.gameObject.SetActive(true);
                    loadPath = "icon/Regulating/Regulating_1";
                    this.PointName.text =getEffectString();
                    this.PointName.color =Color.green;
                    break;

                case 2:
                    this.title.gameObject.SetActive(true);
                    loadPath = "icon/Regulating/Regulating_2";
                    this.PointImage.GetComponent<Button>().onClick.RemoveAllListeners();
                    this.PointImage.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(ClickBtn));
                    // The comparison is strict. At exactly the unlock level, the grey unlock-level
                    // label is shown, not the green one.
                    if(UserModel.Instance.Level> _acupointInfo.unlock)
                    {
                        this.PointName.text = "可激活";
                        this.PointName.color = Color.green;
                    }
                    else
                    {
                        this.PointName.color = new Color(0.47f, 0.47f, 0.47f, 1f);
                        this.PointName.text = _acupointInfo.unlock + "级可激活";
                    }

                    break;

                default:
                    MLogger.LogError("regulating state error");
                    return;
            }
            this.PointImage.overrideSprite = Resources.Load<Sprite>(loadPath);
        }

        private void SetName()
        {
            this.PointName.text = this._acupointInfo.name;
            // The label's centre moves 30 units plus half the text's preferred width from the
            // icon, so its near edge sits 30 units away. For example, a width of 80 gives an
            // offset of 70: z 1 puts the label at -70 and z 2 at +70. Any other z leaves the
            // position unchanged.
            int num = 30 + (((int)this.PointName.preferredWidth) / 2);
            if (this._acupointInfo.z == 1)
            {
                this.PointName.transform.localPosition = new Vector3(-num,0);
            }
            else if (this._acupointInfo.z == 2)
            {
                this.PointName.transform.localPosition = new Vector3(num, 0);
            }
        }

        /// <summary>
        /// Adds one line, "name+value", for each stat above zero in a fixed order, then cuts the
        /// final newline. For example, hp 50 and attack 10 give two lines, with the hp line first.
        /// </summary>
        private string getEffectString()
        {
            string effectStr = string.Empty;
            if (_acupointInfo.hp > 0)
            {
                effectStr += LanguageSystem.Instance.getText("common", "hp") + "+" + _acupointInfo.hp + "\n";
            }
            if (_acupointInfo.mp > 0)
            {
                effectStr += LanguageSystem.Instance.getText("common", "mp") + "+" + _acupointInfo.mp + "\n";
            }
            if (_acupointInfo.attack > 0)
            {
                effectStr += LanguageSystem.Instance.getText("common", "attack") + "+" + _acupointInfo.attack + "\n";
            }
            if (_acupointInfo.armor > 0)
            {
                effectStr += LanguageSystem.Instance.getText("common", "armor") + "+" + _acupointInfo.armor + "\n";
            }
            if (_acupointInfo.hit > 0)
            {
                effectStr += LanguageSystem.Instance.getText("common", "hit") + "+" + _acupointInfo.hit + "\n";
            }
            if (_acupointInfo.dodge > 0)
            {
                effectStr += LanguageSystem.Instance.getText("common", "dodge") + "+" + _acupointInfo.dodge + "\n";
            }
            if (_acupointInfo.crit > 0)
            {
                effectStr += LanguageSystem.Instance.getText("common", "crit") + "+" + _acupointInfo.crit + "\n";
            }
            if (_acupointInfo.uncrit > 0)
            {
                effectStr += LanguageSystem.Instance.getText("common", "uncrit") + "+" + _acupointInfo.uncrit + "\n";
            }
            if (_acupointInfo.holyAttack > 0)
            {
                effectStr += LanguageSystem.Instance.getText("common", "holyAttack") + "+" + _acupointInfo.holyAttack + "\n";
            }
            return effectStr.Substring(0, effectStr.Length - 1);
        }
    }
}

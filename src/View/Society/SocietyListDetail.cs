/*
 * Fills one row of the society list from a SocietyVO and picks which of the apply, join and
 * already-applied buttons it shows. SetButton decides this from the player's level and the
 * society's needApply and isApply flags. ApplySociety and AddSociety each ask for confirmation and
 * then post Sociaty.apply. On success, one marks the row as applied and re-runs SetButton, and the
 * other asks SocietyController to fetch society info.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.Statics;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Society
{
    public class SocietyListDetail : MonoBehaviour
    {
        /// <summary>
        /// 帮会名
        /// </summary>
        public Text SocietyName;
        /// <summary>
        /// 帮会等级
        /// </summary>
        public Text SocietyLv;
        /// <summary>
        /// 帮会人数
        /// </summary>
        public Text SocietyMember;
        /// <summary>
        /// 是否需要申请提示
        /// </summary>
        public Text needApplyText;
        /// <summary>
        /// 被限制等级文本
        /// </summary>
        public Text LevelLimitText;
        /// <summary>
        /// 申请按钮
        /// </summary>
        public Button ApplyBtn;
        /// <summary>
        /// 加入按钮
        /// </summary>
        public Button AddBtn;
        /// <summary>
        /// 已申请状态按钮
        /// </summary>
        public GameObject hasApplyBtn;
        /// <summary>
        /// 帮会战力
        /// </summary>
        public ImgStrView ISV_Battle;

        /// <summary>
        /// Data for this row. ApplySociety changes its isApply flag, so a later SetButton shows the
        /// applied state.
        /// </summary>
        SocietyVO SocietyInfo;

        public void InitSociety(SocietyVO _info)
        {
            SocietyInfo = _info;
            SocietyName.text = string.Format("[{0}]", SocietyInfo.name);
            SocietyLv.text = string.Format("{0}级", SocietyInfo.level);
            // Shows the member count against a fixed 100, so 42 members render as 42/100.
            SocietyMember.text = SocietyInfo.memberNum + "/100";
            ISV_Battle.SetValue(SocietyInfo.fightVal, false, ImgStrView.PivotType.Left);
            SetButton();
        }

        /// <summary>
        /// 根据等级,加入条件,申请情况设置按钮
        /// </summary>
        private void SetButton()
        {
            // Below level 30 the row shows only a greyed, non-interactive apply button and the
            // limit text in a red tint. The early return skips the flag checks and leaves the
            // buttons without listeners.
            if (Singleton<UserModel>.Instance.Level < 30)
            {
                ApplyBtn.gameObject.SetActive(true);
                hasApplyBtn.gameObject.SetActive(false);
                AddBtn.gameObject.SetActive(false);
                LevelLimitText.color = new Color(0.89f, 0.08f, 0.0f);

                var gray = Resources.Load<Material>("Materials/Grey Material");
                ApplyBtn.GetComponent<Image>().material = gray;
                ApplyBtn.transform.Find("Image").GetComponent<Image>().material = gray;

                ApplyBtn.interactable = false;
                return;
            }

            // needApply 0 switches to the join button. A value of 1 only changes the hint text and
            // leaves button visibility as it was.
            if (SocietyInfo.needApply == 0)
            {
                ApplyBtn.gameObject.SetActive(false);
                hasApplyBtn.gameObject.SetActive(false);
                AddBtn.gameObject.SetActive(true);
                needApplyText.text = Singleton<LanguageSystem>.Instance.getText("SocietyListDetail", "not_needApply");
            }
            else if (SocietyInfo.needApply == 1)
            {
                needApplyText.text = Singleton<LanguageSystem>.Instance.getText("SocietyListDetail", "needApply");
            }

            // isApply 1 overrides the branches above and shows only the applied placeholder.
            // Otherwise both handlers are cleared and bound again, so repeated calls keep one
            // handler each.
            if (SocietyInfo.isApply == 1)
            {
                ApplyBtn.gameObject.SetActive(false);
                hasApplyBtn.gameObject.SetActive(true);
                AddBtn.gameObject.SetActive(false);

            }
            else
            {
                ApplyBtn.onClick.RemoveAllListeners();
                ApplyBtn.onClick.AddListener(ApplySociety);

                AddBtn.onClick.RemoveAllListeners();
                AddBtn.onClick.AddListener(AddSociety);
            }
        }



        /// <summary>
        /// 申请帮会
        /// </summary>
        private void ApplySociety()
        {
            var content = Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyListDetail", "apply_confirm", SocietyInfo.name);
            DialogSystem.Instance.ShowAffirmDialog(content, Singleton<LanguageSystem>.Instance.getText("SocietyListDetail", "apply_society"), () =>
            {
                WWWForm _data = new WWWForm();
                _data.AddField("sociatyId", SocietyInfo.sociatyId.ToString());
                HTTP.JsonAct("?act=Sociaty.apply", _data, (ret) =>
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("SocietyListDetail", "apply_success"), null, null);
                    // Sets the flag locally after success, and re-running SetButton then swaps in
                    // the applied placeholder.
                    SocietyInfo.isApply = 1;
                    SetButton();
                }, true, false);
            }, null, false);
        }

        /// <summary>
        /// 加入帮会
        /// </summary>
        private void AddSociety()
        {
            var content = Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyListDetail", "apply_confirm2", SocietyInfo.name);
            DialogSystem.Instance.ShowAffirmDialog(content, Singleton<LanguageSystem>.Instance.getText("SocietyListDetail", "join_society"), () => {
                WWWForm _data = new WWWForm();
                _data.AddField("sociatyId", SocietyInfo.sociatyId.ToString());
                // Joining uses the same Sociaty.apply action as applying. On success the
                // controller fetches society info instead of this row being updated.
                HTTP.JsonAct("?act=Sociaty.apply", _data, (ret) => {
                    SocietyController.Instance.GetSocietyInfo();
                }, true, false);
            }, null, false);
        }

        private void Awake()
        {
            // Sets the localized level-condition label once, when the object awakes.
            transform.Find("ConditionLv").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyListDetail", "conditionLv");
        }
    }
}

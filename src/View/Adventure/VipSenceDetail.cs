/*
 * One row in a VIP scene list. It shows the scene's icon, remaining attempts, a two-state status
 * word, a history count and the required VIP level, and it starts the scene's fight when the row
 * is clicked. SetData supplies the scene data and attempt counts. A click checks attempts and then
 * the VIP level, asks for confirmation, posts the fight request and plays back the returned combat
 * log. On a win it shows the award and refreshes the row locally.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Language;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Adventure
{
    /// <summary>
    /// 经验试炼场详细信息
    /// </summary>
    public class VipSenceDetail : MonoBehaviour
    {
        public Image SenceIcon;
        public Text SenceName;
        /// <summary>
        /// N次（VIP等级获得）
        /// </summary>
        public Text SenceStatue;
        /// <summary>
        /// 上次获得N次(VIP等级：N次)
        /// </summary>
        public Text SenceStatue2;
        /// <summary>
        /// VIP等级
        /// </summary>
        public ImgStrView VipLvISV;
        /// <summary>
        /// 查看掉落
        /// </summary>
        public Button ViewDropBtn;

        /// <summary>
        /// fightTime is the number of attempts counted against limit_num and is raised locally only
        /// after a win; historyfightTime is displayed as passed in.
        /// </summary>
        private VipSenceVO data;
        private int fightTime;
        private int historyfightTime;




        void Awake()
        {            
           string path=  ResourceManager.GetPath(false, true, "Adventure/diaoluo");
         
            transform.Find("DropIcon/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
        public void SetData(VipSenceVO info,int time,int historytime)
        {
            data = info;
            fightTime = time;
            historyfightTime = historytime;
            SetVipSenceInfo();
            // Listeners are cleared before adding, so calling SetData again on a reused row
            // doesn't stack handlers on either button.
            ViewDropBtn.onClick.RemoveAllListeners();
            ViewDropBtn.onClick.AddListener(ClickDropBtn);
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(ClickVipSence);
        }

        void SetVipSenceInfo()
        {
            SenceIcon.overrideSprite = Resources.Load<Sprite>("icon/VipSence/" + data.scene_icon);
            // Remaining attempts are limit_num - fightTime, e.g. limit 3 with 1 used shows (2/3)
            // in the normal color; 0 remaining switches to the warning color.
            string colorStr = (data.limit_num - fightTime == 0) ? "#E41401" : "#57F10B";
            SenceName.text = string.Format("{0} <color={1}>({2}/{3})</color>", data.name, colorStr, data.limit_num - fightTime, data.limit_num);
            // The second argument picks one of two literal status words, depending on whether
            // fightTime is still below limit_num.
            SenceStatue.text = string.Format(LanguageSystem.Instance.getText("VipSenceDetail", "jrtg"), colorStr, fightTime < data.limit_num ? "未" : "已");            
            SenceStatue2.text = string.Format(LanguageSystem.Instance.getText("VipSenceDetail", "lstg"), historyfightTime);
            VipLvISV.SetValue(data.vip_lv,false,ImgStrView.PivotType.Left);
        }

        private void ClickDropBtn()
        {
            DialogSystem.Instance.ShowVipDropDlg(data.drop_id);
            
        }

        void ClickVipSence()
        {
            // The attempt limit is checked before the VIP level, so a player short on both sees
            // only the attempts message.
            if (fightTime >= data.limit_num)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("VipSenceDetail", "jryw"));
                return;
            }
            if (UserModel.Instance.Viplv < data.vip_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("VipSenceDetail", "djbg"));
                return;
            }



            //挑战
            DialogSystem.Instance.CombatJumpDialog(LanguageSystem.Instance.getText("VipSenceDetail", "vipfbtz"), () =>
            {
                BattleVipSence();
            });
        }

        void BattleVipSence()
        {
            // The request carries only the scene's sid. The response's data is read as a CombatLog
            // and also for its award field.
            WWWForm form = new WWWForm();
            form.AddField("sid", data.sid);
            HTTP.JsonAct("?act=Fight.fightVipSence", form, (GameResponse ret) =>
            {
                CombatLog cLog = ret.data.GetType<CombatLog>();

                M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveVipSenceData(cLog, () =>
                {
                    // Only a win shows the award and counts an attempt; the row is redrawn in
                    // either case once playback ends.
                    if (cLog.IsWin)
                    {
                        DialogSystem.Instance.ShowVipGetItemDialog(ret.data["award"],LanguageSystem.Instance.getText("VipSenceDetail", "cg"),LanguageSystem.Instance.getText("VipSenceDetail", "hdzx"));
                        fightTime++;
                    }

                    SetVipSenceInfo();
                }));
            },true);
        }
    }
}

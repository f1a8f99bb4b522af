/*
 * Victory dialog with two layouts that share one prefab. The tower layout lists the floor's item
 * rewards and the fight damage; the endless layout shows this level's experience and gold next to
 * accumulated totals. Each Create overload builds the view through MonoView.Create and then calls
 * the matching SetData. SetData toggles GO_Tower and GO_Endless so only one layout is visible, and
 * the caller hands the result to DialogSystem for display.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/TowerWinDialog")]
    public class TowerWinDialog : DialogBase
    {
        /// <summary>
        /// 获取塔奖励提示
        /// </summary>
        public Text Txt_Title;
        /// <summary>
        /// 挑战成功
        /// </summary>
        public Text Txt_Name;
        /// <summary>
        /// 怪物图片
        /// </summary>
        public Image Img_Monster;
        /// <summary>
        /// 关闭
        /// </summary>
        public Button Btn_Close;
        /// <summary>
        /// 本次伤害
        /// </summary>
        public Text Txt_Damage;
        /// <summary>
        /// 奖励列表
        /// </summary>
        public Transform Tf_AwardList;
        /// <summary>
        /// 无限塔消耗描述
        /// </summary>
        public Text Txt_Endless;

        public GameObject GO_Tower;
        public GameObject GO_Endless;
        /// <summary>
        /// Sets the fixed localized labels and the close button image for this instance.
        /// </summary>
        protected override void Awake()
        {
            CachedTransform.Find("Txt_Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "Tower win");
            CachedTransform.Find("Tower/Txt_Award").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "GetAward");
            CachedTransform.Find("Tower/Txt_Send").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "AwardTips");
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-guanbi-red");

            CachedTransform.Find("Btn_Close/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
        protected override void OnStart()
        {
            base.OnStart();
            // The close button closes the dialog through the base class's close.
            Btn_Close.onClick.AddListener(close);
        }

        /// <summary>
        /// Tower-mode factory; TowerView calls it with the model's current floor config and the
        /// fight response.
        /// </summary>
        public static TowerWinDialog Create(TowerConfig config, TowerFightVO tfv)
        {
            TowerWinDialog dlg = MonoView.Create<TowerWinDialog>().View;
            dlg.SetData(config, tfv);
            return dlg;
        }

        public void SetData(TowerConfig config, TowerFightVO tfv)
        {
            GO_Tower.SetActive(true);
            GO_Endless.SetActive(false);
            NpcVO npcVO = StaticHttpData.Instance.GetNpc(config.npc_id);
            Txt_Name.text = string.Format(LanguageSystem.Instance.getText("TowerWinDialog", "dg"),config.id, npcVO.name);
            Img_Monster.sprite = Resources.Load<Sprite>("icon/head/126X126/" + npcVO.icon);
            // The color string and the damage are passed as format arguments to the localized
            // template.
            Txt_Damage.text = string.Format(LanguageSystem.Instance.getText("TowerWinDialog", "bcms"), "#4FDD09", tfv.damage);
            // The award list uses the same ';'-separated id_type[_num] format as the tower panel:
            // a two-part entry gets num 0, and an empty segment ends parsing.
            DisplayUtils.DestoryAllChildren(Tf_AwardList);
            string[] awardStr = config.item.Split(';');
            foreach (string ss in awardStr)
            {
                if (ss.Trim().Length == 0)
                {
                    break;
                }
                string[] itemInfo = ss.Split('_');
                int id = int.Parse(itemInfo[0]);
                int type = int.Parse(itemInfo[1]);
                int num = itemInfo.Length == 3 ? int.Parse(itemInfo[2]) : 0;
                AwardItem item = DisplayUtils.CreateUiToParent("GUI/Adventure/AwardItem", Tf_AwardList).GetComponent<AwardItem>();
                item.SetData(id, type, num);
            }
        }

        /// <summary>
        /// Endless-mode factory. If the current dialog is already a TowerWinDialog, it is closed
        /// before the new one is built.
        /// </summary>
        public static TowerWinDialog Create(EndlessConfig config)
        {
            if (DialogSystem.Instance.CurDialog is TowerWinDialog)
            {
                DialogSystem.Instance.CurDialog.close();
            }
            TowerWinDialog dlg = MonoView.Create<TowerWinDialog>().View;
            dlg.SetData(config);
            return dlg;
        }

        public void SetData(EndlessConfig config)
        {
            GO_Tower.SetActive(false);
            GO_Endless.SetActive(true);
            NpcVO npcVO = StaticHttpData.Instance.GetNpc(config.npc_id);
            Txt_Name.text = string.Format(LanguageSystem.Instance.getText("TowerWinDialog", "hswjtz"));
            Img_Monster.sprite = Resources.Load<Sprite>("icon/head/126X126/" + npcVO.icon);
            // The totals walk every endless config from this id down to 1. For id 3, configs 3, 2
            // and 1 are summed, so exp and gold hold the accumulated reward up to this level.
            int endlessId = config.id;
            int exp = 0;
            int gold = 0;
            for (; endlessId > 0; endlessId--)
            {
                EndlessConfig tempConfig = StaticHttpData.Instance.GetEndless(endlessId);
                exp += tempConfig.exp;
                gold += tempConfig.gold;
            }
            // Each line shows this level's value next to the accumulated total; the gold line is
            // appended after the experience line.
            Txt_Endless.text = string.Format(LanguageSystem.Instance.getText("TowerWinDialog", "hdjy"), "#4FDD09", config.exp, exp);
            Txt_Endless.text += string.Format(LanguageSystem.Instance.getText("TowerWinDialog", "hdjq"), "#4FDD09", config.gold, gold);
            
        }
    }
}

/*
 * Fills a manor detail dialog from three inputs: the manor's JSON record, its configured manor
 * data and the society ranking list. Awake sets the fixed captions and loads both button sprites.
 * Init then stores the three inputs and runs SetTop, SetMiddle, SetRank and SetBtn in turn, and
 * each of these reads the stored fields. The holder section and the action button both branch on
 * two things: whether the manor battle is running, and the holder society name in the JSON.
 * Depending on the branch, the button either opens the team view or claims the reward, and then
 * closes the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Galletor.Hunter.Model.VO.Common;

using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.Society;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Mail;
namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Society/Manor/ManorDetailDialog")]
    public class ManorDetailDialog : DialogBase
    {
        public Text TitleText;
        public Text SocietyName;
        public Text HoldDay;
        public Text Level;
        public Text HoldTime;

        /// <summary>
        /// Parent for the reward icons that SetMiddle creates.
        /// </summary>
        public GameObject ItemGrid;

        /// <summary>
        /// Parent for the ranking rows, one per entry of the rank list.
        /// </summary>
        public GameObject SocietyGrid;


        public Button UseBtn;

        /// <summary>
        /// The manor record as JSON. The code reads its keys sociatyName, continueNum and date.
        /// </summary>
        private LitJson.JsonData _manorInfo;
        private SocietyManorVO _SMInfo;
        private List<LitJson.JsonData> _RankList;

        public void Init(LitJson.JsonData manorInfo, SocietyManorVO SMInfo, List<LitJson.JsonData> RankList)
        {
            // These are stored before the Set calls below because those methods read the fields,
            // not parameters.
            this._manorInfo = manorInfo;
            this._SMInfo = SMInfo;
            this._RankList = RankList;

            this.TitleText.text = SMInfo.name;

            SetTop();
            SetMiddle();
            SetRank();
            SetBtn();
        }

        protected override void Awake()
        {
            base.Awake();

            Transform tf = this.transform;
            tf.Find("Top/SocietyName").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "SocietyName");
            tf.Find("Top/HoldDay").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "HoldDay");
            tf.Find("Top/Level").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "Level");
            tf.Find("Top/HoldTime").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "HoldTime");
            tf.Find("Middle/Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "DayGetTitle");
            tf.Find("Bottom/Title/Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "RankTitle");

            // Both button faces are loaded once here. SetBtn only switches which one is active.
            string path = ResourceManager.GetPath(isAssetBundle: false, extensionName: true, resourceName: "Society/zi_lqss");
            UseBtn.transform.Find("GetItem").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(isAssetBundle: false, extensionName: true, resourceName: "Society/zi_zdld");
            UseBtn.transform.Find("StartBattle").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }


        private void SetTop()
        {
            this.Level.text = String.Format("{0}级", _SMInfo.lv);
            // An empty holder name means nobody holds the manor. The caption then depends on
            // whether the battle is running.
            if (string.IsNullOrEmpty(_manorInfo["sociatyName"].GetType<string>()))
            {
                if (Singleton<SocietyManorModel>.Instance.isManorStart)
                {
                    SocietyName.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "noCapture");
                    HoldDay.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "noCapture");
                    HoldTime.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "noCapture");
                }
                else
                {
                    SocietyName.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "noHold");
                    HoldDay.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "noHold");
                    HoldTime.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "noHold");
                }
            }
            else
            {
                // When the manor is held, this shows the society name in brackets, the continuous
                // hold count through a replace text, and the date string as received.
                SocietyName.text = string.Format("[{0}]", _manorInfo["sociatyName"].GetType<string>());
                HoldDay.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("Vip", "times text", _manorInfo["continueNum"]);
                HoldTime.text = _manorInfo["date"].GetType<string>();
            }
        }

        private void SetMiddle()
        {
            // Gold and experience each get an icon only when positive. The icon's sprite is
            // swapped for a fixed image and the count is shown as ×N, for example ×500.
            if (this._SMInfo.rew_gold > 0)
            {
                int num = this._SMInfo.rew_gold;
                GameObject obj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                obj.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_gold_88x88", typeof(Sprite)) as Sprite;
                obj.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                obj.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", num);
            }
            if (this._SMInfo.rew_exp > 0)
            {
                int num = this._SMInfo.rew_exp;
                GameObject obj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                obj.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_EXP_88x88", typeof(Sprite)) as Sprite;
                obj.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                obj.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", num);
            }
            // rew_item is an id and a count joined by an underscore, so "1001_5" gives item 1001
            // with count 5. It needs two integer parts, or the split indexing or the parse throws.
            if (!string.IsNullOrEmpty(this._SMInfo.rew_item))
            {
                PackageInfoVO item = new PackageInfoVO();
                string[] sp = this._SMInfo.rew_item.Split('_');
                item.itemId = int.Parse(sp[0]);
                item.num = int.Parse(sp[1]);
                GameObject obj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                // Tapping the item opens its tips dialog with the NullBtn button option.
                obj.GetComponent<ItemIconView>().Init(item, (itemvo, extra) =>
                {
                    DialogSystem.Instance.ShowItemTipsDialog(itemvo, null, PropsController.PropsButton.NullBtn);
                });
            }
        }

        private void SetRank()
        {
            for (int ii = 0; ii < _RankList.Count; ii++)
            {
                GameObject itemObj = DisplayUtils.CreateUiToParent("GUI/Society/Manor/ManorDlgRankDetail", SocietyGrid.transform);
                // Each row also receives the manor's sid.
                itemObj.GetComponent<ManorDlgRankDetail>().Init(_RankList[ii], _SMInfo.sid);
            }
        }

        private void SetBtn()
        {
            // The button is re-enabled first because the last branch hides it. Each branch clears
            // the listeners, so calling Init again does not stack click handlers.
            UseBtn.gameObject.SetActive(true);
            //战斗状态
            if (Singleton<SocietyManorModel>.Instance.isManorStart)
            {
                // While the battle runs, the button always shows the battle face, whoever holds
                // the manor.
                UseBtn.transform.Find("GetItem").gameObject.SetActive(false);
                UseBtn.transform.Find("StartBattle").gameObject.SetActive(true);

                UseBtn.onClick.RemoveAllListeners();
                UseBtn.onClick.AddListener(() =>
                {
                    //开始大乱斗
                    SocietyController.Instance.View.SocietyManorPanel.ShowTeamView(_SMInfo.sid);
                    this.close();
                });
            }
            else if (_manorInfo["sociatyName"].GetType<string>() == Singleton<UserModel>.Instance.SocietyName)
            {
                // Reached only when the battle is not running and the holder name equals the
                // player's own society name, so only that society can claim here.
                UseBtn.transform.Find("GetItem").gameObject.SetActive(true);
                UseBtn.transform.Find("StartBattle").gameObject.SetActive(false);

                UseBtn.onClick.RemoveAllListeners();
                UseBtn.onClick.AddListener(() =>
                {
                    //领取奖励
                    Singleton<SocietyManorModel>.Instance.GetAward(_SMInfo.sid);
                    this.close();
                });
            }
            else
            {
                // Every other case gets no button.
                UseBtn.gameObject.SetActive(false);
            }
        }
    }
}

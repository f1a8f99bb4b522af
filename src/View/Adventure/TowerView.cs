/*
 * Shows one tower floor's challenge panel from a TowerVO passed to SetData: title, monster head,
 * recommended damage, level requirement, top-ranking entries and reward list. The prev and next
 * buttons move between floors through TowerModel, using its cached VO or asking the model to fetch
 * the floor first. The challenge button is shown only for the model's current floor; it checks the
 * user's level and, after confirmation, asks the model for a fight. The fight result goes to
 * CombatUIController for playback, while a repeating alarm keeps rewriting the combat info panel.
 * _secondDamage, startTime, startUpdate and alarm are the state shared by the fight callback,
 * SetCombatInfo and RegisterAlarm.
 */
using UnityEngine;
using Galletor.Hunter.Manager;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.GameTime;
using System;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Language;
namespace Galletor.Hunter.View.Adventure
{
    public class TowerView : MonoBehaviour
    {
        /// <summary>
        /// 标题
        /// </summary>
        public Text Txt_Title;
        /// <summary>
        /// 怪物头像
        /// </summary>
        public Image Img_Monster;
        /// <summary>
        /// 前三名列表
        /// </summary>
        public Text[] Txt_List;
        /// <summary>
        /// 前一个塔
        /// </summary>
        public Button Btn_Prev;
        /// <summary>
        /// 后一个塔
        /// </summary>
        public Button Btn_Next;
        /// <summary>
        /// 挑战
        /// </summary>
        public Button Btn_Challenge;
        /// <summary>
        /// 推荐伤害
        /// </summary>
        public ImgStrView ISV_Commend;
        /// <summary>
        /// 奖励列表
        /// </summary>
        public Transform Tf_AwardList;
        /// <summary>
        /// 最低等级限制
        /// </summary>
        public Text LevelLimitText;

        /// <summary>
        /// Floor currently shown; null makes UpdateView hide the whole view and makes SetButton do
        /// nothing.
        /// </summary>
        private TowerVO _towerVO;

        private static readonly TowerModel _model = TowerModel.Instance;

        /// <summary>
        /// Text colors indexed by item quality (0 to 4) in SetCombatInfo; index 1 is also reused
        /// for a level requirement the user meets.
        /// </summary>
        private string[] qualityColor =new string[]{"#FFFFFF","#57F10B","#3F90FF","#E30BFD","#FF7800"};

        /// <summary>
        /// Fills the static labels and the challenge button image from localized text and a sprite
        /// path built by ResourceManager.
        /// </summary>
        void Awake()
        {
            Transform t = transform;
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-tiaozhan-red");
            t.Find("Content/Btn_Challenge/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            t.Find("Content/LevelLimit/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("activity", "level limit");

            t.Find("Content/Recommend/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure","battlenum limit");
        }

        void Start()
        {
            Btn_Prev.onClick.AddListener(PrevTower);
            Btn_Next.onClick.AddListener(NextTower);
            Btn_Challenge.onClick.AddListener(clickBattleBtn);
        }

        /// <summary>
        /// Entry point for every floor change: the VO must be stored before SetButton and
        /// UpdateView, because both read _towerVO.
        /// </summary>
        public void SetData(TowerVO towerVO)
        {
            _towerVO = towerVO;
            SetButton();
            UpdateView();
        }

        void clickBattleBtn()
        {
            TowerConfig cfg = _towerVO.TowerConfig;
            // Only a user level at or above the floor's level opens the fight confirmation;
            // TowerFight runs only if the player confirms it.
            if (UserModel.Instance.Level >= cfg.level)
            {
                DialogSystem.Instance.CombatJumpDialog(LanguageSystem.Instance.getText("TowerView", "sybztz"), TowerFight);
            }
            else
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("common", "level not enough"));
            }
        }

        void UpdateView()
        {

            if (_towerVO == null)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            TowerConfig towerConfig = _towerVO.TowerConfig;
            Txt_Title.text = string.Format(LanguageSystem.Instance.getText("TowerView", "sybzc"), towerConfig.id);

            ISV_Commend.SetValue(towerConfig.damage_desc, false, ImgStrView.PivotType.Left);

            // The level requirement is drawn in the warning color while the user is below it, e.g.
            // floor level 30 with user level 25.
            string levelColor = towerConfig.level > UserModel.Instance.Level ? "#E41401" : qualityColor[1];
            LevelLimitText.text = string.Format("<color={0}>{1}{2}</color>", levelColor, towerConfig.level, LanguageSystem.Instance.getText("common", "level"));

            Img_Monster.sprite = Resources.Load<Sprite>("icon/head/74X74/" + StaticHttpData.Instance.GetNpc(towerConfig.npc_id).icon);

            string leaderBoardStr;
            string damageStr;
            TowerRankVO[] leaderBoardInfo = _towerVO.list;
            // Each slot in Txt_List gets one line. Slots past the end of the rank list get the
            // placeholder text for both name and damage, e.g. with 3 slots and 1 ranked player,
            // slots 2 and 3 get it.
            for (int i = 0; i < Txt_List.Length; i++)
            {
				Debug.Log("有多少个人啊"+leaderBoardInfo.Length);
                if (i < leaderBoardInfo.Length)
                {
                    TowerRankVO info = leaderBoardInfo[i];
                    leaderBoardStr = string.Format("<color={0}>{1}</color>", "#ff7800", info.name);
                    damageStr = string.Format("<color={0}>{1}</color>", "#ff7800", info.damage);
                }
                else
                {
                    leaderBoardStr = damageStr = string.Format("<color={0}>{1}</color>", "#4FDD09", LanguageSystem.Instance.getText("TowerView", "dd"));
                }
                Txt_List[i].text = string.Format(LanguageSystem.Instance.getText("TowerView", "ms"), leaderBoardStr, damageStr);
            }


            // Existing children are cleared first, so repeated UpdateView calls don't stack award
            // entries.
            DisplayUtils.DestoryAllChildren(Tf_AwardList);
            // The reward string is ';'-separated id_type[_num] entries, e.g. "1001_2_5;" gives id
            // 1001, type 2, num 5. A two-part entry gets num 0, and an empty segment, such as the
            // one after a trailing ';', stops the loop.
            string[] awardStr = towerConfig.item.Split(';');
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

            // Gold, diamond and experience entries are always appended after the item rewards.
            DisplayUtils.CreateUiToParent("GUI/Adventure/AwardItem", Tf_AwardList).GetComponent<AwardItem>().SetOtherData("gold", towerConfig.gold);
            DisplayUtils.CreateUiToParent("GUI/Adventure/AwardItem", Tf_AwardList).GetComponent<AwardItem>().SetOtherData("diamond", towerConfig.diamond);
            DisplayUtils.CreateUiToParent("GUI/Adventure/AwardItem", Tf_AwardList).GetComponent<AwardItem>().SetOtherData("EXP", towerConfig.exp);
            // Only the model's current floor can be challenged; the button is hidden while
            // browsing other floors.
            if (towerConfig.id == _model.CurTowerId)
            {
                Btn_Challenge.gameObject.SetActive(true);
            }
            else
            {
                Btn_Challenge.gameObject.SetActive(false);
            }
        }

        void PrevTower()
        {
            
            RequestTower(_towerVO.TowerConfig.pre_id);
        }

        void NextTower()
        {
            RequestTower(_towerVO.TowerConfig.next_id);
        }

        /// <summary>
        /// An id of 0 or below means there is no neighboring floor. A cached VO is shown at once;
        /// otherwise the model fetches the floor, and the callback reads it back from the model.
        /// </summary>
        void RequestTower(int towerId)
        {
            if (towerId <= 0)
                return;
            TowerVO towerVO = _model.GetTowerVO(towerId);
            if (towerVO != null)
            {
                SetData(towerVO);
                return;
            }
            _model.RequestMain(() =>
            {
                SetData(_model.GetTowerVO(towerId));
            }, towerId);
        }

        void SetButton()
        {
            if (_towerVO == null)
                return;
            Btn_Prev.gameObject.SetActive(_towerVO.TowerConfig.pre_id > 0);
            Btn_Next.gameObject.SetActive(_towerVO.TowerConfig.next_id > 0);
        }

        /// <summary>
        /// Does nothing when CombatUIController reports that a special combat can't start. The
        /// fight callback starts playback on M6Main's coroutine, then sets the timer state and
        /// draws the info panel. The playback completion callback shows the win dialog when win ==
        /// 1 and resets the timer state, which ends the alarm loop.
        /// </summary>
        void TowerFight()
        {
            if (!CombatUIController.Instance.CanCombatSpecial)
                return;
            _model.RequestFight((TowerFightVO tfv) =>
            {
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveTowerData(tfv.fightResult, () =>
                {
                    if (tfv.fightResult.win == 1)
                    {
                        DialogSystem.Instance.Show(TowerWinDialog.Create(_model.CurTowerVO.TowerConfig, tfv));
                    }
                    startUpdate = false;
                    _secondDamage = 0;
                    startTime = 0;
                }));
                _secondDamage = tfv.damage;
                startTime = TimeManager.NowServer;
                startUpdate = true;

                SetCombatInfo();
            });
        }
        /// <summary>
        /// Damage from the fight response; SetCombatInfo applies its random variation to this
        /// value.
        /// </summary>
        private int _secondDamage;
        /// <summary>
        /// Set from TimeManager.NowServer when the fight starts and advanced by one on each alarm
        /// tick.
        /// </summary>
        private int startTime;
        /// <summary>
        /// While true, RegisterAlarm schedules the next tick; the playback completion callback
        /// clears it.
        /// </summary>
        private bool startUpdate;

        void SetCombatInfo()
        {
            // Returning here when no combat is active also stops the alarm loop, because
            // RegisterAlarm is not reached.
            if (CombatUIController.Instance.CurCombatType == CombatUIController.CombatType.None)
                return;
            string str = string.Empty;
            //奖励
            str += string.Format(LanguageSystem.Instance.getText("TowerView", "jy"), _towerVO.TowerConfig.exp);
            str += string.Format(LanguageSystem.Instance.getText("TowerView", "jb"), _towerVO.TowerConfig.gold);
            foreach (string ss in _towerVO.TowerConfig.item.Split(';'))
            {
                if (ss.Trim().Length == 0)
                {
                    break;
                }
                string[] itemInfo = ss.Split('_');
                ItemVO item = StaticHttpData.Instance.GetItem(int.Parse(itemInfo[0]));
                // A three-part entry shows its third field as the count; a two-part entry shows
                // its second field under a different text key.
                if (itemInfo.Length == 3)
                {
                    str += string.Format(LanguageSystem.Instance.getText("TowerView", "hdwp"), qualityColor[item.quality], item.name, itemInfo[2]);
                }
                else
                {
                    str += string.Format(LanguageSystem.Instance.getText("TowerView", "hdwpc"), qualityColor[item.quality], item.name, itemInfo[1]);
                }
            }
            str += "\n";

            // The shown damage varies by up to 2% on each tick and is truncated to int, e.g. 10000
            // becomes a value between 9800 and 10200.
            int damage = (int)(_secondDamage * UnityEngine.Random.Range(0.98f, 1.02f));
            // Chooses between two text keys, depending on whether the shown damage exceeds the
            // recommended damage.
            if (damage > _towerVO.TowerConfig.damage_desc)
            {
                str += string.Format(LanguageSystem.Instance.getText("TowerView", "tjms"), _towerVO.TowerConfig.damage_desc);
            }
            else
            {
                str += string.Format(LanguageSystem.Instance.getText("TowerView", "tjms2"), _towerVO.TowerConfig.damage_desc);
            }
            str += string.Format(LanguageSystem.Instance.getText("TowerView", "dqms"), damage);

            CombatUIController.Instance.SetInfoPanel(LanguageSystem.Instance.getText("TowerView", "sybzjl"), str);

            RegisterAlarm();
        }

        private Alarm alarm;

        /// <summary>
        /// Any earlier alarm is removed first, so only one tick is pending at a time. The next
        /// alarm is set for (startTime + 1) * 1000, e.g. 1001000 for startTime 1000. Its handler
        /// advances startTime and redraws, and the redraw registers the following tick.
        /// </summary>
        void RegisterAlarm()
        {
            if (alarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(alarm);
            }
            if (!startUpdate)
            {
                return;
            }
            alarm = new Alarm((startTime + 1) * 1000L, () =>
            {
                startTime++;
                SetCombatInfo();
            });
            TimeManager.Instance.RegisterAlarm(alarm);
        }
    }
}

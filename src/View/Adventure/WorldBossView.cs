/*
 * Drives the world boss panel, reading state from the shared WorldBossModel singleton. Awake loads
 * localized sprites and labels and wires the fight and inspire buttons. UpdateView shows either a
 * fighting layout or a fight-over layout with reward groups parsed from the boss's package_id, and
 * Update counts down to the boss's end while the fight is open. A fight goes through a confirm
 * dialog to WorldBossFight, which requests and plays a combat and repeats while the log has win ==
 * 0 and continueBossFight is true; otherwise it returns to normal combat, reopens the adventure
 * module and posts a ranking summary. Inspiring asks for confirmation and requests it, and
 * InspireCallback replays an effect and refreshes the view on success.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Adventure
{
    /// <summary>
    /// 世界Boss视图
    /// </summary>
    public class WorldBossView : MonoBehaviour
    {
        public Image Img_BossGray;
        public Image Img_Boss;
        public Image Img_Death;
        public Text Txt_OpenTime;
        // 排行榜
        public Text Txt_Mine;
        public Text Txt_Power;
        public Transform Tf_Ranklist;
        public Text Txt_Progress;
        public Slider Slider_Progress;
        // 鼓舞
        public Button Btn_Inspire;

        public Button Btn_Fight;
        //战斗结束
        public GameObject Go_Fighting;
        public GameObject Go_FightOver;

        /// <summary>
        /// One slot per reward group from package_id, in order; UpdateView indexes it by group
        /// position, so it needs at least as many entries as there are groups.
        /// </summary>
        public Transform[] Tf_FightOverChildren;

        /// <summary>
        /// Set by UpdateView when the boss is open; Update runs the countdown only while it is true
        /// and clears it once the end time passes.
        /// </summary>
        private bool _isUpdateTime;

        /// <summary>
        /// Created on the first successful inspire and reused afterwards; OnDisable destroys it, so
        /// the next inspire after re-enabling creates a new one.
        /// </summary>
        private ParticleSystem _inspireEffect;

        /// <summary>
        /// Same singleton instance that Singleton&lt;WorldBossModel&gt;.Instance returns elsewhere
        /// in this class.
        /// </summary>
        private static readonly WorldBossModel _model = Singleton<WorldBossModel>.Instance;
        /// <summary>
        /// Rank colors used by GetWorldBossRank, indexed by rank minus one.
        /// </summary>
        private string[] colorStrings = new string[]{
                        "#FF7800", "#E30BFD", "#3F90FF", "#B8B8B8"};
        void Awake()
        {
            var transform = base.transform;

            string imgPath = ResourceManager.GetPath(false, true, "Common/WenZi/zi-tiaozhan-red");
            transform.Find("Fighting/Btn_Fight/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(imgPath);
            imgPath = ResourceManager.GetPath(false, true, "Adventure/WorldBoss/zi-guwu");
            transform.Find("Fighting/Btn_Inspire/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(imgPath);
            imgPath = ResourceManager.GetPath(false, true, "Common/icon-yijisha");
            transform.Find("Boss/Img_Death").GetComponent<Image>().sprite = Resources.Load<Sprite>(imgPath);

            // Setting continueBossFight before the dialog lets WorldBossFight keep re-challenging
            // after each fight whose log has win == 0, for as long as the flag stays true.
            Btn_Fight.onClick.AddListener(() =>
            {
                Singleton<WorldBossModel>.Instance.continueBossFight = true;
                DialogSystem.Instance.CombatJumpDialog(LanguageSystem.Instance.getText("WorldBossView", "challenge"), WorldBossFight);
            });

            Btn_Inspire.onClick.AddListener(WorldBossInspire);

            transform.Find("Ranklist/Txt_Title").GetComponent<Text>().text =
                LanguageSystem.Instance.getText("WorldBossView", "title");
            Go_FightOver.transform.Find("FightOver/ScrollRect/One/Text").GetComponent<Text>().text =
                LanguageSystem.Instance.getText("WorldBossView", "rank1");
            Go_FightOver.transform.Find("FightOver/ScrollRect/Two/Text").GetComponent<Text>().text =
                LanguageSystem.Instance.getText("WorldBossView", "rank2");
            Go_FightOver.transform.Find("FightOver/ScrollRect/Three/Text").GetComponent<Text>().text =
                LanguageSystem.Instance.getText("WorldBossView", "rank3");
            Go_FightOver.transform.Find("FightOver/ScrollRect/Four/Text").GetComponent<Text>().text =
                LanguageSystem.Instance.getText("WorldBossView", "rank4");
        }

        void OnDisable()
        {
            // Destroying the effect here leaves _inspireEffect reading as null, so InspireCallback
            // creates a fresh one on the next success.
            if (_inspireEffect != null)
            {
                Destroy(_inspireEffect.gameObject);
            }
        }

        /// <summary>
        /// Receives the inspire request's result: true shows the effect and refreshes the power
        /// text through UpdateView, false shows a failure message.
        /// </summary>
        public void InspireCallback(bool flag)
        {
            if (flag)
            {
                if (_inspireEffect == null)
                {
                    _inspireEffect = DisplayUtils.CreateUiToParent("VFX/u_gwc", transform).GetComponent<ParticleSystem>();
                }
                // 这两句是重置特效
                _inspireEffect.GetComponent<ParticleSystem>();
                // Deactivating and reactivating the fonts child makes it play again on every
                // successful inspire, not only the first.
                var fonts = _inspireEffect.transform.Find("fonts").gameObject;
                fonts.SetActive(false);
                fonts.SetActive(true);
                UpdateView();
            }
            else
            {
                TopMsgController.Instance.showMsg(LanguageSystem.Instance.getText("WorldBossView", "inspire_fail"));
            }
        }

        /// <summary>
        /// 更新视图
        /// </summary>
        public void UpdateView()
        {
            // Reads the model's current snapshot: npc supplies the maximum HP, and the boss config
            // supplies the reward string.
            var vo = _model.WorldBossVO;
            NpcVO npc = vo.worldBoss.Npc;
            var boss = vo.worldBoss.WorldBoss;
            var next = vo.NextBoss;

            bool isOpen;
            string startTime;

            // There are three states. Killed shows the death mark and the next start time, open
            // and alive starts the countdown, and not open shows the next start time. Only the
            // open state shows the fighting layout.
            if (_model.IsKilled)
            {
                isOpen = false;
                startTime = LanguageSystem.Instance.getReplaceTxt("WorldBossView", "start_time", next.start_time);
                Img_Death.gameObject.SetActive(true);
            }
            else
            {
                if (_model.IsBossOpen)
                {
                    isOpen = true;
                    // 开始倒计时
                    _isUpdateTime = true;
                    // Left empty because Update writes the countdown into the time text while
                    // _isUpdateTime is set.
                    startTime = string.Empty;
                }
                else
                {
                    isOpen = false;
                    startTime = LanguageSystem.Instance.getReplaceTxt("WorldBossView", "start_time", next.start_time);
                }

                Img_Death.gameObject.SetActive(false);
            }

            // 开启战斗
            if (isOpen)
            {
                Img_Boss.gameObject.SetActive(true);
                Img_BossGray.gameObject.SetActive(false);
                Go_Fighting.SetActive(true);
                Go_FightOver.SetActive(false);
            }
            // boss死亡或者活动结束
            else
            {
                Go_Fighting.SetActive(false);
                Go_FightOver.SetActive(true);
                Img_Boss.gameObject.SetActive(false);
                Img_BossGray.gameObject.SetActive(true);

                // 奖励
                var rewards = boss.package_id.Split(';');
                for (int i = 0; i < rewards.Length; i++)
                {
                    // Empty groups, such as one left by a trailing ';', are skipped but still use
                    // up their slot index.
                    if (string.IsNullOrEmpty(rewards[i]))
                    {
                        continue;
                    }

                    Transform tf = Tf_FightOverChildren[i];
                    // Old award items are cleared so repeated refreshes do not add duplicates.
                    DisplayUtils.DestoryAllChildren(tf);

                    var rew = rewards[i].Split(':');
                    foreach (var r in rew)
                    {
                        var temp = r.Split('_');
                        // Each pair must be two integers joined by '_', otherwise the index or the
                        // parse throws.
                        int typeId = int.Parse(temp[0]);
                        int num = int.Parse(temp[1]);

                        GameObject prefab = DisplayUtils.CreateUiToParent("GUI/Adventure/AwardItem", tf);
                        AwardItem ai = prefab.GetComponent<AwardItem>();
                        ai.SetData(typeId, num);
                    }
                }
            }

            Txt_OpenTime.text = startTime;

            // boss排名
            var ranklist = vo.list;
            // Always fills three rank rows; a row with no ranking entry shows the waiting text and
            // damage 0.
            for (int i = 0; i < 3; i++)
            {
                Transform tf = Tf_Ranklist.Find("Num" + (i + 1));
                Text txt = tf.Find("Text").GetComponent<Text>();
                int dmg = 0;
                if (i < ranklist.Length)
                {
                    txt.text = ranklist[i].name;
                    dmg = ranklist[i].damage;
                }
                else
                {
                    txt.text = LanguageSystem.Instance.getText("WorldBossView", "waiting");
                }
                tf.Find("Damage").GetComponent<Text>().text = string.Format("{0}", dmg);
            }

            // 我的排名
            Txt_Mine.text = LanguageSystem.Instance.getReplaceTxt("WorldBossView", "my_rank", vo.rank, vo.damage);

            // Negative HP is clamped to 0 before it reaches the bar and the text.
            SetProgress((vo.worldBoss.hp > 0) ? vo.worldBoss.hp : 0, npc.hp, true);

            Txt_Power.text = LanguageSystem.Instance.getReplaceTxt("WorldBossView", "power", vo.Inspire);
        }

        /// <summary>
        /// Sets the HP bar to current / max, for example 250 of 1000 gives 0.25, and animates it
        /// over 0.6 seconds when isChange is true. A max of 0 sets the bar to 0 instead of
        /// dividing, and the text always shows both raw values.
        /// </summary>
        public void SetProgress(double current, double max, bool isChange)
        {
            if (max == 0)
            {
                Slider_Progress.value = 0;
            }
            else
            {
                float value = (float)(current / max);
                if (isChange)
                {
                    Slider_Progress.DOValue(value, 0.6f);
                }
                else
                {
                    Slider_Progress.value = value;
                }
            }
            Txt_Progress.text = string.Format("{0} / {1}", current, max);
        }

        void Update()
        {
            if (_isUpdateTime)
            {
                // Seconds left until the end time in server time; for example, an end of 1000 with
                // now at 940 gives 60, which is formatted into the end-time text.
                int tempCountdown = _model.WorldBossVO.CurBossEndTime - TimeManager.NowServer;
                if (tempCountdown >= 0)
                {
                    string countdownStr = TimeUtil.FormatSeconds(tempCountdown);
                    // An empty formatted string leaves the previous text in place for that frame.
                    if (countdownStr.Length > 0)
                    {
                        Txt_OpenTime.text = LanguageSystem.Instance.getReplaceTxt("WorldBossView", "to_end_time", countdownStr);
                    }
                }
                else
                {
                    // Once the end time has passed, the countdown stops and the text switches to
                    // the next boss's start time; only another UpdateView call restarts it.
                    _isUpdateTime = false;
                    Txt_OpenTime.text = LanguageSystem.Instance.getReplaceTxt("WorldBossView", "to_start_time", _model.WorldBossVO.NextBoss.start_time);
                }
            }
        }

        /// <summary>
        /// Builds a rich-text summary of the top three entries and the user's own rank and damage,
        /// shown in the combat info panel after the fight loop ends.
        /// </summary>
        void GetWorldBossRank()
        {
            // 排名
            var vo = Singleton<WorldBossModel>.Instance.WorldBossVO;
            var ranklist = vo.list;
            string msg = string.Empty;
            for (int i = 0; i < 3; i++)
            {
                if (i < ranklist.Length)
                {
                    // Damage is shown in units of 10000 using integer division, so 125000 becomes
                    // 12w.
                    msg += string.Format("<color={0}>{1}. {2}  {3}w</color>\n", colorStrings[i], i + 1, ranklist[i].name, ranklist[i].damage / 10000);
                }
                else
                {
                    string tempStr = "<color={0}>{1}. " + LanguageSystem.Instance.getText("WorldBossView", "waiting") + "</color>\n";
                    msg += string.Format(tempStr, colorStrings[i], i + 1);
                }
            }
            msg += "\n";
            // Only ranks 1 to 3 get a colored rank line; a rank of 0 or above 3 shows the no-rank
            // text.
            if (vo.rank < 4 && vo.rank > 0)
            {
                msg += LanguageSystem.Instance.getReplaceTxt("WorldBossView", "rank", colorStrings[vo.rank - 1], vo.rank);
            }
            else
            {
                msg += LanguageSystem.Instance.getText("WorldBossView", "no_rank");
            }
            msg += LanguageSystem.Instance.getReplaceTxt("WorldBossView", "damage", vo.damage / 10000);
            CombatUIController.Instance.SetInfoPanel(LanguageSystem.Instance.getText("WorldBossView", "world_rank"), msg);
        }

        private void WorldBossFight()
        {
            // Returns without a request when the combat UI cannot start a special combat, which
            // also ends any re-challenge loop.
            if (!CombatUIController.Instance.CanCombatSpecial)
            {
                return;
            }

            Singleton<WorldBossModel>.Instance.RequestFight(
            (CombatLog log) =>
            {
                // The replay coroutine runs on the main behaviour, so it is not tied to this
                // view's GameObject.
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveWorldBossData(log, () =>
                    {
                        // Recursing here starts the next request only after the previous replay
                        // has finished, so fights never overlap.
                        if (log.win == 0 && Singleton<WorldBossModel>.Instance.continueBossFight)
                        {
                            WorldBossFight();
                        }
                        else
                        {
                            CombatUIController.Instance.ContinueNormalCombat();
                            AdventureController.Instance.Show(ModuleEnum.WorldBoss);
                            GetWorldBossRank();
                        }
                    }));
            });
        }

        private void WorldBossInspire()
        {
            // An inspire_type of 1 prices the inspire in coins and any other value in diamonds;
            // the amount is prefixed to the currency word, for example 50 followed by the coin
            // text.
            string costInfo = _model.WorldBossVO.inspire_type == 1 ?
                LanguageSystem.Instance.getText("common", "coin") : LanguageSystem.Instance.getText("common", "diamond");
            costInfo = _model.WorldBossVO.inspire_coin + costInfo;
            DialogSystem.Instance.ShowAffirmDialog(
                LanguageSystem.Instance.getReplaceTxt("WorldBossView", "inspire_consume", costInfo),
                LanguageSystem.Instance.getText("WorldBossView", "inspire"),
                () =>
                {
                    Singleton<WorldBossModel>.Instance.RequestInspire(InspireCallback);
                }
            );

        }
    }
}

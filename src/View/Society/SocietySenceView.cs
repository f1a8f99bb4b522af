/*
 * Shows one floor of the society boss challenge at a time: its rewards, who passed it, and whether
 * it can be fought. InitSence reads floor progress and pass records from the server, while
 * InitWithJson takes the same fields from data the caller already has. Both pick a starting floor,
 * bind the buttons and call SetLayer. SetLayer sets the arrows and can slide MoveGO out;
 * SetCurrentLayer then fills the title, pass info, buff and rewards and sets the battle button
 * state. Fighting posts a request and hands the combat log to the combat UI, which refreshes the
 * society scene when it finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;
using DG.Tweening;
using Galletor.Hunter.View.Common;
using LitJson;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Data.Model.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Soldier;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Combat.Data;

namespace Galletor.Hunter.View.Society
{
    public class SocietySenceView:MonoBehaviour
    {
        public Text TitleText;
        public GameObject ItemGrid;
        public GameObject VipGO;
        public GameObject MoveGO;
        public GameObject PassUserInfoGO;
        public Text PassLevelText;
        public Text PassNameText;
        public ImgStrView PassBattleISV;
        public Text PassTimeText;
        public Text NotPassText;
        public Image PersonImg;
        public GameObject BuffInfoGO;
        public Button BattleBtn;
        public Button LeftBtn;
        public Button RightBtn;

        private SocietyVO _societyInfo;
        private GuildBossVO[] _bossInfo;
        /// <summary>
        /// Starts empty so the loop in SetPassInfo runs over no records when the response carries
        /// no sociatyFight list.
        /// </summary>
        private JsonData[] _passUserInfos = new JsonData[0];
        /// <summary>
        /// Zero-based index into _bossInfo of the floor on screen; the title shows this value plus
        /// one.
        /// </summary>
        private int _currentLayer = 0;
        /// <summary>
        /// One-based floor number from sociatyFightFloor; the floor at index _levelNow - 1 is the
        /// one the battle button can fight.
        /// </summary>
        private int _levelNow = 0;
        /// <summary>
        /// Direction for the slide animation: true, set by the right arrow, slides content out to
        /// -640 and back in from 640; false mirrors this.
        /// </summary>
        private bool _fromLeft = false;
        /// <summary>
        /// Set by SetPassInfo for the floor on screen, and passed along with the combat log in
        /// FightSence.
        /// </summary>
        private bool _hasPassSence = false;

        /// <summary>
        /// Fills the fixed labels and the killed-marker sprite once, before any floor data arrives.
        /// </summary>
        void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Common/icon-yijisha");
            Sprite icon = Resources.Load<Sprite>(path);
            transform.Find("Mask/MoveGo/Img/KilledImage").GetComponent<Image>().sprite = icon;
            transform.Find("Mask/MoveGo/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "SenceGetItem");
            transform.Find("Mask/MoveGo/Info/NotpassText").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "noPass");
            transform.Find("Mask/MoveGo/BuffText/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "SenceTips");
        }

        /// <summary>
        /// Asynchronous: nothing is shown until the showFight response comes back, and every field
        /// is set inside the callback.
        /// </summary>
        public void InitSence(SocietyVO info)
        {
            _societyInfo = info;
            HTTP.JsonAct("?act=Sociaty.showFight", null, delegate(GameResponse ret)
            {
                // The cast assumes the response always carries an integer floor.
                _levelNow = (int)ret.data["sociatyFightFloor"];
                if (ret.data["sociatyFight"] != null)
                {
                    _passUserInfos = ret.data["sociatyFight"].asList().ToArray();
                }
                // Without the boss table no floor can be indexed, so the method logs and stops
                // before the buttons are bound or anything is drawn.
                _bossInfo = StaticHttpData.Instance.GetGulideBossByLvs();
                if (_bossInfo == null)
                {
                    MLogger.LogError("Cant Find Society BOSS");
                    return;
                }
                // Opens on the fightable floor. For example, floor 3 gives index 2, while a floor
                // of 0 opens on the last entry of _bossInfo.
                if (_levelNow > 0)
                {
                    _currentLayer = _levelNow - 1;
                }
                else
                {
                    _currentLayer = _bossInfo.Length - 1;
                }
                BindBtn();
                // The first display skips the slide animation.
                SetLayer(false);
            });
        }

        /// <summary>
        /// Same setup as InitSence but synchronous. It reads sociatyFightFloor before checking the
        /// boss table, so a missing floor key fails even when bosses exist.
        /// </summary>
        public void InitWithJson(SocietyVO info, JsonData data)
        {
            _societyInfo = info;
            _levelNow = (int)data["sociatyFightFloor"];
            _bossInfo = StaticHttpData.Instance.GetGulideBossByLvs();
            if (data["sociatyFight"] != null)
            {
                _passUserInfos = data["sociatyFight"].asList().ToArray();
            }
            if(_bossInfo == null)
            {
                MLogger.LogError("Cant Find Society BOSS");
                return;
            }
            if (_levelNow > 0)
            {
                _currentLayer = _levelNow - 1;
            }
            else
            {
                _currentLayer = _bossInfo.Length - 1;
            }
            BindBtn();
            // Treated as a move to the right, so the content slides out to -640 and back in from
            // 640.
            _fromLeft = true;
            SetLayer();
        }

        /// <summary>
        /// The arrows hide at each end of _bossInfo, and ClickLeftBtn and ClickRightBtn depend on
        /// this to keep _currentLayer in range.
        /// </summary>
        private void SetLayer(bool showEffect = true)
        {
            if (_currentLayer == 0)
                LeftBtn.gameObject.SetActive(false);
            else
                LeftBtn.gameObject.SetActive(true);
            if (_currentLayer == _bossInfo.Length - 1)
                RightBtn.gameObject.SetActive(false);
            else
                RightBtn.gameObject.SetActive(true);
            if (showEffect)
            {
                // For example, with _fromLeft true, i is 640 and MoveGO moves to x = -640 over 0.1
                // s. The new floor is then drawn in the OnComplete callback, so the old floor
                // stays visible until it is off screen.
                int i = _fromLeft ? 640 : -640;
                MoveGO.transform.DOLocalMoveX(-i, 0.1f).OnComplete(delegate()
                {
                    SetCurrentLayer(showEffect);
                });
            }
            else
            {
                SetCurrentLayer(showEffect);
            }
        }

        /// <summary>
        /// Refreshes every part of the floor view for _currentLayer, then sets the battle button to
        /// one of four states from the guild level and the floor progress.
        /// </summary>
        private void SetCurrentLayer(bool showEffect)
        {
            TitleText.text = LanguageSystem.Instance.getReplaceTxt("SocietySenceView", "TitleText", (_currentLayer + 1));

            SetPassInfo();
            SetItem();
            if (showEffect)
            {
                int i = _fromLeft ? 640 : -640;
                // Puts the content on the side opposite to where it left, then slides it back to x
                // = 0.
                MoveGO.transform.localPosition = new Vector3(i, 0);
                MoveGO.transform.DOLocalMoveX(0, 0.1f);
            }
            // Clears the grey material and the killed marker first, because only the passed-floor
            // branch sets them again.
            PersonImg.material = null;
            PersonImg.transform.Find("KilledImage").gameObject.SetActive(false);
            // A boss that needs a higher guild level than the society has gets a grey, disabled
            // button with the Unlock marker, whatever the floor progress.
            if (_bossInfo[_currentLayer].guild_lv > _societyInfo.level)
            {
                Material mat = Resources.Load<Material>("Materials/Grey Material");
                BattleBtn.interactable = false;
                BattleBtn.gameObject.SetActive(true);
                BattleBtn.GetComponent<Image>().material = mat;
                BattleBtn.transform.Find("Image").GetComponent<Image>().material = mat;
                BattleBtn.transform.Find("Unlock").gameObject.SetActive(true);
            }
            else
            {
                // For example, with _levelNow 3: index 2 is fightable, indexes 0 and 1 are shown
                // as killed, and index 3 and above are grey. With _levelNow 0, every index is
                // above -1, so all floors go grey.
                if (_currentLayer == _levelNow - 1)
                {
                    BattleBtn.gameObject.SetActive(true);
                    BattleBtn.interactable = true;
                    BattleBtn.GetComponent<Image>().material = null;
                    BattleBtn.transform.Find("Image").GetComponent<Image>().material = null;
                    BattleBtn.transform.Find("Unlock").gameObject.SetActive(false);
                }
                else if (_currentLayer > _levelNow - 1)
                {
                    Material mat = Resources.Load<Material>("Materials/Grey Material");
                    BattleBtn.interactable = false;
                    BattleBtn.gameObject.SetActive(true);
                    BattleBtn.GetComponent<Image>().material = mat;
                    BattleBtn.transform.Find("Image").GetComponent<Image>().material = mat;
                    BattleBtn.transform.Find("Unlock").gameObject.SetActive(false);
                }
                else
                {
                    // An earlier floor is treated as already defeated: the button is hidden and
                    // the boss portrait is greyed with the killed marker.
                    BattleBtn.gameObject.SetActive(false);
                    Material mat = Resources.Load<Material>("Materials/Grey Material");
                    PersonImg.material = mat;
                    PersonImg.transform.Find("KilledImage").gameObject.SetActive(true);
                }
            }
            return;
        }

        /// <summary>
        /// Finds the pass record whose sociatyFightFloor equals the displayed floor number (index
        /// plus one).
        /// </summary>
        private void SetPassInfo()
        {
            JsonData passData = null;
            // Scans every record without stopping, so if several match, the last one is used.
            foreach (JsonData data in _passUserInfos)
            {
                if ((int)data["sociatyFightFloor"] == _currentLayer + 1)
                {
                    passData = data;
                }
            }
            // The panel is also hidden when the index is not below the record count, even if a
            // matching record exists.
            if (_currentLayer >= _passUserInfos.Length || passData == null)
            {
                PassUserInfoGO.gameObject.SetActive(false);
                NotPassText.gameObject.SetActive(true);
                SetBuff(false);
                _hasPassSence = false;
            }
            else
            {
                _hasPassSence = true;
                PassUserInfoGO.gameObject.SetActive(true);
                NotPassText.gameObject.SetActive(false);
                SetBuff(true);


                int viplv = (int)passData["viplv"];

                // The VIP number sprite is loaded by the viplv value. The two VIP marker objects
                // switch on whether the level is above 0.
                VipGO.transform.Find("Num/0").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/VipNum/" + viplv);
                if (viplv > 0)
                {
                    VipGO.transform.Find("VIP").gameObject.SetActive(false);
                    VipGO.transform.Find("VIP2").gameObject.SetActive(true);
                }
                else
                {
                    VipGO.transform.Find("VIP").gameObject.SetActive(true);
                    VipGO.transform.Find("VIP2").gameObject.SetActive(false);
                }

                PassLevelText.text = "级" + passData["lv"];
                PassNameText.text = passData["name"].GetType<string>();
                int battle = (int)passData["fightVal"];
                PassBattleISV.SetValue(battle);

                // ct is a count of Unix seconds. Appending seven zeros multiplies it by 10^7,
                // turning seconds into 100 ns ticks. For example, ct 86400 gives 864000000000
                // ticks, which is one day after the epoch.
                int ct = (int)passData["ct"];
                // The epoch is converted by the current time zone, so the date shown is local.
                System.DateTime origin = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                long lTime = long.Parse(ct + "0000000");
                System.TimeSpan toNow = new System.TimeSpan(lTime);
                System.DateTime passTime = origin.Add(toNow);
                PassTimeText.text = LanguageSystem.Instance.getReplaceTxt("SocietySenceView", "PassTimeText", passTime.Year, passTime.Month, passTime.Day);
            }
            return;
        }

        /// <summary>
        /// Grey text and a grey icon mean the bonus is off. The click handler is replaced on each
        /// call so it reports the state of the floor now shown.
        /// </summary>
        private void SetBuff(bool hasBuff)
        {
            if (hasBuff)
            {
                BuffInfoGO.transform.Find("Text").GetComponent<Text>().color = new Color(0.34f, 0.95f, 0.04f);
                BuffInfoGO.transform.Find("Icon").GetComponent<Image>().material = null;
            }
            else
            {
                Material mat = Resources.Load<Material>("Materials/Grey Material");
                BuffInfoGO.transform.Find("Text").GetComponent<Text>().color = new Color(0.7f, 0.7f, 0.7f);
                BuffInfoGO.transform.Find("Icon").GetComponent<Image>().material = mat;
            }
            // Without clearing first, each floor change would add another tip listener to the same
            // button.
            BuffInfoGO.GetComponent<Button>().onClick.RemoveAllListeners();
            BuffInfoGO.GetComponent<Button>().onClick.AddListener(delegate()
            {
                string str = LanguageSystem.Instance.getText("SocietySenceView", "stronger");
                if(hasBuff)
                {
                    str += LanguageSystem.Instance.getText("SocietySenceView", "activate");
                }
                else
                {
                    str += LanguageSystem.Instance.getText("SocietySenceView", "inactivate");
                }
                DialogSystem.Instance.ShowTipsDialog(str);
            });
        }

        /// <summary>
        /// Rebuilds the reward grid from scratch. Gold and exp icons are added only when positive,
        /// and the item icon only when item_id is non-empty.
        /// </summary>
        private void SetItem()
        {
            DisplayUtils.DestoryAllChildren(ItemGrid.transform);
            if (_bossInfo[_currentLayer].gold > 0)
            {
                int coinnum = _bossInfo[_currentLayer].gold;
                GameObject coinIcon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                
                coinIcon.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_gold_88x88", typeof(Sprite)) as Sprite;
                coinIcon.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                coinIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", coinnum);
            }
            if (_bossInfo[_currentLayer].exp > 0)
            {
                int expnum = _bossInfo[_currentLayer].exp;
                GameObject expIcon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                
                expIcon.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_EXP_88x88", typeof(Sprite)) as Sprite;
                expIcon.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                expIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", expnum);
            }
            if (string.IsNullOrEmpty(_bossInfo[_currentLayer].item_id) == false)
            {
                PackageInfoVO itemvo = new PackageInfoVO();
                // int.Parse throws if item_id is not a plain integer, which would stop the grid
                // part-way through.
                itemvo.itemId = int.Parse(_bossInfo[_currentLayer].item_id);
                
                GameObject gridIcon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                gridIcon.GetComponent<Activity.ItemIconView>().Init(itemvo, delegate(PackageInfoVO itemvo2, object extra)
                {
                    DialogSystem.Instance.ShowItemTipsDialog(itemvo2, null, PropsController.PropsButton.NullBtn);
                });
            }
        }

        /// <summary>
        /// The server picks the floor to fight, so no layer index is sent. The refresh runs only
        /// after the combat coroutine invokes its completion callback.
        /// </summary>
        private void FightSence()
        {
            HTTP.JsonAct("?act=Sociaty.fight", null, delegate(GameResponse ret)
            {
                CombatLog log = ret.data["fightResult"].GetType<CombatLog>();
                // _hasPassSence reflects the floor on screen when the reply arrives.
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveSocietySenceData(log, _hasPassSence, delegate()
                {
                    SocietyController.Instance.RefreshSocietySence(ret.data);
                }));
            });
        }

        /// <summary>
        /// No bounds check here; SetLayer hides this arrow on index 0.
        /// </summary>
        private void ClickLeftBtn()
        {
            _fromLeft = false;
            _currentLayer--;
            SetLayer();
        }

        private void ClickRightBtn()
        {
            _fromLeft = true;
            _currentLayer++;
            SetLayer();
        }

        /// <summary>
        /// Clears listeners before adding, so the repeated calls from InitSence and InitWithJson
        /// never stack handlers.
        /// </summary>
        private void BindBtn()
        {
            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(ClickLeftBtn);
            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(ClickRightBtn);
            BattleBtn.onClick.RemoveAllListeners();
            BattleBtn.onClick.AddListener(delegate()
            {
                // The fight only starts if the confirmation dialog invokes FightSence.
                DialogSystem.Instance.CombatJumpDialog(LanguageSystem.Instance.getText("SocietySenceView", "challenge"), FightSence);
            });
        }
    }
}

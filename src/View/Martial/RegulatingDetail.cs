/*
 * Drives a panel of stat-granting points grouped into numbered sets, where the points are
 * activated one at a time in a fixed chain. Init asks the server which points are already
 * activated. From the highest of them it finds the next point in the chain and the set that holds
 * it, then draws that set and its price. Left and right buttons move between sets. LvUpBtn sends
 * an activation request and plays a success or failure effect. When that effect ends, RefreshPanel
 * advances the shared next-point and set state and redraws. The code treats a point sid divided by
 * 1000 as the sid of its set, so point 2003 belongs to set 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Galletor.Hunter;
using Galletor.Hunter.ClientCommon;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.TopUi;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.RedPoint;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Martial
{
    public class RegulatingDetail : MonoBehaviour
    {

        public GameObject TopItem;
        public GameObject TopInfo;
        public Image TitleImg;
        public GameObject Strone;

        public GameObject RegulatingPont;
        public GameObject RegulatingLine;
        public Button LevelUpBtn;

        public Button LeftBtn;
        public Button RightBtn;

        public GameObject All;
        public Toggle Toggle_AutoBuy;
        public GameObject CurrentInfoGO;

        public Button StarTipsButton;
        /// <summary>
        /// Sids of points the server reports as already activated. It is filled by Init and grows
        /// in RefreshPanel after each success.
        /// </summary>
        List<int> _hasRewardSids;
        /// <summary>
        /// Set that holds _nextAcupoint. It can differ from _currentMeridian while the player
        /// browses other sets.
        /// </summary>
        MeridiansVO _nowMeridians;

        /// <summary>
        /// Sid of the set currently drawn. The arrow buttons change it by one step at a time.
        /// </summary>
        int _currentMeridian;
        /// <summary>
        /// Sid of the next point to activate. Zero means the chain has ended and nothing is left to
        /// buy.
        /// </summary>
        int _nextAcupoint;
        bool _fromLeft = false; //list不再区分方向
        /// <summary>
        /// Summed stats of the activated points in the displayed set. GetStarvO rebuilds it and the
        /// power text and tips dialog read it.
        /// </summary>
        private UserVO star;
        public Text MilitaryPower;

        private void Awake()
        {
            // Loads the localized title sprite onto the power label once, before any data arrives.
            var meridianTitle = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
            transform.Find("Pwoer/Label").GetComponent<Image>().sprite = Resources.Load<Sprite>(meridianTitle);
        }

        /// <summary>
        /// Everything below runs in the server callback, so the panel has no set, next point or
        /// stats until the response comes back.
        /// </summary>
        public void Init()
        {
            HTTP.JsonAct("?act=Acupoint.main", null, (GameResponse ret) =>
            {
                _hasRewardSids = ret.data["sids"].GetType<int[]>().ToList();

                // Picks the set to open. With activated points, the highest sid decides it.
                // Example: highest 1005 with next_id 2001 opens set 2. If next_id is 0, the chain
                // has ended and set 1005/1000 = 1 opens. With nothing activated, set 1 opens.
                if (_hasRewardSids.Count > 0)
                {
                    var actId =
                      Singleton<StaticHttpData>.Instance.GetAcupointBySid(_hasRewardSids.Max()).next_id / 1000;

                    if(actId == 0)
                    {
                      _nowMeridians = Singleton<StaticHttpData>.Instance.GetMeridiansBySid(_hasRewardSids.Max()/1000);
                    }
                    else
                    {
                      _nowMeridians = Singleton<StaticHttpData>.Instance.GetMeridiansBySid(actId);
                    }

                }
                else
                {
                    _nowMeridians = Singleton<StaticHttpData>.Instance.GetMeridiansBySid(1);
                }
                // With no activations the chain starts at 1001, the first point of set 1.
                if (_hasRewardSids.Count > 0)
                {
                    _nextAcupoint = Singleton<StaticHttpData>.Instance.GetAcupointBySid(_hasRewardSids.Max()).next_id;
                }
                else
                {
                    _nextAcupoint = 1001;
                }
                // A next id of 0 means every point is done, so the upgrade button is hidden.
                if(_nextAcupoint == 0)
                {
                  LevelUpBtn.gameObject.SetActive(false);
                }

                // Auto-buy always starts off whenever the panel is opened.
                Toggle_AutoBuy.enabled = true;
                Toggle_AutoBuy.isOn = false;

                _currentMeridian = _nowMeridians.sid;
                // GetStarvO must run before the power text and ShowStarTipsMsg, because both read
                // star.
                GetStarvO(_currentMeridian);
                // Weighted power score, truncated to an int. Example: hp 100, attack 2, all else 0
                // gives 100*0.3 + 2*15 = 60.
                MilitaryPower.text = ((int)(star.hp * 0.3f +
                                      star.mp + star.attack * 15 +
                                      star.armor * 15 + star.hit +
                                      star.dodge * 10 + star.crit * 2 +
                                      star.uncrit)).ToString();
                // Listeners are cleared first so that calling Init again does not stack duplicate
                // handlers.
                LevelUpBtn.onClick.RemoveAllListeners();
                LevelUpBtn.onClick.AddListener(LvUpBtn);

                _fromLeft = true;
                ShowMeridians(_nowMeridians.sid, false);
                SetPrice();
                StarTipsButton.onClick.RemoveAllListeners();
                StarTipsButton.onClick.AddListener(() =>
                {
                    ShowStarTipsMsg();
                });

            }, true, false);
        }

        /// <summary>
        /// Sums the stats of the given set's points that come before _nextAcupoint. When
        /// _nextAcupoint is 0, it sums every point in the set. Example: set "2001;2002;2003" with
        /// next 2003 sums 2001 and 2002. For an earlier set, every sid is lower than the next
        /// point, so all of its points count. Entries that fail int.Parse throw, and unknown sids
        /// are dropped.
        /// </summary>
        public void GetStarvO(int _nowMeridiansid)
        {
            var acupointStrArr = Singleton<StaticHttpData>.Instance.GetMeridiansBySid(_nowMeridiansid).acupoint_id.Split(';');
            var acupointArr = new List<int>();
            foreach (var acupointStr in acupointStrArr)
            {
                if (_nextAcupoint == 0 || int.Parse(acupointStr) < _nextAcupoint)
                {
                    acupointArr.Add(int.Parse(acupointStr));
                }

            }

            var acupoints = acupointArr.Select(id => Singleton<StaticHttpData>.Instance.GetAcupointBySid(id))
                                   .Where(acupoint => acupoint != null).ToList();

            // A fresh UserVO each call, so the totals never carry over from the previously shown
            // set.
            star = new UserVO();
            foreach (var acupointVO in acupoints)
            {

                star.hp += acupointVO.hp;
                star.mp += acupointVO.mp;
                star.attack += acupointVO.attack;
                star.armor += acupointVO.armor;
                star.hit += acupointVO.hit;
                star.dodge += acupointVO.dodge;
                star.crit += acupointVO.crit;
                star.uncrit += acupointVO.uncrit;
            }
        }

        /// <summary>
        /// Shows the current star totals in a dialog, with negative values shown as 0. Localized
        /// names are the keys, so each of the eight names must be distinct or Dictionary.Add
        /// throws.
        /// </summary>
        public void ShowStarTipsMsg()
        {
            Dictionary<string, int> dic = new Dictionary<string, int>();
            dic.Add(Singleton<LanguageSystem>.Instance.getText("common", "hp"), star.hp > 0 ? star.hp : 0);
            dic.Add(Singleton<LanguageSystem>.Instance.getText("common", "mp"), star.mp > 0 ? star.mp : 0);
            dic.Add(Singleton<LanguageSystem>.Instance.getText("common", "attack"), star.attack > 0 ? star.attack : 0);
            dic.Add(Singleton<LanguageSystem>.Instance.getText("common", "armor"), star.armor > 0 ? star.armor : 0);
            dic.Add(Singleton<LanguageSystem>.Instance.getText("common", "hit"), star.hit > 0 ? star.hit : 0);
            dic.Add(Singleton<LanguageSystem>.Instance.getText("common", "dodge"), star.dodge > 0 ? star.dodge : 0);
            dic.Add(Singleton<LanguageSystem>.Instance.getText("common", "crit"), star.crit > 0 ? star.crit : 0);
            dic.Add(Singleton<LanguageSystem>.Instance.getText("common", "uncrit"), star.uncrit > 0 ? star.uncrit : 0);
            DialogSystem.Instance.ShowStartTipsDialog(dic, 500);
        }

        /// <summary>
        /// Shows or hides the arrows based on the displayed set. Set 1 has no left arrow, and a set
        /// whose next_id is 0 has no right arrow. Each arrow then moves _currentMeridian by one, so
        /// set sids are expected to be consecutive.
        /// </summary>
        void SetButton()
        {
            if (_currentMeridian == 1)
            {
                LeftBtn.gameObject.SetActive(false);
            }
            else
            {
                LeftBtn.gameObject.SetActive(true);
            }

            if (Singleton<StaticHttpData>.Instance.GetMeridiansBySid(_currentMeridian).next_id == 0)
            {
                RightBtn.gameObject.SetActive(false);
            }
            else
            {
                RightBtn.gameObject.SetActive(true);
            }
            // Listeners are rebound on every redraw, since ShowMeridians calls this each time.
            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(() =>
            {
                // Sets the side flag before the redraw, because CreatePoint reads _fromLeft.
                _fromLeft = false;
                _currentMeridian--;
                ShowMeridians(_currentMeridian);
            });

            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(() =>
            {
                _fromLeft = true;
                _currentMeridian++;
                ShowMeridians(_currentMeridian);
            });
        }

        /// <summary>
        /// Redraws one set from its sid. It updates the arrows, loads the title and name sprites
        /// named after the sid, and writes the bonus text. It then parses the set's
        /// semicolon-separated point list, dropping unknown sids, and rebuilds the points and
        /// lines.
        /// </summary>
        void ShowMeridians(int merisid, bool showEffect = true)
        {
            SetButton();

            string path2 = ResourceManager.GetPath(false, true, "Regulating/zi_" + merisid);
            TopItem.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path2);

            string path3 = ResourceManager.GetPath(false, true, "Regulating/name_" + merisid);
            TopInfo.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path3);

            SetStarTopInfo(Singleton<StaticHttpData>.Instance.GetMeridiansBySid(merisid).attribute);

            var acupointStrArr = Singleton<StaticHttpData>.Instance.GetMeridiansBySid(merisid).acupoint_id.Split(';');

            var acupoints = acupointStrArr.Select(id => Singleton<StaticHttpData>.Instance.GetAcupointBySid(int.Parse(id)))
                                   .Where(acupoint => acupoint != null).ToList();

            CreatePoint(merisid, acupoints, showEffect);
        }

        /// <summary>
        /// Expects "key;value", for example "attack;5", which becomes the localized attack name
        /// plus "+5%". An unknown key leaves the name empty. A string with no ';' makes att[1]
        /// throw.
        /// </summary>
        void SetStarTopInfo(string attribute)
        {
            string[] att = attribute.Split(';');

            string attributeName = string.Empty;
            switch (att[0])
            {
                case "hp":
                    attributeName = Singleton<LanguageSystem>.Instance.getText("common", "hp");
                    break;
                case "mp":
                    attributeName = Singleton<LanguageSystem>.Instance.getText("common", "mp");
                    break;
                case "attack":
                    attributeName = Singleton<LanguageSystem>.Instance.getText("common", "attack");
                    break;
                case "armor":
                    attributeName = Singleton<LanguageSystem>.Instance.getText("common", "armor");
                    break;
                case "hit":
                    attributeName = Singleton<LanguageSystem>.Instance.getText("common", "hit");
                    break;
                case "dodge":
                    attributeName = Singleton<LanguageSystem>.Instance.getText("common", "dodge");
                    break;
                case "crit":
                    attributeName = Singleton<LanguageSystem>.Instance.getText("common", "crit");
                    break;
                case "uncrit":
                    attributeName = Singleton<LanguageSystem>.Instance.getText("common", "uncrit");
                    break;
            }
            TopInfo.transform.Find("detail").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("RegulatingDetai", "attrinfo") + "\n" + attributeName + "+" + att[1] + "%";
        }

        /// <summary>
        /// Fills an item slot with its icon, a count such as "x1", and a quality frame. An icon
        /// value of "0" falls back to icon/item_1.
        /// </summary>
        void SetStroneInfo(GameObject IconGO, ItemVO Info, int num)
        {
            Image icon = IconGO.transform.Find("Image").GetComponent<Image>();
            if (Info.icon == "0")
            {
                icon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                icon.overrideSprite = Resources.Load("icon/" + Info.icon, typeof(Sprite)) as Sprite;
            }
            // Native size plus centred anchors keep icons of different sizes centred in the slot.
            icon.SetNativeSize();
            icon.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            icon.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
            Text LvObj = IconGO.transform.Find("Level").GetComponent<Text>();
            LvObj.text = string.Format("x{0}",num);

            // The slot is reused, so any effect from a previous quality is destroyed before a new
            // one may be configured.
            UIUVEffectItem uiUVEffect = IconGO.GetComponent<UIUVEffectItem>();
            if (uiUVEffect != null)
            {
                uiUVEffect.DestoryEffect();
            }
            else
            {
                uiUVEffect = IconGO.AddComponent<UIUVEffectItem>();
            }
            // Qualities 0 to 2 only swap the frame, and 3 to 5 also start an animated effect. Any
            // other value leaves the previous frame in place.
            switch (Info.quality)
            {
                case 0: //白
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1: //绿色
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2: //蓝色底
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3://紫色底
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    uiUVEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 4://橙色底格式
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    uiUVEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 5://红色底格式
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    uiUVEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1.0f, 1.0f, 1.0f), 25, 14, true, false);
                    break;
            }
        }

        /// <summary>
        /// Clears the old points and lines, then instantiates the layout prefab for this set. Child
        /// i of the prefab is bound to acupoints[i], so the prefab must have at least as many
        /// children, in list order, or GetChild throws.
        /// </summary>
        void CreatePoint(int merisid, List<AcupointVO> acupoints, bool showEffect)
        {

            int directionX = _fromLeft ? 640 : -640;
            GameObject lastAcupoint = null;
            DisplayUtils.DestoryAllChildren(RegulatingPont.transform);
            DisplayUtils.DestoryAllChildren(RegulatingLine.transform);

            GameObject AcupointGo = DisplayUtils.CreateUiToParent("GUI/Stars/Star_" + merisid, RegulatingPont.transform);
            AcupointGo.name = "Star_" + merisid;

            for (int i = 0; i < acupoints.Count; i++)
            {
                GameObject acupointGO = AcupointGo.transform.GetChild(i).gameObject;

                // 0 is the default state, 1 marks an activated point, and 2 marks the next point.
                // The check for 2 comes second, so it wins if both match.
                int acupointState = 0;
                if (_hasRewardSids.Contains(acupoints[i].sid))
                {
                    acupointState = 1;
                }
                if (_nextAcupoint == acupoints[i].sid)
                {
                    acupointState = 2;
                }
                acupointGO.GetComponent<AcupointView>().Init(acupoints[i], acupointState);
                // Renaming the child to its sid is what lets RefreshPanel find it by the path
                // "Star_<set>/<sid>".
                acupointGO.name = acupoints[i].sid.ToString();
                Debug.Log("acupointGO.name=" + acupointGO.name);
                acupointGO.transform.Find("name").GetComponent<Text>().text = acupoints[i].name;

                if (lastAcupoint != null)
                {
                    float distance = Vector3.Distance(lastAcupoint.transform.localPosition, acupointGO.transform.localPosition);
                    var last = lastAcupoint.transform.localPosition;
                    var cur = acupointGO.transform.localPosition;
                    // Rotation in degrees from the slope. Example: last (0,0), cur (100,100) gives
                    // atan(1) = 45, so the angle is -(90-45) = -45. When x is equal, float
                    // division gives infinity, and an upward step then yields atan = 90 and an
                    // angle of 0.
                    float angle = (float)(-(90 - Math.Atan((cur.y - last.y) / (cur.x - last.x)) * 180 / Math.PI));

                    GameObject line = DisplayUtils.CreateUiToParent("GUI/Martial/Regulating/Line", RegulatingLine.transform);
                    line.GetComponent<RectTransform>().sizeDelta = new Vector2(10, distance);
                    line.transform.localEulerAngles = new Vector3(0, 0, angle);
                    // The line is placed at the endpoint with the larger x. When x is tied, it
                    // goes at the current point.
                    if(last.x > cur.x)
                    {
                      line.transform.localPosition = new Vector3(last.x,last.y);
                    }
                    else {
                      line.transform.localPosition = new Vector3(cur.x,cur.y);
                    }
                }
                lastAcupoint = acupointGO;

            }
        }

        /// <summary>
        /// Runs after a successful activation, once the success effect ends. It marks the point
        /// done and moves the chain forward.
        /// </summary>
        void RefreshPanel()
        {
            _hasRewardSids.Add(_nextAcupoint);

            var PointGOStr = "Star_" + _currentMeridian;
            Debug.Log("xiayigeshiduoshao a " + _nextAcupoint);
            // If the player browsed to another set during the request, the activated point is not
            // on screen. The view returns to the set that holds it before the point is marked.
            if (RegulatingPont.transform.Find(PointGOStr + "/" + _nextAcupoint) == null)
            {
                _currentMeridian = _nowMeridians.sid;
                ShowMeridians(_nowMeridians.sid, false);
            }
            RegulatingPont.transform.Find("Star_" + _currentMeridian + "/" + _nextAcupoint).GetComponent<AcupointView>().SetState(1);
            //有没有下个xue
            int nextId = Singleton<StaticHttpData>.Instance.GetAcupointBySid(_nextAcupoint).next_id;
            // A next sid in a higher thousand block means the chain has crossed into a new set.
            // Example: 1005 leading to 2001 gives 2 > 1, so set 2 is opened. CreatePoint then
            // gives 2001 state 2 by itself.
            if (nextId / 1000 > _nextAcupoint / 1000)
            {
                _nextAcupoint = nextId;
                _nowMeridians = Singleton<StaticHttpData>.Instance.GetMeridiansBySid(_nextAcupoint / 1000);
                _currentMeridian = _nowMeridians.sid;
                ShowMeridians(_nowMeridians.sid);
            }
            else
            {
                // Within the same set only the next point is updated. A next id of 0 marks
                // nothing, and SetPrice then shows the "all" text.
                _nextAcupoint = nextId;
                if (_nextAcupoint != 0)
                {
                    RegulatingPont.transform.Find("Star_" + _currentMeridian + "/" + _nextAcupoint).GetComponent<AcupointView>().SetState(2);
                }
            }
            SetPrice();
        }

        /// <summary>
        /// Chooses one of three bottom displays. With no next point it shows the "all" text. When
        /// the player's level is below the next point's unlock level it shows the "level" text.
        /// Otherwise it shows the cost details through GetInfoText.
        /// </summary>
        void SetPrice()
        {
            transform.Find("BottomInfo/GameObject/price").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("MartialDetail", "xhtq");
            AcupointVO acupointInfo = null;
            if (_nextAcupoint != 0)
            {
                acupointInfo = Singleton<StaticHttpData>.Instance.GetAcupointBySid(_nextAcupoint);


                if (Singleton<UserModel>.Instance.Level >= acupointInfo.unlock)
                {
                    CurrentInfoGO.gameObject.SetActive(true);
                    All.gameObject.SetActive(false);
                    if (acupointInfo != null)
                    {
                        CurrentInfoGO.gameObject.SetActive(true);
                        GetInfoText(acupointInfo);
                    }
                    else
                    {
                        CurrentInfoGO.gameObject.SetActive(false);
                    }
                }
                else
                {
                    CurrentInfoGO.gameObject.SetActive(false);
                    All.gameObject.SetActive(true);
                    All.GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("RegulatingDetai", "level");
                }
            }
            else
            {
                CurrentInfoGO.gameObject.SetActive(false);
                All.gameObject.SetActive(true);
                All.GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("RegulatingDetai", "all");
            }
        }

        /// <summary>
        /// Refreshes the power score for the displayed set and fills in the cost panel: item 30008
        /// x1 as material, cop_num as price, and the success chance.
        /// </summary>
        void GetInfoText(AcupointVO _acupointInfo)
        {
            GetStarvO(_currentMeridian);
            MilitaryPower.text = ((int)(star.hp * 0.3f +
                                  star.mp + star.attack * 15 +
                                  star.armor * 15 + star.hit +
                                  star.dodge * 10 + star.crit * 2 +
                                  star.uncrit)).ToString();

            SetStroneInfo(Strone, Singleton<StaticHttpData>.Instance.GetItem(30008), 1);
            CurrentInfoGO.transform.Find("price/priceText").GetComponent<Text>().text = _acupointInfo.cop_num.ToString();

            // With at least one item 30008 the count is green and auto-buy stays usable. Otherwise
            // it is red, and auto-buy is switched off and locked.
            int curNum = Singleton<PackageModel>.Instance.GetItemNumById(30008);
            string color;
            if (curNum >= 1)
            {
                Toggle_AutoBuy.interactable = true;
                color = "#57F10B";
            }
            else
            {
                Toggle_AutoBuy.isOn = false;
                Toggle_AutoBuy.interactable = false;
                color = "#E41401";
            }
            CurrentInfoGO.transform.Find("material/materialText").GetComponent<Text>().text = string.Format("{0}\t<color={1}>{2}/{3}</color>", Singleton<StaticHttpData>.Instance.GetItem(30008).name, color, curNum, 1);

            CurrentInfoGO.transform.Find("Posiility").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("RegulatingDetai", "prob")+_acupointInfo.chance+"%";
        }

        /// <summary>
        /// Builds one "name+value" line for each stat above zero. Substring then drops the trailing
        /// newline, which needs at least one such line to exist.
        /// </summary>
        string getEffectString(AcupointVO _acupointInfo)
        {
            string str = string.Empty;
            if (_acupointInfo.hp > 0)
            {
                str += Singleton<LanguageSystem>.Instance.getText("common", "hp") + "+" + _acupointInfo.hp + "\n";
            }
            if (_acupointInfo.mp > 0)
            {
                str += Singleton<LanguageSystem>.Instance.getText("common", "mp") + "+" + _acupointInfo.mp + "\n";
            }
            if (_acupointInfo.attack > 0)
            {
                str += Singleton<LanguageSystem>.Instance.getText("common", "attack") + "+" + _acupointInfo.attack + "\n";
            }
            if (_acupointInfo.armor > 0)
            {
                str += Singleton<LanguageSystem>.Instance.getText("common", "armor") + "+" + _acupointInfo.armor + "\n";
            }
            if (_acupointInfo.hit > 0)
            {
                str += Singleton<LanguageSystem>.Instance.getText("common", "hit") + "+" + _acupointInfo.hit + "\n";
            }
            if (_acupointInfo.dodge > 0)
            {
                str += Singleton<LanguageSystem>.Instance.getText("common", "dodge") + "+" + _acupointInfo.dodge + "\n";
            }
            if (_acupointInfo.crit > 0)
            {
                str += Singleton<LanguageSystem>.Instance.getText("common", "crit") + "+" + _acupointInfo.crit + "\n";
            }
            if (_acupointInfo.uncrit > 0)
            {
                str += Singleton<LanguageSystem>.Instance.getText("common", "uncrit") + "+" + _acupointInfo.uncrit + "\n";
            }
            return str.Substring(0, str.Length - 1);
        }

        /// <summary>
        /// Checks level and then gold locally, so a request that would surely be refused is never
        /// sent. Too little gold offers a shortcut to the gold shop.
        /// </summary>
        void LvUpBtn()
        {
            var info = Singleton<StaticHttpData>.Instance.GetAcupointBySid(_nextAcupoint);
            if (Singleton<UserModel>.Instance.Level < info.unlock)
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("RegulatingDetai", "zzmq"), null, null);
                return;
            }
            if (Singleton<UserModel>.Instance.Gold < info.cop_num)
            {
                DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getText("RegulatingDetai", "dscj"), Singleton<LanguageSystem>.Instance.getText("RegulatingDetai", "jbbz"), () => {
                    ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.BuyGold);
                });
                return;
            }

            int isAutoBuy = Toggle_AutoBuy.isOn ? 1 : 0;
            WWWForm form = new WWWForm();
            form.AddField("sid", _nextAcupoint);
            // The isPay field is sent only when auto-buy is on, so it is absent from the form
            // rather than sent as 0.
            if (isAutoBuy == 1)
            {
                form.AddField("isPay", isAutoBuy);
            }
            HTTP.JsonAct("?act=Acupoint.charge", form, (GameResponse ret) =>
            {
                // The inventory is updated first, so the item count read below already reflects
                // what the server used.
                if (ret.data["packageChange"] != null)
                {
                    var packageVO = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packageVO);
                }
                // A flag of 1 means success. RefreshPanel then runs only after the success effect
                // is destroyed. On failure, the set with the next point is redrawn with no state
                // change.
                if ((int)ret.data["flag"] == 1)
                {
                    CreateEffect("VFX/u_jhc", MartialController.Instance.View.gameObject, () => { RefreshPanel(); });
                }
                else
                {
                    CreateEffect("VFX/u_jhs", MartialController.Instance.View.gameObject, () => ShowMeridians(_nowMeridians.sid, false));
                }
                // The material line updates right away, before the effect's callback runs.
                int curNum = Singleton<PackageModel>.Instance.GetItemNumById(30008);
                string color;
                if (curNum >= 1)
                {
                    Toggle_AutoBuy.interactable = true;
                    color = "#57F10B";
                }
                else
                {
                    Toggle_AutoBuy.isOn = false;
                    Toggle_AutoBuy.interactable = false;
                    color = "#E41401";
                }
                CurrentInfoGO.transform.Find("material/materialText").GetComponent<Text>().text = string.Format("{0}\t<color={1}>{2}/{3}</color>", Singleton<StaticHttpData>.Instance.GetItem(30008).name, color, curNum, 1);


                // Updates the notice markers on the panel button and the main HUD button after the
                // change.
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Martial_RegulatingBtn.ToString(), MartialController.Instance.ValidateShowRegulating(null));
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_MartialBtn.ToString(), MartialController.Instance.ValidateShowHUDSkill(null));
            }, true, false);
        }

        /// <summary>
        /// Keeps at most one effect. A running effect is destroyed first, which also fires its
        /// pending callback right away. The new effect is centred under the parent and removed
        /// after its particle duration, and only then is CallBack run.
        /// </summary>
        public void CreateEffect(string VFXPath, GameObject parent, Action CallBack = null)
        {
            if (isShowEffect)
            {
                DestoryEffect();
            }
            isShowEffect = true;
            UnityEngine.Object prefab = Resources.Load(VFXPath);
            UIEffect = UnityEngine.Object.Instantiate(prefab) as GameObject;
            EffectCallBack = CallBack;
            if (parent != null)
            {
                UIEffect.transform.SetParent(parent.transform);
            }
            UIEffect.transform.localScale = Vector3.one;
            UIEffect.transform.localPosition = Vector3.zero;
            UIEffect.transform.localEulerAngles = Vector3.zero;
            // The particle duration decides how long the effect lasts and when the callback fires.
            // The prefab must have a ParticleSystem on its root.
            float tiem = UIEffect.GetComponent<ParticleSystem>().duration;
            Galletor.Hunter.M6Main.Instance.DelayExecute(tiem, () =>
            {
                if (UIEffect == null)
                {
                    return;
                }
                DestoryEffect();
            });
        }

        /// <summary>
        /// Destroys the effect and runs its stored callback once, then clears it so it cannot run a
        /// second time.
        /// </summary>
        public void DestoryEffect()
        {
            UnityEngine.Object.Destroy(UIEffect);
            UIEffect = null;
            isShowEffect = false;
            if (EffectCallBack != null)
            {
                EffectCallBack.Invoke();
            }
            EffectCallBack = null;
        }

        bool isShowEffect = false;
        GameObject UIEffect;
        Action EffectCallBack;
        /// <summary>
        /// Closing or hiding the panel still fires any pending callback, so RefreshPanel runs even
        /// if the effect is cut short.
        /// </summary>
        protected void OnDisable()
        {
            DestoryEffect();
        }
    }
}

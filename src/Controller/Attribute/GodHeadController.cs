/*
 * Drives the god head detail screen. It keeps the god head record being shown, draws it through
 * the bound view, and sends star-up, unblocking and quality-up requests. Each response applies any
 * package change, replaces the record and redraws the view. Auto advance is a loop: RequestAdvance
 * sends one star-up, and its response schedules the next call after 0.3 seconds while
 * IsAutoAdvance stays true, so any path that clears the flag ends the loop. ParseGodHead and
 * ParseGodHeadList turn server JSON into records, and the other helpers build rich-text labels,
 * model paths and slot changes from the record and the static config tables.
 */
#region using

using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model;
using Galletor.Hunter.Controller;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View;
using Galletor.Hunter.View.Package;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Map;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.UI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Model.Package;


#endregion using

namespace Galletor.Hunter.Controller.Attribute
{
    public class GodHeadController : BasicSceneController<GodHeadView>
    {
        /// <summary>
        /// Shared instance returned by Instance, created once by the static initializer.
        /// </summary>
        private static readonly GodHeadController mInstance = new GodHeadController();
        /// <summary>
        /// Record on screen. Init and each server response replace it as a whole. The request and
        /// text methods read it directly, not through the GodHead fallback, so Init must have run
        /// before them.
        /// </summary>
        private GodHeadVO _godHead;
        private int _fightGodHead;

        public GodHeadController()
        {
        }

        /// <summary>
        /// Read by the star-up and quality-up response callbacks: while it is true they schedule
        /// another RequestAdvance, so clearing it stops the loop once the current request returns.
        /// </summary>
        public bool IsAutoAdvance { get; private set; }

        public int fightGodHead
        {
            get { return _fightGodHead; }
            set { _fightGodHead = value; }
        }

        /// <summary>
        /// Does not return null: with no stored record it returns a new empty GodHeadVO, which is
        /// not saved, so changes made through it on that path are not kept.
        /// </summary>
        public GodHeadVO GodHead
        {
            get
            {
                if (_godHead == null)
                {
                    return new GodHeadVO();
                }
                else
                {
                    return _godHead;
                }
            }
            set
            {
                _godHead = value;
            }
        }

        /// <summary>
        /// Sets the HUD to the Bottom state with no top buttons, stores the record for later
        /// requests and draws it.
        /// </summary>
        public void Init(GodHeadVO godHead)
        {
            HUDController.Instance.SetHudState(HUDViewState.Bottom, HUDViewTopsButtonState.None);
            _godHead = godHead;
            View.ShowGodHead(godHead);
        }

        #region Overrides of MonoViewController

        /// <summary>
        /// Wires the five view buttons. Btn_StarUp runs a single star-up, Btn_Advance sends the
        /// unblocking request, and the two auto buttons start and stop the advance loop.
        /// </summary>
        protected override void OnBind(GodHeadView view)
        {
            base.OnBind(view);
            View.Btn_Return.onClick.AddListener(OnReturnClick);
            View.Btn_StarUp.onClick.AddListener(OnAdvanceClick);
            View.Btn_Advance.onClick.AddListener(OnJingJieClick);
            View.Btn_AutoAdvance.onClick.AddListener(OnAutoAdvanceClick);
            View.Btn_StopAutoAdvance.onClick.AddListener(StopAutoAdvance);
        }

        #endregion Overrides of MonoViewController

        private void OnReturnClick()
        {
            AttributeController.Instance.Show(ArtifactType.godhead);
        }

        /// <summary>
        /// A manual star-up clears the flag first, so its response does not start the loop.
        /// </summary>
        private void OnAdvanceClick()
        {
            IsAutoAdvance = false;
            RequestAdvance();
        }

        /// <summary>
        /// Sends the unblocking request for the current god head. The response applies any package
        /// change, then rebuilds the record from its godhead entry and redraws it.
        /// </summary>
        private void OnJingJieClick()
        {
            WWWForm param = new WWWForm();
            param.AddField("ini_id", _godHead.godHood.ini_id);
            HTTP.JsonAct("?act=Godhead.unblocking", param, delegate(GameResponse ret)
                                                                {
                                                                    if (ret.Data.Contains("packageChange"))
                                                                    {
                                                                        PackageChangeVO packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                                                                        Singleton<PackageModel>.Instance.ModifyPackage(packageChange);
                                                                    }
                                                                    _godHead = ParseGodHead(ret.data["godhead"]);
                                                                    View.ShowGodHead(_godHead);
                                                                }, true);
        }

        /// <summary>
        /// The flag is set before the first request, so that request's response keeps chaining
        /// further star-ups.
        /// </summary>
        private void OnAutoAdvanceClick()
        {
            IsAutoAdvance = true;
            RequestAdvance();
        }

        /// <summary>
        /// Builds one record per configured god head, in config order, and then fills in server
        /// data. Each key of the server object is an ini_id as text and fills the first entry with
        /// that id. Example: config ids 101 and 102 with server key "102" give 101 at lv 0 with no
        /// stats and 102 with the server values. Server keys that match no config entry are
        /// dropped.
        /// </summary>
        public GodHeadVO[] ParseGodHeadList(JsonData jsonData)
        {
            Dictionary<string, JsonData> dict = jsonData.asDict();
            List<GodHeadConfVO> confvoList = Singleton<StaticHttpData>.Instance.GetGodHeadList();
            GodHeadVO[] godHeadArr = new GodHeadVO[confvoList.Count];

            for(int i = 0 ;i<godHeadArr.Length;i++)
            {
                godHeadArr[i] = new GodHeadVO();
            }
            for (int i = 0; i < confvoList.Count; i++)
            {
                // Creates the info object only when the new record does not already have one.
                if (godHeadArr[i].godHood == null)
                {
                    godHeadArr[i].godHood = new GodHeadInfo();
                }
                godHeadArr[i].godHood.lv = 0;
                godHeadArr[i].godHood.ini_id = confvoList[i].ini_id;
            }
            foreach (KeyValuePair<string, JsonData> kv in dict)
            {
                // Linear search for each server key; the break at the end stops at the first entry
                // with a matching id.
                for (int i = 0; i < godHeadArr.Length; i++)
                {
                    if(godHeadArr[i].godHood.ini_id== int.Parse(kv.Key))
                    {
                        // Each numeric field is read as its JSON text and parsed, so it must be
                        // present as a JSON number for int.Parse to accept it.
                        godHeadArr[i].godHood.lv = int.Parse(kv.Value["lv"].ToJson());
                        godHeadArr[i].godHood.star = int.Parse(kv.Value["currentStar"].ToJson());
                        godHeadArr[i].godHood.armor = int.Parse(kv.Value["armor"].ToJson());
                        godHeadArr[i].godHood.attack = int.Parse(kv.Value["attack"].ToJson());
                        godHeadArr[i].godHood.crit = int.Parse(kv.Value["crit"].ToJson());
                        godHeadArr[i].godHood.dodge = int.Parse(kv.Value["dodge"].ToJson());
                        godHeadArr[i].godHood.hit = int.Parse(kv.Value["hit"].ToJson());
                        godHeadArr[i].godHood.hp = int.Parse(kv.Value["hp"].ToJson());
                        godHeadArr[i].godHood.mp = int.Parse(kv.Value["mp"].ToJson());
                        godHeadArr[i].godHood.quality = int.Parse(kv.Value["quality"].ToJson());
                        godHeadArr[i].godHood.battle = int.Parse(kv.Value["battle"].ToJson());
                        //装备
                        godHeadArr[i].godHood.ItemStr = kv.Value["itemIdStr"].ToString();


                        godHeadArr[i].godHood.exp = int.Parse(kv.Value["starExp"].ToJson());
                        godHeadArr[i].godHood.maxstar = int.Parse(kv.Value["maxStar"].ToJson());
                        // A null skill id is stored as 0, which GetGodHeadSkillText treats as "use
                        // the quality table".
                        if (kv.Value["skill1_id"] != null)
                        {
                            godHeadArr[i].godHood.skill1 = int.Parse(kv.Value["skill1_id"].ToJson());
                        }
                        else
                        {
                            godHeadArr[i].godHood.skill1 = 0;
                        }
                        if (kv.Value["skill2_id"] != null)
                        {
                            godHeadArr[i].godHood.skill2 = int.Parse(kv.Value["skill2_id"].ToJson());
                        }
                        else
                        {
                            godHeadArr[i].godHood.skill2 = 0;
                        }
                        // Equipment is mapped only when the object has members; otherwise equip
                        // keeps whatever a new GodHeadVO holds.
                        if (kv.Value["equip"].Count != 0)
                        {
                            godHeadArr[i].equip = kv.Value["equip"].GetType<GodHeadVO.GodHeadEquips>();
                        }

                        // Fixed values for every parsed entry, whatever the server sent.
                        godHeadArr[i].godHood.deblockct = 1;
                        godHeadArr[i].godHood.ttl = -1;
                        break;
                    }
                }
            }
            return godHeadArr;
        }

        /// <summary>
        /// Same field mapping as ParseGodHeadList, for one server godhead object that carries its
        /// own ini_id. Every response handler in this file uses it, and every stat key must be
        /// present as a number.
        /// </summary>
        public GodHeadVO ParseGodHead(JsonData jsonData)
        {
            Dictionary<string, JsonData> dict = jsonData.asDict();
            GodHeadVO godHead = new GodHeadVO();
            godHead.godHood = new GodHeadInfo();
            godHead.godHood.ini_id = int.Parse(jsonData["ini_id"].ToJson());
            godHead.godHood.lv = int.Parse(jsonData["lv"].ToJson());
            godHead.godHood.star = int.Parse(jsonData["currentStar"].ToJson());
            godHead.godHood.armor = int.Parse(jsonData["armor"].ToJson());
            godHead.godHood.attack = int.Parse(jsonData["attack"].ToJson());
            godHead.godHood.crit = int.Parse(jsonData["crit"].ToJson());
            godHead.godHood.dodge = int.Parse(jsonData["dodge"].ToJson());
            godHead.godHood.hit = int.Parse(jsonData["hit"].ToJson());
            godHead.godHood.hp = int.Parse(jsonData["hp"].ToJson());
            godHead.godHood.mp = int.Parse(jsonData["mp"].ToJson());
            godHead.godHood.quality = int.Parse(jsonData["quality"].ToJson());
            godHead.godHood.battle = int.Parse(jsonData["battle"].ToJson());
            //装备
            godHead.godHood.ItemStr = jsonData["itemIdStr"].ToString();


            godHead.godHood.exp = int.Parse(jsonData["starExp"].ToJson());
            godHead.godHood.maxstar = int.Parse(jsonData["maxStar"].ToJson());
            if (jsonData["skill1_id"] != null)
            {
                godHead.godHood.skill1 = int.Parse(jsonData["skill1_id"].ToJson());
            }
            else
            {
                godHead.godHood.skill1 = 0;
            }
            if (jsonData["skill2_id"] != null)
            {
                godHead.godHood.skill2 = int.Parse(jsonData["skill2_id"].ToJson());
            }
            else
            {
                godHead.godHood.skill2 = 0;
            }
            if(jsonData["equip"].Count!=0)
            {
                godHead.equip = jsonData["equip"].GetType<GodHeadVO.GodHeadEquips>();
            }
           
            godHead.godHood.deblockct = 1;
            godHead.godHood.ttl = -1;
            return godHead;
        }
        public void StopAutoAdvance()
        {
            IsAutoAdvance = false;
        }
        /// <summary>
        /// One star-up attempt and also the body of the auto-advance loop. It looks up the config
        /// for the next star (current star + 1 at the current lv). If there is none, the top star
        /// has been reached: a dialog is shown, no request is sent and no further call is
        /// scheduled.
        /// </summary>
        private void RequestAdvance()
        {
            // With auto-buy on, the local item check below is skipped and isPay=1 is sent.
            int isPayment = View.Toggle_AutoBuy.isOn ? 1 : 0;
            GodHeadStar star = Singleton<StaticHttpData>.Instance.GetGodHeadStarByIniId(_godHead.godHood.ini_id, _godHead.godHood.lv, _godHead.godHood.star + 1);
            if (star == null)
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("GodHeadView", "fullstar"), null, null);
                return;
            }
            if (isPayment == 0)
            {
                // Counts owned items against the tier's cost. Example: star.num 5 with 3 owned
                // opens the buy dialog for 2, puts the auto buttons back in their idle state and
                // clears the flag, which ends any loop.
                int itemNum = Singleton<PackageModel>.Instance.GetItemNumById(star.item_id, true);
                if (itemNum < star.num)
                {
                    DialogSystem.Instance.ShowAttrBuyItemDialog(star.item_id, star.num - itemNum, null);
                    View.Btn_AutoAdvance.gameObject.SetActive(true);
                    View.Btn_StopAutoAdvance.gameObject.SetActive(false);
                    StopAutoAdvance();
                    return;
                }
            }
            WWWForm param = new WWWForm();
            param.AddField("isPay", isPayment);
            param.AddField("ini_id", _godHead.godHood.ini_id);
            // The callback captures star from this call, so the completion check compares against
            // the tier that was requested.
            HTTP.JsonAct("?act=Godhead.starLevelUp", param, delegate(GameResponse ret)
                                                                 {
                                                                     if (ret.Data.Contains("packageChange"))
                                                                     {
                                                                         PackageChangeVO packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                                                                         Singleton<PackageModel>.Instance.ModifyPackage(packageChange);
                                                                     }
                                                                     Debug.Log("升星:ret.data=" + ret.data.ToJson());
                                                                     _godHead = ParseGodHead(ret.data["godhead"]);
                                                                     // Stops the loop when the returned exp equals the
                                                                     // tier's star_exp or the star reaches 10. Otherwise
                                                                     // the view is also refreshed with
                                                                     // UpdateGodHead(true).
                                                                     if (_godHead.godHood.exp == star.star_exp || _godHead.godHood.star==10)
                                                                     { 
                                                                         View.ShowGodHead(_godHead);
                                                                         StopAutoAdvance();
                                                                     }
                                                                     else
                                                                     {
                                                                         View.ShowGodHead(_godHead);
                                                                         View.UpdateGodHead(true);
                                                                     }
                                                                     // The branch above may have cleared the flag. Only a
                                                                     // flag that is still set schedules the next attempt,
                                                                     // 0.3 seconds later through M6Main.
                                                                     if (IsAutoAdvance)
                                                                     {
                                                                         M6Main.Instance.DelayExecute(0.3f, RequestAdvance);
                                                                     }
                                                                 }, true, true);
        }

        /// <summary>
        /// Sends the quality-up request. The caller's callback runs after the record has been
        /// replaced and before the loop may continue, so it sees the new quality. The callback must
        /// not be null.
        /// </summary>
        public void GodHeadAdvance(Action callback)
        {
            WWWForm param = new WWWForm();
            param.AddField("ini_id", _godHead.godHood.ini_id);
            Debug.Log("GodHeadAdvance _godHead.id=" + _godHead.godHood.ini_id);
            HTTP.JsonAct("?act=Godhead.qualityUp", param, delegate(GameResponse ret)
                                                          {
                                                              Debug.Log("GodHeadAdvance ret.data=" + ret.data.ToJson());
                                                              if (ret.Data.Contains("packageChange"))
                                                              {
                                                                  PackageChangeVO packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                                                                  Singleton<PackageModel>.Instance.ModifyPackage(packageChange);
                                                              }
                                                              _godHead = ParseGodHead(ret.data["godhead"]);
                                                              callback();
                                                              if (IsAutoAdvance)
                                                              {
                                                                  M6Main.Instance.DelayExecute(0.3f, RequestAdvance);
                                                              }
                                                          }, true);
        }

        /// <summary>
        /// Collects the items listed in ItemStr that are in the package and whose slot is still
        /// empty, then asks AttributeController to equip them all on this god head in one call.
        /// Each semicolon-separated part must parse as an int.
        /// </summary>
        public void OneKeyEquip()
        {
            string[] sep = new string[] { ";" };
            string[] strs = GodHead.godHood.ItemStr.Split(sep, StringSplitOptions.None);
            List<PackageInfoVO> packages = new List<PackageInfoVO>();
            for (int i = 0; i < strs.Length; i++)
            {
                int nItemId = int.Parse(strs[i]);
                PackageInfoVO pkg = Singleton<PackageModel>.Instance.GetItemByItemId(nItemId);
                ItemVO itemInfo = Singleton<StaticHttpData>.Instance.GetItem(nItemId);
                Debug.Log("OneKeyEquip nItemId=" + nItemId+",ini_id="+GodHead.godHood.ini_id);
                //已经装备了就不要再装备了
                bool hasEquip = false;
                // Slot check by sub_type, using the same mapping as SetGodHeadEquip: 1 weapon, 2
                // ring, 3 necklace, 4 helmet, 5 clothe, 6 shoe. Items with another sub_type, or
                // with no static info, skip this check.
                if (itemInfo != null)
                {
                    int subtype = itemInfo.sub_type;
                    switch (subtype)
                    {
                        case 1://weapon
                            if (GodHead.equip.weapon != null)
                            {
                                hasEquip = true;
                            }
                            break;
                        case 4://helmet
                            if (GodHead.equip.helmet != null)
                            {
                                hasEquip = true;
                            }
                            break;
                        case 5://clothe
                            if (GodHead.equip.clothe != null)
                            {
                                hasEquip = true;
                            }
                            break;
                        case 6://shoe
                            if (GodHead.equip.shoe != null)
                            {
                                hasEquip = true;
                            }
                            break;
                        case 2://ring
                            if (GodHead.equip.ring != null)
                            {
                                hasEquip = true;
                            }
                            break;
                        case 3://necklace
                            if (GodHead.equip.necklace != null)
                            {
                                hasEquip = true;
                            }
                            break;
                    }
                    if (hasEquip)
                    {
                        Debug.Log("已经装备了就不要再装备了 nItemId=" + nItemId);
                        continue;
                    }
                }
                // Items the player does not own have no package entry and are left out.
                if (pkg != null)
                {
                    packages.Add(pkg);
                }
            }
            AttributeController.Instance.EquipGodHead(packages.ToArray(), 0, GodHead.godHood.ini_id);
        }

        /// <summary>
        /// Searches qualities from the given one up to 11 and uses the first that has a config row.
        /// It then splits that row's skill1_id or skill2_id (index 0 or 1) on ';' and returns the
        /// first part. Example: quality 3 with rows only at 4 and 8 uses row 4, and a field
        /// "5001;5002" yields 5001.
        /// </summary>
        public int GetGodHeadSkill(int ini_id, int quality, int skillidIndex)
        {
            GodHeadQuality godheadquality = Singleton<StaticHttpData>.Instance.GetGodHeadQualityByIniId(ini_id, quality);
            for (int i = quality; i < 12; i++)
            {
                godheadquality = Singleton<StaticHttpData>.Instance.GetGodHeadQualityByIniId(ini_id, i);
                if (godheadquality != null)
                {
                    break;
                }
            }
            string strSkill = string.Empty;
            if (skillidIndex == 0)
            {
                strSkill = godheadquality.skill1_id;
            }
            if (skillidIndex == 1)
            {
                strSkill = godheadquality.skill2_id;
            }
            string[] strs = strSkill.Split(';');
            int id = int.Parse(strs[0]);
            return id;
        }

        /// <summary>
        /// Builds the rich-text block for one skill slot. A positive skillID is the slot's own
        /// skill and gets the highlight color with the Evoluation2 text. Zero or less looks the
        /// skill up by quality and keeps the grey default color with the Evoluation1 text.
        /// </summary>
        public string GetGodHeadSkillText(int ini_id, int quality, int skillID, int skillidIndex)
        {
            string temp = string.Empty;
            int id = 0;
            bool hasEvolution = false;
            string strColor = "#808080";
            string strEvolution = string.Empty;
            if (skillID > 0)
            {
                id = skillID;
                hasEvolution = true;
                strColor = "#00ff00";
                strEvolution = Singleton<LanguageSystem>.Instance.getText("GodHeadView", "Evoluation2");
            }
            else
            {
                id = GodHeadController.Instance.GetGodHeadSkill(ini_id, quality, skillidIndex);
                strEvolution = Singleton<LanguageSystem>.Instance.getText("GodHeadView", "Evoluation1");
            }

            SkillVO skill = Singleton<StaticHttpData>.Instance.GetSkill(id);
            // Layout: the colored bracketed label and skill name, then the evolution text in a
            // second color, a blank line, then the description prefix and text.
            temp = string.Format(
                                   "<color={0}>【{1}】{2}</color><color=#808080>({3})</color>\n\n<color=#ffffff>{4}{5}</color>",
                                   strColor,
                                   Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "godhood"), skill.name, strEvolution,
                                   Singleton<LanguageSystem>.Instance.getText("MartialDetail", "sm"),
                                   skill.desc
                               );
            return temp;
        }

        /// <summary>
        /// Builds the full attribute panel text from _godHead: the colored name line, a fixed line,
        /// seven stat rows (localized label in the accent color, then the value), and the two skill
        /// blocks separated by blank lines. Tabs pad the columns.
        /// </summary>
        public string GetGodHeadAttrText()
        {
            string text = string.Empty;
            string color = "<color=#ed7d31>";
            text += "\t\t\t\t\t\t" + GetGodHeadTopName(_godHead.godHood.ini_id, _godHead.godHood.quality);
            text += "\n";
            text += "\t\t\t\t\t\t神格属性永久生效\n";
            text += "\t\t\t" + color + Singleton<LanguageSystem>.Instance.getText("common", "hp") + "</color>\t\t\t\t\t\t";
            text += _godHead.godHood.hp + "\n";
            text += "\t\t\t" + color + Singleton<LanguageSystem>.Instance.getText("common", "attack") + "</color>\t\t\t\t\t\t";
            text += _godHead.godHood.attack + "\n";
            text += "\t\t\t" + color + Singleton<LanguageSystem>.Instance.getText("common", "armor") + "</color>\t\t\t\t\t\t";
            text += _godHead.godHood.armor + "\n";
            text += "\t\t\t" + color + Singleton<LanguageSystem>.Instance.getText("common", "hit") + "</color>\t\t\t\t\t\t";
            text += _godHead.godHood.hit + "\n";
            text += "\t\t\t" + color + Singleton<LanguageSystem>.Instance.getText("common", "dodge") + "</color>\t\t\t\t\t\t";
            text += _godHead.godHood.dodge + "\n";
            text += "\t\t\t" + color + Singleton<LanguageSystem>.Instance.getText("common", "crit") + "</color>\t\t\t\t\t\t";
            text += _godHead.godHood.crit + "\n";
            text += "\t\t\t" + color + Singleton<LanguageSystem>.Instance.getText("common", "uncrit") + "</color>\t\t\t\t\t\t";
            text += _godHead.godHood.uncrit + "\n";
            text += "\n";
            text += GetGodHeadSkillText(_godHead.godHood.ini_id, _godHead.godHood.quality, _godHead.godHood.skill1, 0);
            text += "\n";
            text += "\n";
            text += "\n";
            text += GetGodHeadSkillText(_godHead.godHood.ini_id, _godHead.godHood.quality, _godHead.godHood.skill2, 1);
            return text;
        }

        /// <summary>
        /// Colors the name by quality band and shows the step within the band as +n. Example: 2
        /// gives +2 in the first color, 5 gives +1 in the second (5-4), 8 gives no suffix in the
        /// third, and 12 or more gives the last color with no suffix. Quality 0 or below gets no
        /// suffix.
        /// </summary>
        public string GetGodHeadTopName(int ini_id, int quality)
        {
            GodHeadConfVO confvo = Singleton<StaticHttpData>.Instance.GetGodHeadByIniId(ini_id);
            string qualitystar = string.Empty;
            if (quality > 0)
            {
                qualitystar = "+" + quality;
            }
            string color = "#0054ff";
            if (quality >= 4 && quality <= 7)
            {
                color = "#7030A0";
                int lv = quality - 4;
                if (lv > 0)
                {
                    qualitystar = "+" + lv;
                }
                else
                {
                    qualitystar = string.Empty;
                }
            }
            if (quality >= 8 && quality <= 11)
            {
                color = "#ED7D31";
                int lv = quality - 8;
                if (lv > 0)
                {
                    qualitystar = "+" + lv;
                }
                else
                {
                    qualitystar = string.Empty;
                }
            }
            if (quality >= 12)
            {
                color = "#ff0000";
                qualitystar = string.Empty;
            }

            string itemName = string.Format("<color={0}>{1} {2}</color>", color, confvo.name, qualitystar);
            return itemName;
        }

        /// <summary>
        /// Puts the item in the slot that matches its static sub_type; other sub_types change
        /// nothing. It writes through GodHead, so the change is kept only when a record is stored.
        /// </summary>
        public void SetGodHeadEquip(PackageInfoVO item)
        {
            switch (item.ItemVO.sub_type)
            {
                case 1:
                    GodHead.equip.weapon = item;
                    break;
                case 4:
                    GodHead.equip.helmet = item;
                    break;
                case 5:
                    GodHead.equip.clothe = item;
                    break;
                case 6:
                    GodHead.equip.shoe = item;
                    break;
                case 2:
                    GodHead.equip.ring = item;
                    break;
                case 3:
                    GodHead.equip.necklace = item;
                    break;
            }
        }

        /// <summary>
        /// Clears the slot named by pos. The accepted names are the slot field names, and any other
        /// string is ignored.
        /// </summary>
        public void UploadGodHeadEquip(string pos)
        {
            switch (pos)
            {
                case "weapon":
                    GodHead.equip.weapon = null;
                    break;
                case "clothe":
                    GodHead.equip.clothe = null;
                    break;
                case "shoe":
                    GodHead.equip.shoe = null;
                    break;
                case "helmet":
                    GodHead.equip.helmet = null;
                    break;
                case "ring":
                    GodHead.equip.ring = null;
                    break;
                case "necklace":
                    GodHead.equip.necklace = null;
                    break;
            }
        }

        public static GodHeadController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Resolves the model path from the config's model and the god head's level.
        /// </summary>
        public string GetGodHeadModel(GodHeadInfo godhead)
        {
            GodHeadConfVO config = Singleton<StaticHttpData>.Instance.GetGodHeadByIniId(godhead.ini_id);
            string godHeadPath = config.model;
            godHeadPath = GetGodHeadModel(godHeadPath, godhead.lv);
            return godHeadPath;
        }

        /// <summary>
        /// Adds a stage suffix by level: 2 or below unchanged, 3 to 6 adds _2, 7 and up adds _3.
        /// Example: model "gh" at lv 5 becomes "gh_2".
        /// </summary>
        public string GetGodHeadModel(string model, int lv)
        {
            if (lv >= 3 && lv <= 6)
            {
                model += "_2";
            }
            if (lv >= 7)
            {
                model += "_3";
            }
            return model;
        }
    }
}

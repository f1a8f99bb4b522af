/*
 * Drives the equipment reforge panel: it shows an item's reforge total, the material and gold
 * cost, the current attributes as toggle rows and any pending reroll result, and it sends reforge
 * and save requests to the server. ChooseItem stores the part and item, looks up the cost config
 * and calls SetInfo. SetInfo fills the cost rows, rebuilds the toggle rows (setting the shared num
 * and attr), then fills the result column. ClickBtn sends the names of unchecked rows to
 * Equip.reforge and, on reply, updates the item's reforge, pending attributes and inventory before
 * refreshing; ClickSave commits the result through Equip.reforgeSave. Awake must run before all of
 * this because every attribute text indexes the Quality array it builds.
 */
using System;
using Galletor.Hunter.Framework.Common;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Dropdown;
using System.Linq;
using Galletor.Hunter.Model.Vip;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.Campaign;
using Galletor.Hunter.Model.Corps;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Design;
using Galletor.Hunter.Framework.Effect;
using Galletor.Hunter.View.Attribute;
using DG.Tweening;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.Hotspot;
using Galletor.Hunter.Framework.Crypt;
using Galletor.Hunter.Framework.Notification;
using Galletor.Hunter.Framework.Logger;
using Galletor.Hunter.Model.VO.Activity;
using Galletor.Hunter.Model.Config;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.View.Activity;

namespace Galletor.Hunter.View.Forge
{
    /// <summary>
    /// 洗 练 的 V i e w 
    /// </summary>
    public class SophisticationView : MonoBehaviour
    {
        /// <summary>
        /// Shows the diamond cost computed in Changed: the item level multiplied by one more than
        /// the number of checked attribute toggles.
        /// </summary>
        public Text diamond;
        public GameObject NoAfter;
        /// <summary>
        /// Column of rows for the pending reroll result; shown instead of NoAfter whenever the item
        /// carries a new or original attribute set.
        /// </summary>
        public GameObject after;
        /// <summary>
        /// Container whose children are the attribute toggle rows; child index i matches key i in
        /// attr, and each child is renamed to its attribute key so ClickBtn can send those names to
        /// the server.
        /// </summary>
        public GameObject kk;
        public ItemIconView TopItem;
        public Text attackNum;
        public Text attackPlus;
        public Text defenceNum;
        public Text defencePlus;
        public Text marterial;
        public Text marterialNum;
        public Text goldNum;
        public Button SophistBtn;
        public Button SaveBth;
        /// <summary>
        /// When on, the reforge request sends isPay=1 and ClickBtn skips the material count check;
        /// the gold check still applies.
        /// </summary>
        public Toggle Toggle_AutoBuy;
        /// <summary>
        /// Material icon slot filled by SetStroneInfo from the cost config.
        /// </summary>
        public GameObject Strone;
        PowerNumView powerNum;

        private EquipmentPart _choosePart;
        private PackageInfoVO _chooseItem;
        /// <summary>
        /// Cost config looked up by item quality and level in ChooseItem; when null, the cost rows
        /// are left as they are and ClickBtn skips both the material and the gold checks.
        /// </summary>
        private RandomResetVO _randomInfo;
        /// <summary>
        /// Quality suffixes indexed by an attribute's quality value. Because it is static, it is
        /// shared by all instances and rebuilt by each Awake. A quality above 5 throws
        /// IndexOutOfRangeException in every formatting method here.
        /// </summary>
        private static string[] Quality;
        /// <summary>
        /// Kept across items and shown by SetInfo; ChooseItem hides the plus labels, so a delta
        /// left from an earlier item stays hidden until the next reforge reply.
        /// </summary>
        private int plusnum;//服务器返回的洗练增加值
        private int i = 3;
        /// <summary>
        /// Number of attribute rows in use, set by SetBeforeAttrInfo and capped at 4; the toggle
        /// loops, ClickBtn and both result fillers iterate only over the first num children of kk
        /// and after.
        /// </summary>
        private int num;
        /// <summary>
        /// Row index to attribute key for every attribute found, in the fixed order hp, attack,
        /// armor, hit, dodge, crit, uncrit, holyAttack, holyArmor, skill_level; unlike num it is
        /// not capped, so it can hold more than four entries.
        /// </summary>
        private Dictionary<int, string> attr;

        public void Start()
        {
            // Init wires the same handlers; removing the listeners first keeps a click from firing
            // its request twice when both Start and Init run.
            SaveBth.onClick.RemoveAllListeners();
            SaveBth.onClick.AddListener(ClickSave);

            SophistBtn.onClick.RemoveAllListeners();
            SophistBtn.onClick.AddListener(ClickBtn);


        }


        /// <summary>
        /// Rebuilds the current-attribute toggle rows and refills attr and num from scratch; a null
        /// argument means the values come from a new EquipmentVO built from _chooseItem.
        /// </summary>
        public void SetBeforeAttrInfo(EquipmentVO _equipInfo)
        {
            EquipmentVO equipInfo;
            if (_equipInfo == null)
                equipInfo = new EquipmentVO(_chooseItem);
            else
            {
                equipInfo = _equipInfo;
            }
            // Reset here because num doubles as the next free child index of kk while rows are
            // filled, so kk must have at least one child for each attribute present.
            num = 0;

            attr = new Dictionary<int, string>();
            if (equipInfo.attribute != null)
            {
                kk.gameObject.SetActive(true);
                if (equipInfo.attribute.hp != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    // Row text is the localized name, the value in fullwidth parentheses, then the
                    // quality suffix; for example hp 120 at quality 2 reads the hp name, （+120）,
                    // then Quality[2]. SetRegInfo later copies this exact text for checked rows.
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "hp") + string.Format("（+{0}）", equipInfo.attribute.hp.num) + Quality[equipInfo.attribute.hp.quality];
                    // The child's name becomes the key that ClickBtn appends to the request string
                    // when this row is unchecked.
                    kk.transform.GetChild(num).name = "hp";
                    attr.Add(num, "hp");
                    num++;
                }

                if (equipInfo.attribute.attack != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "attack") + string.Format("（+{0}）", equipInfo.attribute.attack.num) + Quality[equipInfo.attribute.attack.quality];
                    kk.transform.GetChild(num).name = "attack";
                    attr.Add(num, "attack");
                    num++;
                }
                if (equipInfo.attribute.armor != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "armor") + string.Format("（+{0}）", equipInfo.attribute.armor.num) + Quality[equipInfo.attribute.armor.quality];
                    kk.transform.GetChild(num).name = "armor";
                    attr.Add(num, "armor");
                    num++;
                }
                if (_chooseItem.attribute.hit != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).transform.Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "hit") + string.Format("（+{0}）", equipInfo.attribute.hit.num) + Quality[equipInfo.attribute.hit.quality];
                    kk.transform.GetChild(num).name = "hit";
                    attr.Add(num, "hit");
                    num++;
                }
                if (_chooseItem.attribute.dodge != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "dodge") + string.Format("（+{0}）", equipInfo.attribute.dodge.num) + Quality[equipInfo.attribute.dodge.quality];
                    kk.transform.GetChild(num).name = "dodge";
                    attr.Add(num, "dodge");
                    num++;
                }
                if (_chooseItem.attribute.crit != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "crit") + string.Format("（+{0}）", equipInfo.attribute.crit.num) + Quality[equipInfo.attribute.crit.quality];
                    kk.transform.GetChild(num).name = "crit";
                    attr.Add(num, "crit");
                    num++;
                }
                if (_chooseItem.attribute.uncrit != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "uncrit") + string.Format("（+{0}）", equipInfo.attribute.uncrit.num) + Quality[equipInfo.attribute.uncrit.quality];
                    kk.transform.GetChild(num).name = "uncrit";
                    attr.Add(num, "uncrit");
                    num++;
                }
                if (_chooseItem.attribute.holyAttack != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "holyAttack") + string.Format("（+{0}）", equipInfo.attribute.holyAttack.num) + Quality[equipInfo.attribute.holyAttack.quality];
                    kk.transform.GetChild(num).name = "holyAttack";
                    attr.Add(num, "holyAttack");
                    num++;
                }
                if (_chooseItem.attribute.holyArmor != null)
                {
                    Debug.Log("数值为多少" + num);
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "holyArmor") + string.Format("（+{0}）", equipInfo.attribute.holyArmor.num) + Quality[equipInfo.attribute.holyArmor.quality];
                    kk.transform.GetChild(num).name = "holyArmor";
                    attr.Add(num, "holyArmor");
                    num++;
                }
                if (_chooseItem.attribute.skill_level != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "skill_level") + string.Format("（+{0}）", equipInfo.attribute.skill_level.num) + Quality[equipInfo.attribute.skill_level.quality];
                    kk.transform.GetChild(num).name = "skill_level";
                    attr.Add(num, "skill_level");
                    num++;
                }
            }
            else
            {
                Debug.Log("反正做不出来我们就来看看吧" + _chooseItem.attribute);
                // With no attributes the container is hidden and num stays 0, so ClickBtn sends an
                // empty attribute string and the toggle and result loops do nothing.
                kk.gameObject.SetActive(false);
                num = 0;
            }
            // Only the first four rows take part in toggling, requests and result display; with
            // five attributes, for example, attr holds keys 0 to 4 but num becomes 4.
            if (num >= 4)
            {
                num = 4;

            }
            for (int i = 0; i < num; i++)
            {
                // Each row's toggle re-runs Changed, so the lock limit and the diamond cost follow
                // every change.
                kk.transform.GetChild(i).GetComponent<Toggle>().onValueChanged.AddListener((value) => Changed(value));
            }
        }

        /// <summary>
        /// Fills the after column from the item's pending state: a row whose key appears in
        /// original keeps that text, and every other row takes the next entry of newAttribute in
        /// order.
        /// </summary>
        public void SetAfterAtteInfo()
        {
            // Either field being set means a reroll result exists that has not been saved;
            // ClickSave clears both, which routes to the NoAfter branch.
            if (_chooseItem.newAttribute != null || _chooseItem.original != null)
            {
                after.SetActive(true);
                NoAfter.SetActive(false);
                attribute a = _chooseItem.newAttribute;
                // New texts in the fixed attribute order with fullwidth parentheses, the same
                // format as the kk rows.
                List<string> buff2 = GetString(_chooseItem.newAttribute);
                if (buff2 != null && buff2.Count > 0)
                {
                    Debug.Log("新属性为不为空 啊" + buff2.Count);
                }
                // Original texts keyed by attribute name; only membership is used below, so the
                // dictionary's enumeration order does not affect the result.
                Dictionary<string, string> buff = GetDictionary(_chooseItem.original);
                if (buff != null && buff.Count > 0)
                {
                    Debug.Log("旧属性为不为空 啊" + buff.Count);
                }
                Dictionary<int, string> dic = new Dictionary<int, string>();
                List<string> result = new List<string>();
                int Newnumber = 0;
                Debug.Log("一共有几条属性啊" + attr.Count);
                // footer counts the keys checked before a match; it reaches buff.Count only when
                // attr[i] is absent from buff.
                int footer = 0;
                for (int i = 0; i < attr.Count; ++i)
                {
                    footer = 0;
                    if (buff != null && buff.Count > 0)
                    {
                        foreach (KeyValuePair<string, string> ss in buff)
                        {
                            Debug.Log("有进来这里吗" + attr[i] + ss.Key);
                            if (attr[i] == ss.Key)
                            {
                                result.Add(ss.Value);
                                Debug.Log("有进来这里吗");
                                break;
                            }
                            footer += 1;
                        }


                        Debug.Log("记得打印总个数" + footer);
                        // Worked case: attr {0:hp, 1:attack, 2:crit}, original holding only attack
                        // and new holding [hp', crit'] give result [hp', attack original, crit'].
                        // buff2 must hold one entry for every row not found in buff.
                        if ((footer) == buff.Count)
                        {

                            result.Add(buff2[Newnumber]);
                            Newnumber++;
                        }
                    }
                    else
                    {
                        // With no original set, rows simply take new entries in order, so buff2
                        // needs at least attr.Count entries.
                        result.Add(buff2[Newnumber]);
                        Newnumber++;
                    }

                }
                foreach (var item in result)
                {
                    Debug.Log("好吧，最后的最后，来个完美的收尾吧" + item);
                }
                // result has attr.Count entries, but only the first num rows, at most four, are
                // written.
                for (int i = 0; i < num; i++)
                {
                    after.transform.GetChild(i).gameObject.SetActive(true);
                    after.transform.GetChild(i).Find("Title").GetComponent<Text>().text = result[i];
                }
            }
            else
            {
                NoAfter.SetActive(true);
                after.SetActive(false);
            }
        }

        /// <summary>
        /// Maps each present attribute key to its display text, using "+n" without the fullwidth
        /// parentheses that GetString and the kk rows use; null input returns null.
        /// </summary>
        public Dictionary<string, string> GetDictionary(attribute vv)
        {
            if (vv != null)
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                if (vv.hp != null)
                {
                    result.Add("hp", LanguageSystem.Instance.getText("common", "hp") + string.Format("+{0}", vv.hp.num) + Quality[vv.hp.quality]);
                }
                if (vv.attack != null)
                {
                    result.Add("attack", LanguageSystem.Instance.getText("common", "attack") + string.Format("+{0}", vv.attack.num) + Quality[vv.attack.quality]);
                }
                if (vv.armor != null)
                {
                    result.Add("armor", LanguageSystem.Instance.getText("common", "armor") + string.Format("+{0}", vv.armor.num) + Quality[vv.armor.quality]);
                }
                if (vv.hit != null)
                {
                    result.Add("hit", LanguageSystem.Instance.getText("common", "hit") + string.Format("+{0}", vv.hit.num) + Quality[vv.hit.quality]);
                }
                if (vv.dodge != null)
                {
                    result.Add("dodge", LanguageSystem.Instance.getText("common", "dodge") + string.Format("+{0}", vv.dodge.num) + Quality[vv.dodge.quality]);
                }
                if (vv.crit != null)
                {
                    result.Add("crit", LanguageSystem.Instance.getText("common", "crit") + string.Format("+{0}", vv.crit.num) + Quality[vv.crit.quality]);
                }
                if (vv.uncrit != null)
                {
                    result.Add("uncrit", LanguageSystem.Instance.getText("common", "uncrit") + string.Format("+{0}", vv.uncrit.num) + Quality[vv.uncrit.quality]);
                }
                if (vv.holyAttack != null)
                {
                    result.Add("holyAttack", LanguageSystem.Instance.getText("common", "holyAttack") + string.Format("+{0}", vv.holyAttack.num) + Quality[vv.holyAttack.quality]);
                }
                if (vv.holyArmor != null)
                {
                    result.Add("holyArmor", LanguageSystem.Instance.getText("common", "holyArmor") + string.Format("+{0}", vv.holyArmor.num) + Quality[vv.holyArmor.quality]);
                }
                if (vv.skill_level != null)
                {
                    result.Add("skill_level", LanguageSystem.Instance.getText("common", "skill_level") + string.Format("+{0}", vv.skill_level.num) + Quality[vv.skill_level.quality]);
                }

                return result;
            }
            return null;
        }

        /// <summary>
        /// Lists the display text of each present attribute in the fixed order hp through
        /// skill_level, so position n is the n-th present attribute; null input returns null.
        /// </summary>
        public List<string> GetString(attribute vv)
        {

            if (vv != null)
            {
                List<string> result = new List<string>();
                if (vv.hp != null)
                {
                    result.Add(LanguageSystem.Instance.getText("common", "hp") + string.Format("（+{0}）", vv.hp.num) + Quality[vv.hp.quality]);
                }
                if (vv.attack != null)
                {
                    result.Add(LanguageSystem.Instance.getText("common", "attack") + string.Format("（+{0}）", vv.attack.num) + Quality[vv.attack.quality]);
                }
                if (vv.armor != null)
                {
                    result.Add(LanguageSystem.Instance.getText("common", "armor") + string.Format("（+{0}）", vv.armor.num) + Quality[vv.armor.quality]);
                }
                if (vv.hit != null)
                {
                    result.Add(LanguageSystem.Instance.getText("common", "hit") + string.Format("（+{0}）", vv.hit.num) + Quality[vv.hit.quality]);
                }
                if (vv.dodge != null)
                {
                    result.Add(LanguageSystem.Instance.getText("common", "dodge") + string.Format("（+{0}）", vv.dodge.num) + Quality[vv.dodge.quality]);
                }
                if (vv.crit != null)
                {
                    result.Add(LanguageSystem.Instance.getText("common", "crit") + string.Format("（+{0}）", vv.crit.num) + Quality[vv.crit.quality]);
                }
                if (vv.uncrit != null)
                {
                    result.Add(LanguageSystem.Instance.getText("common", "uncrit") + string.Format("（+{0}）", vv.uncrit.num) + Quality[vv.uncrit.quality]);
                }
                if (vv.holyAttack != null)
                {
                    result.Add(LanguageSystem.Instance.getText("common", "holyAttack") + string.Format("（+{0}）", vv.holyAttack.num) + Quality[vv.holyAttack.quality]);
                }
                if (vv.holyArmor != null)
                {
                    result.Add(LanguageSystem.Instance.getText("common", "holyArmor") + string.Format("（+{0}）", vv.holyArmor.num) + Quality[vv.holyArmor.quality]);
                }
                if (vv.skill_level != null)
                {
                    result.Add(LanguageSystem.Instance.getText("common", "skill_level") + string.Format("（+{0}）", vv.skill_level.num) + Quality[vv.skill_level.quality]);
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Toggle handler that keeps at least one of the first num rows unchecked and recomputes
        /// the diamond cost; the listener lambda discards the returned bool.
        /// </summary>
        public bool Changed(bool value)
        {
            int number = 0;
            // On check, this counts the checked rows; when exactly num-1 are checked, the
            // remaining unchecked toggles become non-interactable. Example with num 4: checking a
            // third toggle makes number 3, so the fourth row can no longer be checked.
            if (value)
            {
                number = 0;
                for (int i = 0; i < num; i++)
                {
                    if (number <= num)
                    {
                        if (kk.transform.GetChild(i).GetComponent<Toggle>().isOn)
                        {
                            number += 1;
                        }
                    }
                }
                if (number == num - 1)
                {
                    for (int i = 0; i < num; i++)
                    {
                        if (!kk.transform.GetChild(i).GetComponent<Toggle>().isOn)
                        {
                            kk.transform.GetChild(i).GetComponent<Toggle>().interactable = false;

                        }
                    }
                }
            }
            else
            {

                // On uncheck, every toggle becomes interactable again because fewer than num-1 can
                // now be checked, and number is recounted for the price.
                for (int i = 0; i < num; i++)
                {
                    kk.transform.GetChild(i).GetComponent<Toggle>().interactable = true;
                    if (kk.transform.GetChild(i).GetComponent<Toggle>().isOn)
                    {
                        number += 1;
                    }

                }

            }
            // Cost grows linearly with checked rows: item level 10 with 2 checked gives 10 * 3 =
            // 30, and with none checked it is just the level.
            diamond.text = (_chooseItem.ItemVO.level * (number + 1)).ToString();
            return true;
        }


        /// <summary>
        /// Sets up the top icon with an empty callback and rewires both buttons the same way Start
        /// does.
        /// </summary>
        public void Init()
        {
            TopItem.InitAddIcon((extra) => { });

            SophistBtn.onClick.RemoveAllListeners();
            SophistBtn.onClick.AddListener(ClickBtn);

            SaveBth.onClick.RemoveAllListeners();
            SaveBth.onClick.AddListener(ClickSave);
        }

        /// <summary>
        /// Entry point for showing an item: stores the part and item that ClickBtn and ClickSave
        /// use, hides the plus labels from any earlier reforge, loads the cost config and refreshes
        /// through SetInfo.
        /// </summary>
        public void ChooseItem(EquipmentPart part, PackageInfoVO chooseItem)
        {

            _choosePart = part;
            _chooseItem = chooseItem;
            TopItem.GetComponent<ItemIconView>().Init(chooseItem, (itemvo, extra) =>
            {
            }, false);
            attackPlus.gameObject.SetActive(false);
            defencePlus.gameObject.SetActive(false);
            // The config is keyed by the item's quality and level; both branches below call
            // SetInfo, and a null result only means the cost rows and checks are skipped.
            _randomInfo = StaticHttpData.Instance.GetRandomResetByTypeAndLevel(chooseItem.ItemVO.quality, _chooseItem.ItemVO.level);
            if (_randomInfo != null)
            {
                SetInfo();
            }

            else
            {
                Debug.Log("我们是不是为空啊");
                SetInfo();
            }


        }

        /// <summary>
        /// Refreshes the whole panel from _chooseItem in a fixed order: the reforge line for the
        /// part's type, the cost rows, the current rows, then the pending rows. The order matters
        /// because SetAfterAtteInfo reads the attr map that SetBeforeAttrInfo rebuilds.
        /// </summary>
        private void SetInfo(EquipmentVO equipInfo = null)
        {


            // Attack-type parts use Line1 and hide Line2; all other parts use Line2 and hide
            // Line1.
            if (ForgeController.Instance.GetSothisticationType(_choosePart) == ForgeController.SothisticationType.SothisticationAttack)
            {
                attackNum.text = _chooseItem.reforge.ToString();
                // plusnum is the last server delta: 5 shows as +5, while -3 is already signed and
                // shows as -3 wrapped in a color tag.
                if (plusnum >= 0)
                {
                    attackPlus.text = string.Format("+{0}", plusnum);
                }
                else
                {
                    attackPlus.text = string.Format("<color=#E41401>{0}</color>", plusnum);
                }
                // The reforge line stays hidden until the item has a positive total.
                if (_chooseItem.reforge <= 0)
                {
                    transform.Find("Info/Top/Line1").gameObject.SetActive(false);
                }
                else
                {
                    transform.Find("Info/Top/Line1").gameObject.SetActive(true);
                }
                transform.Find("Info/Top/Line2").gameObject.SetActive(false);

            }
            else
            {
                defenceNum.text = _chooseItem.reforge.ToString();
                if (plusnum >= 0)
                {
                    defencePlus.text =string.Format("+{0}",plusnum);
                }
                else
                {
                    defencePlus.text = string.Format("<color=#E41401>{0}</color>", plusnum);
                }
                if (_chooseItem.reforge <= 0)
                {
                    transform.Find("Info/Top/Line2").gameObject.SetActive(false);
                }
                else
                {
                    transform.Find("Info/Top/Line2").gameObject.SetActive(true);
                }
                transform.Find("Info/Top/Line1").gameObject.SetActive(false);

            }
            if (_randomInfo != null)
            {
                Debug.Log("数据输出到底为多少" + _randomInfo.item_id);
                ItemVO sss = StaticHttpData.Instance.GetItem(_randomInfo.item_id);
                // This local num is the owned material count and shadows the row-count field
                // within this block.
                int num = PackageModel.Instance.GetItemNumById(_randomInfo.item_id, true);
                marterial.text = sss.name;
                string buffNum;
                // The counter reads owned/required, e.g. 3/5 in #E41401 when short and 5/5 in
                // #57F10B when there is enough.
                if (num >= _randomInfo.item_num)
                {
                    buffNum = "#57F10B";
                }
                else
                {
                    buffNum = "#E41401";
                }
                marterialNum.text = string.Format("<color={0}>{1}/{2}</color>", buffNum, num, _randomInfo.item_num);
                goldNum.text = _randomInfo.gold.ToString();
                // The icon slot shows the required amount, not the owned one.
                SetStroneInfo(Strone, sss, _randomInfo.item_num);
            }

            // equipInfo is null in each call made in this class, so the current rows are rebuilt
            // from _chooseItem's attributes.
            SetBeforeAttrInfo(equipInfo);
            SetAfterAtteInfo();
        }

        /// <summary>
        /// Starts a reforge. Checked rows are kept and listed in lockList, and unchecked rows are
        /// sent by name. After the material and gold checks, the server reply updates the item and
        /// both columns.
        /// </summary>
        private void ClickBtn()
        {
            List<int> lockList = new List<int>();
            string lockAttribute = string.Empty;
            // Example rows hp, attack, crit with attack checked: lockAttribute becomes "hp;crit;"
            // with the trailing separator kept, and lockList becomes [1].
            for (int i = 0; i < num; i++)
            {
                if (!kk.transform.GetChild(i).GetComponent<Toggle>().isOn)
                {
                    lockAttribute = lockAttribute + kk.transform.GetChild(i).name + ";";
                }
                else
                {

                    lockList.Add(i);

                }

            }

            Debug.Log("我们最后来看看那些最后的字符串长什么样" + lockAttribute);
            // The row loop only reads kk, so this null check can follow it; everything below needs
            // the item.
            if (_chooseItem == null)
            {
                return;
            }


            // Owned material count; it is 0 when there is no cost config, which also skips the
            // check below.
            int num2 = _randomInfo == null ? 0 : PackageModel.Instance.GetItemNumById(_randomInfo.item_id, true);
            int nyBuy = Toggle_AutoBuy.isOn ? 1 : 0;

            // Without auto-buy, too few materials stops here with a tip; with auto-buy the request
            // goes on with isPay=1.
            if (nyBuy == 0 && _randomInfo != null && num2 < _randomInfo.item_num)
            {
                DialogSystem.Instance.ShowTipsDialog(LanguageSystem.Instance.getText("SophisticationView", "djbz"), 300);
                return;
            }

            //钱不够
            if (_randomInfo != null && UserModel.Instance.Gold < _randomInfo.gold)
            {
                // Too little gold opens a confirm dialog whose accept action opens the gold
                // purchase shop; no request is sent.
                DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getText("SophisticationView", "dscj"), LanguageSystem.Instance.getText("SophisticationView", "jbbz"),
                    () =>
                    {
                        ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.BuyGold);
                    }, null, false);
                return;
            }



            WWWForm from = new WWWForm();
            // type is the part's ToString() value, the same key ClickSave sends, so a save applies
            // to the part just rerolled.
            from.AddField("type", _choosePart.ToString());
            from.AddField("attribute", lockAttribute);
            from.AddField("isPay", nyBuy);


            HTTP.JsonAct("?act=Equip.reforge", from, (GameResponse ret) =>
                    {
                        Debug.Log("洗练之后的数据长什么样子" + ret.data.ToJson());

                        // addReforge is the change to the reforge total and may be negative; it is
                        // stored in plusnum for SetInfo's plus labels and added to the item.
                        plusnum = (int)ret.data["addReforge"];
                        _chooseItem.reforge = _chooseItem.reforge + plusnum;
                        if (ForgeController.Instance.GetSothisticationType(_choosePart) == ForgeController.SothisticationType.SothisticationAttack)
                        {
                            attackPlus.gameObject.SetActive(true);
                        }
                        if (ForgeController.Instance.GetSothisticationType(_choosePart) == ForgeController.SothisticationType.SothisticationDefence)
                        {
                            defencePlus.gameObject.SetActive(true);
                        }
                        // Replaces any earlier alarm with one set 1500 ms ahead on the server
                        // clock; its callback is empty.
                        registerAlarm(TimeManager.NowServerMs + 1500);


                        // Inventory changes, such as spent materials, are applied before the view
                        // refreshes, so SetInfo's material counter reads the new count.
                        if (ret.data["packageChange"] != null)
                        {
                            PackageChangeVO info_0 = ret.data["packageChange"].GetType<PackageChangeVO>();
                            PackageModel.Instance.ModifyPackage(info_0);
                        }

                        //洗练之后的属性值
                        attribute attribute = ret.data["attribute"].GetType<attribute>();
                        //原来的属性
                        if (ret.data["original"] != null)
                        {
                            // original is optional; when it is absent, the item keeps its previous
                            // original set.
                            attribute oldattribute = ret.data["original"].GetType<attribute>();
                            _chooseItem.original = oldattribute;
                        }

                        _chooseItem.newAttribute = attribute;
                        foreach (int jj in lockList)
                        {
                            Debug.Log("打印打印打印" + jj);

                        }
                        // SetRegInfo fills the after column from the checked rows and the new
                        // attributes. SetInfo then rebuilds both columns from the updated item,
                        // and the equipment model receives the same object.
                        SetRegInfo(lockList, attribute);
                        SetInfo();
                        EquipmentModel.Instance.SetEquipmentByPart(_choosePart, _chooseItem);
                    }, true);


        }
        /// <summary>
        /// Commits the pending reroll: the server's attribute set becomes the item's current one,
        /// and both pending fields are cleared before SetInfo so the after column switches to
        /// NoAfter.
        /// </summary>
        private void ClickSave()
        {
            WWWForm from = new WWWForm();
            from.AddField("type", _choosePart.ToString());

            HTTP.JsonAct("?act=Equip.reforgeSave", from, (GameResponse ret) =>
                    {
                        Debug.Log("我们看看最后返回了什么吧" + ret.data.ToJson());
                        if (ret.data["packageChange"] != null)
                        {
                            PackageChangeVO info_0 = ret.data["packageChange"].GetType<PackageChangeVO>();
                            PackageModel.Instance.ModifyPackage(info_0);
                        }
                        attribute attribute = ret.data["attribute"].GetType<attribute>();
                        _chooseItem.attribute = attribute;
                        _chooseItem.newAttribute = null;
                        _chooseItem.original = null;
                        EquipmentModel.Instance.SetEquipmentByPart(_choosePart, _chooseItem);
                        SetInfo();

                    }, true);
        }
        /// <summary>
        /// Builds the after column straight from a reroll reply: each checked row keeps its current
        /// kk text, and the other rows take the new attributes in the fixed order hp through
        /// skill_level.
        /// </summary>
        private void SetRegInfo(List<int> LockAttr,attribute vv)
        {
            NoAfter.SetActive(false);
            after.SetActive(true);
            foreach (int ffs in LockAttr)
            {
                Debug.Log("时有哪些被锁了啊啊啊啊" + ffs);

            }
            Dictionary<int, string> buff = new Dictionary<int, string>();
            if (LockAttr.Count != 0)
            {
                Debug.Log("时有哪些被锁了啊啊啊啊");
                foreach (int jj in LockAttr)
                {
                    // Copies the row text as displayed, in the fullwidth-parentheses format, while
                    // new entries below use "+n".
                    string cdata = kk.transform.GetChild(jj).Find("Title").GetComponent<Text>().text;

                    buff.Add(jj, cdata);

                }
            }
            List<string> result = new List<string>();
            if (vv.hp != null)
            {
                result.Add(LanguageSystem.Instance.getText("common", "hp") + string.Format("+{0}", vv.hp.num) + Quality[vv.hp.quality]);
            }
            if (vv.attack != null)
            {
                result.Add(LanguageSystem.Instance.getText("common", "attack") + string.Format("+{0}", vv.attack.num) + Quality[vv.attack.quality]);
            }
            if (vv.armor != null)
            {
                result.Add(LanguageSystem.Instance.getText("common", "armor") + string.Format("+{0}", vv.armor.num) + Quality[vv.armor.quality]);
            }
            if (vv.hit != null)
            {
                result.Add(LanguageSystem.Instance.getText("common", "hit") + string.Format("+{0}", vv.hit.num) + Quality[vv.hit.quality]);
            }
            if (vv.dodge != null)
            {
                result.Add(LanguageSystem.Instance.getText("common", "dodge") + string.Format("+{0}", vv.dodge.num) + Quality[vv.dodge.quality]);
            }
            if (vv.crit != null)
            {
                result.Add(LanguageSystem.Instance.getText("common", "crit") + string.Format("+{0}", vv.crit.num) + Quality[vv.crit.quality]);
            }
            if (vv.uncrit != null)
            {
                result.Add(LanguageSystem.Instance.getText("common", "uncrit") + string.Format("+{0}", vv.uncrit.num) + Quality[vv.uncrit.quality]);
            }
            if (vv.holyAttack != null)
            {
                result.Add(LanguageSystem.Instance.getText("common", "holyAttack") + string.Format("+{0}", vv.holyAttack.num) + Quality[vv.holyAttack.quality]);
            }
            if (vv.holyArmor != null)
            {
                result.Add(LanguageSystem.Instance.getText("common", "holyArmor") + string.Format("+{0}", vv.holyArmor.num) + Quality[vv.holyArmor.quality]);
            }
            if (vv.skill_level != null)
            {
                result.Add(LanguageSystem.Instance.getText("common", "skill_level") + string.Format("+{0}", vv.skill_level.num) + Quality[vv.skill_level.quality]);
            }
            foreach (var item in result)
            {
                Debug.Log("打印打印打印" + item);
            }
            List<string> results = new List<string>();

            int footer = 0;
            int number = 0;
            if (buff.Count != 0)
            {
                Debug.Log("是进第一个还是");

                // number counts keys that did not match; it equals buff.Count only when row i is
                // not checked.
                for (int i = 0; i < num; i++)
                {
                    number = 0;
                    foreach (int key in buff.Keys)
                    {
                        if (i == key)
                        {
                            results.Add(buff[key]);
                            break;
                        }
                        number += 1;

                    }

                    if (number == buff.Count)
                    {

                        // Worked case: rows hp, attack, crit with lockList [1] and vv holding hp'
                        // and crit' give [hp', attack as shown, crit']. vv must supply one entry
                        // for each unchecked row among the first num.
                        results.Add(result[footer]);
                        footer++;
                    }
                }
            }
            else
            {
                Debug.Log("是进第二个吧还是");

                // With no checked rows, the first num new attributes fill the rows in order.
                for (int i = 0; i < num; i++)
                {


                    results.Add(result[footer]);
                    footer++;
                }
            }

            foreach (var item in results)
            {
                Debug.Log("打印打印打印最后的最后的" + item);
            }


            for (int i = 0; i < num; i++)
            {
                after.transform.GetChild(i).gameObject.SetActive(true);
                after.transform.GetChild(i).Find("Title").GetComponent<Text>().text = results[i];
            }
        }

        private Alarm _lastAlarm;
        /// <summary>
        /// Keeps at most one alarm registered by unregistering the previous one first; time is in
        /// server milliseconds.
        /// </summary>
        private void registerAlarm(long time)
        {
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, () =>
            {
            });
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }
        /// <summary>
        /// Fills a material icon slot: a sprite from the item's icon name, a count label, and a
        /// frame sprite and effect chosen by item quality.
        /// </summary>
        private void SetStroneInfo(GameObject IconGO, ItemVO Info, int num)
        {
            Image icon = IconGO.transform.Find("Image").GetComponent<Image>();
            // An icon value of "0" loads the fallback sprite icon/item_1 instead of a per-item
            // path.
            if (Info.icon == "0")
            {
                icon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                icon.overrideSprite = Resources.Load("icon/" + Info.icon, typeof(Sprite)) as Sprite;
            }

            // Native size is set first and then the anchors are centered, so the sprite keeps its
            // pixel size centered in the slot.
            icon.SetNativeSize();
            icon.GetComponent<RectTransform>().anchorMax = new Vector2(.5f, .5f);
            icon.GetComponent<RectTransform>().anchorMin = new Vector2(.5f, .5f);
            Text level = IconGO.transform.Find("Level").GetComponent<Text>();
            level.text = string.Format("x{0}", num);

            // An existing effect component is reused after its effect is cleared; otherwise one is
            // added, so repeated calls do not stack components.
            UIUVEffectItem uiUV = IconGO.GetComponent<UIUVEffectItem>();

            if (uiUV != null)
            {
                uiUV.DestoryEffect();
            }
            else
            {

                uiUV = IconGO.AddComponent<UIUVEffectItem>();
            }
            // Qualities 0 to 2 only change the frame sprite, while 3 to 5 also configure the
            // effect with their own texture; any other value leaves the frame sprite unchanged.
            switch (Info.quality)
            {
                case 0:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    uiUV.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f));
                    break;
                case 4:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    uiUV.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f));
                    break;
                case 5:
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    uiUV.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25);
                    break;

            }

        }

        /// <summary>
        /// Runs before Start and before any formatting, since every attribute text indexes the
        /// Quality array built here; it also resets the labels and localizes the fixed titles.
        /// </summary>
        protected void Awake()
        {
            goldNum.text = defenceNum.text = attackNum.text = "0";
            marterialNum.text = marterial.text = defencePlus.text = attackPlus.text = string.Empty;
            // Index 0 is empty so quality 0 adds no suffix; indexes 1 to 5 hold the localized
            // quality names.
            Quality = new string[] {"", LanguageSystem.Instance.getText("PropsView", "quality_1"), LanguageSystem.Instance.getText("PropsView", "quality_2")
                                    , LanguageSystem.Instance.getText("PropsView", "quality_3"),LanguageSystem.Instance.getText("PropsView", "quality_4")
                                    ,LanguageSystem.Instance.getText("PropsView", "quality_5")};
            var trans = this.transform;
            trans.Find("Info/Top/Line1/Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("mosaic", "SophiTitle1");
            trans.Find("Info/Top/Line2/Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("mosaic", "SophiTitle2");
            trans.Find("Info/Bottom/Line1/Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("mosaic", "SophiCost1");
            trans.Find("Info/Bottom/Line2/Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("mosaic", "SophiCost2");
            trans.Find("BottomInfo/attackText").GetComponent<Text>().text = LanguageSystem.Instance.getText("mosaic", "atkTips");
            trans.Find("BottomInfo/defenceText").GetComponent<Text>().text = LanguageSystem.Instance.getText("mosaic", "defTips");
            // The button image path is resolved through ResourceManager before the sprite is
            // loaded from Resources.
            string path = ResourceManager.GetPath(false, true, "Forge/zi_xilian_hong");
            trans.transform.Find("UseBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);


        }

    }
}

/*
 * Runs the gem inlay panel for one piece of equipment: ChooseItem records the equipment and its
 * part, then draws one gem slot per quality point. Clicking a slot stores its index in
 * currentChooseGem and opens the gem list dialog, whose pick comes back to ChooseGemEnd. That
 * method either unloads the slot's gem or, after a gold cost confirmation, inlays the chosen one.
 * Both actions go through an HTTP request whose reply writes the slot, updates EquipmentModel and
 * PackageModel, and redraws the slot. hasSkillGem tracks whether a gem with sub_type 2 is set and
 * is passed along to the dialog.
 */
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.Attribute;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Framework.GameTime;
namespace Galletor.Hunter.View.Forge
{
    /// <summary>
    /// ChooseItem must run before any slot click, because the slot handlers and requests read
    /// _chooseItem and _choosePart.
    /// </summary>
    public class MosaicView : MonoBehaviour
    {
        public Button MainItemBtn;
        public GameObject MaterialsGo;
        public GameObject PriceInfo;
        public Text PriceNum;
        public Text InfoText;
        PowerNumView power;
        
        PackageInfoVO _chooseItem;
        EquipmentPart _choosePart;
        /// <summary>
        /// Slot index set by the last slot click; UnloadGem and InlayGem read it both when building
        /// the form and inside their reply handlers.
        /// </summary>
        int currentChooseGem;
        /// <summary>
        /// True when a gem with sub_type 2 is set on the equipment; it is passed to the gem list
        /// dialog.
        /// </summary>
        bool hasSkillGem;
        private Alarm _lastAlarm;

        
        public void Init()
        {
            // Before any equipment is chosen, the info text is shown and the main button is an add
            // icon whose click does nothing.
            InfoText.gameObject.SetActive(true);
            MainItemBtn.GetComponent<ItemIconView>().InitAddIcon(delegate (object extra)
            {
            });
        }

        /// <summary>
        /// 初始化装备当前的镶嵌情况。
        /// </summary>
        public void ChooseItem(Controller.Equipment.EquipmentPart part,PackageInfoVO chooseItem)
        {
            _choosePart = part;
            _chooseItem = chooseItem;
            InfoText.gameObject.SetActive(false);
            hasSkillGem = false; //已经镶嵌技能宝石的，不能再镶嵌其他的技能宝石了。
            EquipmentVO vo = new EquipmentVO(chooseItem);
            MainItemBtn.GetComponent<ItemIconView>().Init(chooseItem, new System.Action<PackageInfoVO, object>(delegate (PackageInfoVO itemvo,object extra)
            {
            }), false);
            // The scan skips 0 entries, which mark empty slots, and stops at the first set gem
            // whose item has sub_type 2.
            if(_chooseItem.gem!=null)
            {
                for(int i=0;i<_chooseItem.gem.Length;i++)
                {
                    if (_chooseItem.gem[i] == 0)
                        continue;
                    ItemVO temp =Singleton<StaticHttpData>.Instance.GetItem(_chooseItem.gem[i]);
                    if(temp.sub_type==2)
                    {
                        hasSkillGem = true;
                        break;
                    }
                }
            }
            SetMartialsForm();
        }
        
        void SetMartialsForm()
        {
            MaterialsGo.gameObject.SetActive(true);
            // One slot is drawn per quality point, looked up by child name under MaterialsGo, so
            // quality 3 draws slots "0" to "2"; a non-null gem array needs at least that many
            // entries.
            for (int i = 0; i < _chooseItem.ItemVO.quality; i++)
            {
                if(_chooseItem.gem!=null && _chooseItem.gem[i]!=0)
                {
                    SetIcon(_chooseItem.gem[i],i);
                    continue;
                }
                SetIcon(0,i);
            }
        }
        
        void ChooseGemEnd(PackageInfoVO choose)
        {
            // A userItemId of 0 is taken as a request to remove the slot's gem; GemListView builds
            // its current-gem row with only itemId set.
            if (choose.userItemId == 0)
            {
                UnloadGem(choose);
            }
            else
            {
                // The cost is 10000 gold per gem level, so level 3 costs 30000; when gold is short
                // the nodo text is appended, but the confirmation still appears and confirming
                // calls InlayGem.
                int price = choose.ItemVO.level * 10000;
                string cost = Singleton<LanguageSystem>.Instance.getReplaceTxt("MosaicView", "cost", price);
                if (Singleton<UserModel>.Instance.Gold < price)
                {
                    cost = cost + Singleton<LanguageSystem>.Instance.getText("MosaicView", "nodo");
                }
                DialogSystem.Instance.ShowAffirmDialog(cost, Singleton<LanguageSystem>.Instance.getText("MosaicView", "title"), delegate ()
                {
                    InlayGem(choose);
                }, null, false);
            }
        }
        
        void UnloadGem(PackageInfoVO choose)
        {
            // hasSkillGem is cleared here before the request is sent, not in the reply.
            if(choose.ItemVO.sub_type==2)
            {
                hasSkillGem = false;
            }
            WWWForm form = new WWWForm();
            form.AddField("type", _choosePart.ToString());
            form.AddField("index", currentChooseGem);

            // On reply the slot is zeroed, the equipment is stored back by part, the slot is
            // redrawn as an add icon, and the package delta from packageChange is applied.
            HTTP.JsonAct("?act=Equip.gemUnload", form, delegate(GameResponse ret)
            {
                _chooseItem.gem[currentChooseGem] = 0;
                Singleton<EquipmentModel>.Instance.SetEquipmentByPart(_choosePart, _chooseItem);
                SetIcon(0, currentChooseGem);
                PackageChangeVO change = ret.data["packageChange"].GetType<PackageChangeVO>();
                Singleton<PackageModel>.Instance.ModifyPackage(change);
            }, true, false);
        }
        
        void InlayGem(PackageInfoVO choose)
        {
            WWWForm form = new WWWForm();
            form.AddField("type", _choosePart.ToString());
            form.AddField("index", currentChooseGem);
            form.AddField("gemId", choose.itemId);
            if(choose.ItemVO.sub_type==2)
            {
                hasSkillGem = true;
            }
            HTTP.JsonAct("?act=Equip.inlay", form, delegate(GameResponse ret)
            {
                if (_chooseItem.gem == null)
                {
                    // If the equipment has no gem array, one is created with quality + 1 entries
                    // before the slot is written.
                    _chooseItem.gem = new int[_chooseItem.ItemVO.quality + 1];
                }
                _chooseItem.gem[currentChooseGem] = choose.itemId;
                Singleton<EquipmentModel>.Instance.SetEquipmentByPart(_choosePart, _chooseItem);
                SetIcon(choose.itemId, currentChooseGem);
                registerAlarm(TimeManager.NowServerMs + 1500);                

                PackageChangeVO change = ret.data["packageChange"].GetType<PackageChangeVO>();
                Singleton<PackageModel>.Instance.ModifyPackage(change);
            }, true, false);
        }

        void registerAlarm(long time)
        {
        }
        
        /// <summary>
        /// extradate is the slot index: it names the child under MaterialsGo and is stored as the
        /// icon's extra data, which comes back as extra in the click handler.
        /// </summary>
        void SetIcon(int gemId,int extradate)
        {
            // An empty slot becomes an add icon whose click opens the dialog with no current gem,
            // so the dialog shows its empty layout.
            if (gemId==0)
            {
                ItemIconView code = MaterialsGo.transform.Find(extradate + "").GetComponent<ItemIconView>();
                code.SetExtraData(extradate);
                code.InitAddIcon(delegate (object extra)
                {
                    currentChooseGem = (int)extra;
                    DialogSystem.Instance.ShowGemListDialog(null,hasSkillGem,ChooseGemEnd, false);
                });
                return;
            }
            //用itemid填充一个packageInfo。
            PackageInfoVO gem = new PackageInfoVO();
            gem.itemId = gemId;
            ItemIconView code2 = MaterialsGo.transform.Find(extradate + "").GetComponent<ItemIconView>();
            code2.SetExtraData(extradate);
            // A filled slot's click opens the dialog with this gem's ItemVO as the current gem,
            // from which the player can remove it or pick another gem to inlay.
            code2.Init(gem, delegate (PackageInfoVO item, object extra)
            {
                currentChooseGem = (int)extra;
                //点击对话框中的“选择宝石”按钮之后，显示镶嵌的宝石列表。
                DialogSystem.Instance.ShowGemListDialog(gem.ItemVO, hasSkillGem, ChooseGemEnd, false);
            },false);
        }
        
        void Awake()
        {
            transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("mosaic", "mosaicRule");
        }
    }
}

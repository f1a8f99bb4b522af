/*
 * Equips and unequips items through server calls and picks candidate equipment from the player's
 * package. EquipFixup and UnloadEquip send the slot name, merge the returned items into
 * PackageModel, and write the slot through UserModel, which holds what is worn.
 * GetEquipmentsByType maps a slot to its item subtypes through EquipmentPartEntity, keeps package
 * items at or below the player's level, and sorts them by EquipmentVO's ordering.
 * CommendEquipmentsByPart weighs the top candidate against the equipped item.
 */
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using UnityEngine;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Equipment
{
    public class EquipmentModel :Singleton<EquipmentModel>, IModel
    {
        /// <summary>
        /// Captured once in the constructor, so this is the PackageModel instance that exists when
        /// this model is first created.
        /// </summary>
        private PackageModel _packageModel = null;

        public EquipmentModel()
        {
            _packageModel = PackageModel.Instance;
        }

        public void EquipFixup(EquipmentPart part, int itemId,int userItemId,System.Action callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("itemId", itemId);
            form.AddField("userItemId", userItemId);
            // The slot is sent as the enum's name, the same string used as the key in
            // EquipmentPartEntity.Entitys.
            form.AddField("type",part.ToString());
            HTTP.JsonAct("?act=Equip.fitup",form,(ret) =>
            {
                // Returned items are added first, then the slot is set, then the package change is
                // applied, then the caller's callback runs, and the guide check comes last. The
                // callback therefore already sees the updated package and slot.
                PackageInfoVO[] items = ret.data["addItem"].GetType<PackageInfoVO[]>();
                _packageModel.AddPackageItems(items);
                PackageInfoVO equip = ret.data["equipItem"].GetType<PackageInfoVO>();
                SetEquipmentByPart(part, equip);

                PackageChangeVO vo = ret.data["packageChange"].GetType<PackageChangeVO>();
                Singleton<PackageModel>.Instance.ModifyPackage(vo);
                callback();
                // The guide step is taken from the combat UI's current task id; for quest type 23
                // the pointer is moved to the HUD combat button.
                QuestVO quest = StaticHttpData.Instance.GetQuest(CombatUIController.Instance.taskid);
                if (quest.type == 23) //穿装备，物品映射
                {
                    NewHandsController.Instance.DestoryPoint();
                    NewHandsController.Instance.SetPointByGO(HUDController.Instance.View.Btn_Combat.transform.gameObject,true, HUDController.Instance.View.CachedTransform);
                }
            },true,false);
        }

        public void UnloadEquip(EquipmentPart part,System.Action callback = null)
        {
            WWWForm form = new WWWForm();
            form.AddField("type",part.ToString());
            HTTP.JsonAct("?act=Equip.unload", form, (ret) =>
            {
                // The slot is cleared before the removed item comes back through addItem.
                SetEquipmentByPart(part, null);
                PackageInfoVO[] items = ret.data["addItem"].GetType<PackageInfoVO[]>();
                _packageModel.AddPackageItems(items);
                if (callback != null)
                {
                    callback();
                }
            },true,false);
        }

        public List<EquipmentVO> GetEquipmentsByType(EquipmentPart type,bool desc = true)
        {
            if (_packageModel == null)
            {
                return null;
            }
            List<PackageInfoVO> equipments = new List<PackageInfoVO>();

            // The part name must be a key in Entitys; weapon spans two subtypes, Knife and Sword.
            EquipmentSubType[] subTypes = EquipmentPartEntity.Entitys[type.ToString()].EquipmentSubTypes;
            for (int i = 0; i < subTypes.Length; i++)
            {
                List<PackageInfoVO> packs = _packageModel.GetItemsByType(ItemType.Equipment, (int)subTypes[i]);
                // A null list ends the scan, so later subtypes are not checked, e.g. Sword after
                // Knife for the weapon slot.
                if (packs == null)
                {
                    break;
                }
                foreach (PackageInfoVO info in packs)
                {
                    // Items above the player's level are left out, and items equal to it are kept.
                    if (info.ItemVO.level <= UserModel.Instance.Level)
                    {
                        equipments.Add(info);
                    }
                }
            }

            List<EquipmentVO> result = equipments.Select(t => new EquipmentVO(t)).ToList();
            // Sorts by EquipmentVO's CompareTo; passing desc as false reverses that order.
            result.Sort();

            if (!desc)
            {
                result.Reverse();
            }

            return result; 
        }

        public EquipmentVO CommendEquipmentsByPart(EquipmentPart part)
        {
            List<EquipmentVO> lists= GetEquipmentsByType(part);

            // With no candidates this returns null, even when something is equipped.
            if (lists.Count == 0)
            {
                return null;
            }
            EquipmentVO item = lists[0];

            EquipmentVO equip = EquipmentByPart(part);
            if (equip == null)
            {
                return item;
            }
            // The equipped item wins unless it compares greater than the top candidate. If
            // CompareTo returns 1, the candidate is recommended; if it returns 0 or less, the
            // current item stays, so ties keep what is worn.
            return equip.CompareTo(item) > 0 ? item : equip;

        }

        public EquipmentVO EquipmentByPart(EquipmentPart part)
        {
           return Singleton<UserModel>.Instance.GetUserEquipment(part);
        }

        public void SetEquipmentByPart(EquipmentPart part,PackageInfoVO item)
        {
            Singleton<UserModel>.Instance.SetUserEquipment(part, item);
        }
    }

    public class EquipmentPartEntity
    {
        public EquipmentPart Part;
        public string Name;
        public EquipmentSubType[] EquipmentSubTypes;

        /// <summary>
        /// Keyed by EquipmentPart name and filled once by the static constructor.
        /// </summary>
        public static Dictionary<string, EquipmentPartEntity> Entitys = new Dictionary<string, EquipmentPartEntity>();

        /// <summary>
        /// Runs on first use of the class, so display names take the language active at that moment
        /// and keep it afterwards.
        /// </summary>
        static EquipmentPartEntity()
        {
            Entitys.Add(EquipmentPart.belt.ToString(), new EquipmentPartEntity(EquipmentPart.belt, LanguageSystem.Instance.getText("EquipmentPartEntity", "dp"), new[] { EquipmentSubType.Belt }));
            Entitys.Add(EquipmentPart.clothe.ToString(), new EquipmentPartEntity(EquipmentPart.clothe, LanguageSystem.Instance.getText("EquipmentPartEntity", "yf"), new[] { EquipmentSubType.Clothe }));
            Entitys.Add(EquipmentPart.helmet.ToString(), new EquipmentPartEntity(EquipmentPart.helmet, LanguageSystem.Instance.getText("EquipmentPartEntity", "tk"), new[] { EquipmentSubType.Helmet }));
            Entitys.Add(EquipmentPart.jade.ToString(), new EquipmentPartEntity(EquipmentPart.jade, LanguageSystem.Instance.getText("EquipmentPartEntity", "yp"), new[] { EquipmentSubType.Jade }));
            Entitys.Add(EquipmentPart.necklace.ToString(), new EquipmentPartEntity(EquipmentPart.necklace, LanguageSystem.Instance.getText("EquipmentPartEntity", "xl"), new[] { EquipmentSubType.Necklace }));
            Entitys.Add(EquipmentPart.pant.ToString(), new EquipmentPartEntity(EquipmentPart.pant, LanguageSystem.Instance.getText("EquipmentPartEntity", "hw"), new[] { EquipmentSubType.Pant }));
            // Both ring slots share the Ring subtype and the same name key, so each ring slot
            // offers the same candidates.
            Entitys.Add(EquipmentPart.ring1.ToString(), new EquipmentPartEntity(EquipmentPart.ring1, LanguageSystem.Instance.getText("EquipmentPartEntity", "jz"), new[] { EquipmentSubType.Ring }));
            Entitys.Add(EquipmentPart.ring2.ToString(), new EquipmentPartEntity(EquipmentPart.ring2, LanguageSystem.Instance.getText("EquipmentPartEntity", "jz"), new[] { EquipmentSubType.Ring }));
            Entitys.Add(EquipmentPart.shoe.ToString(), new EquipmentPartEntity(EquipmentPart.shoe, LanguageSystem.Instance.getText("EquipmentPartEntity", "xz"), new[] { EquipmentSubType.Shoe }));
            Entitys.Add(EquipmentPart.weapon.ToString(), new EquipmentPartEntity(EquipmentPart.weapon, LanguageSystem.Instance.getText("EquipmentPartEntity", "wq"), new[] { EquipmentSubType.Knife, EquipmentSubType.Sword }));
        }

        public EquipmentPartEntity(EquipmentPart part, string name,EquipmentSubType[] equipmentSubTypes)
        {
            this.Part = part;
            this.Name = name;
            this.EquipmentSubTypes = equipmentSubTypes;
        }
    }
}

/*
 * Keeps the player's bag in memory as a list of item stacks, loaded by GetBag from the server and
 * then changed locally by add, consume, delete and modify calls keyed on userItemId. Setting
 * PackageVO copies bagInfo into BagItems and then clears the array, so BagItems is the only live
 * item list from then on. The single-item methods take a notice flag, which lets the batch methods
 * suppress per-item PackageDataChanged events and raise one event at the end. ModifyPackage
 * applies a server change set in a fixed order: deletions, then updates, then additions.
 */
using System;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Common;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Config;
using UnityEngine;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework.GameTime;
using System.Linq;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Equipment;

namespace Galletor.Hunter.Model.Package
{
    class PackageModel : Singleton<PackageModel>, IModel
    {
        /// <summary>
        /// Raised after the bag contents change; the batch methods raise it once for the whole
        /// array, not once per item.
        /// </summary>
        public event Action PackageDataChanged;

        private PackageVO _packageVO;
        public PackageVO PackageVO
        {
            get { return _packageVO; }
            set
            {
                _packageVO = value;
                // Copies the server array into a list so entries can be added and removed; the
                // array is nulled right after, so bagInfo must not be read from PackageVO once it
                // has been assigned, and value must not be null.
                BagItems = _packageVO.bagInfo.ToList();
                _packageVO.bagInfo = null;
                if (PackageDataChanged != null)
                {
                    PackageDataChanged();
                }
            }
        }


        /// <summary>
        /// Reads 0 until a package has been loaded; the setter has no such guard and needs
        /// PackageVO to be set first.
        /// </summary>
        public int Slot
        {
            get
            {
                if (_packageVO != null)
                {
                    return _packageVO.slot;
                }
                return 0;
            }
            set { _packageVO.slot = value; }
        }

        /// <summary>
        /// A zero slot count is treated as full, and Slot also reports 0 before any load; otherwise
        /// the bag is full only when the entry count equals the slot count, e.g. 30 slots and 30
        /// entries.
        /// </summary>
        public bool IsFull { get { if (Slot == 0) return true; return Slot == BagItems.Count; } }
        /// <summary>
        /// Stays null until PackageVO is first set; each entry is one stack, identified by
        /// userItemId.
        /// </summary>
        public List<PackageInfoVO> BagItems { get; private set; }

        /// <summary>
        /// Sorts BagItems in place and returns that same list, so reading this property also
        /// reorders BagItems for every other reader.
        /// </summary>
        public List<PackageInfoVO> BagSortedItems
        {
            get
            {
                BagItems.Sort((vo, itemVO) =>
                {
                    // Higher quality comes first because the operands are reversed here; ties are
                    // broken by ascending type, sub_type and itemId, e.g. quality 5 before quality
                    // 3, and at equal quality type 1 before type 2.
                    var tempCompare = itemVO.ItemVO.quality - vo.ItemVO.quality;
                    if (tempCompare != 0) return tempCompare;
                    tempCompare = vo.ItemVO.type - itemVO.ItemVO.type;
                    if (tempCompare != 0) return tempCompare;
                    tempCompare = vo.ItemVO.sub_type - itemVO.ItemVO.sub_type;
                    if (tempCompare != 0) return tempCompare;
                    tempCompare = vo.itemId - itemVO.itemId;
                    if (tempCompare != 0) return tempCompare;
                    return 0;
                });
                return BagItems;
            }
        }

        /// <summary>
        /// Returns the first entry with that userItemId, or null when none matches; every mutator
        /// relies on this null to detect an unknown item.
        /// </summary>
        public PackageInfoVO GetItemByUserItemId(int userItemId)
        {
            return BagItems.FirstOrDefault(info => info.userItemId == userItemId);
        }
        /// <summary>
        /// One itemId can occupy several stacks, and this returns only the first in the current
        /// list order, which BagSortedItems can change.
        /// </summary>
        public PackageInfoVO GetItemByItemId(int itemId)
        {
            return BagItems.FirstOrDefault(info => info.itemId == itemId);
        }

        /// <summary>
        /// Merges by userItemId: an unknown id appends the given object itself, while a known id
        /// adds its num to the existing entry, e.g. an existing 3 plus an incoming 2 gives 5.
        /// </summary>
        public void AddPackageItem(PackageInfoVO vo, bool notice = true)
        {
            var temp = GetItemByUserItemId(vo.userItemId);
            if (temp == null)
            {
                BagItems.Add(vo);
            }
            else
            {
                temp.num += vo.num;
            }
            if (notice && PackageDataChanged != null) PackageDataChanged();
        }
        /// <summary>
        /// Only grows an existing stack; an unknown userItemId is logged and nothing changes, and
        /// no event is raised.
        /// </summary>
        public void AddPackageItem(int userItemId, int num, bool notice = true)
        {
            var temp = GetItemByUserItemId(userItemId);
            if (temp == null)
            {
                Debug.LogError("向包裹里已存在的物品添加数量，找不到物品");
                return;
            }
            else
            {
                temp.num += num;
            }
            if (notice && PackageDataChanged != null) PackageDataChanged();
        }
        /// <summary>
        /// Passes notice false for each item, so listeners get one change event for the whole
        /// array.
        /// </summary>
        public void AddPackageItems(PackageInfoVO[] vos)
        {
            foreach (var packageInfoVO in vos)
            {
                AddPackageItem(packageInfoVO, false);
            }
            if (PackageDataChanged != null) PackageDataChanged();
        }

        /// <summary>
        /// Subtracts vo.num from the matching entry and removes the entry once its count reaches 0
        /// or below, e.g. 5 minus 5 removes it, while 5 minus 2 leaves 3.
        /// </summary>
        public void ConsumePackageItem(PackageInfoVO vo, bool notice = true)
        {
            var temp = GetItemByUserItemId(vo.userItemId);
            if (temp == null)
            {
                Debug.LogError("消耗虚无的包裹物品userItemId： " + vo.userItemId);
                return;
            }
            temp.num -= vo.num;
            if (temp.num <= 0)
                BagItems.Remove(temp);

            if (notice && PackageDataChanged != null) PackageDataChanged();
        }

        public void ConsumePackageItem(int userItemId, int num, bool notice = true)
        {
            var temp = GetItemByUserItemId(userItemId);
            if (temp == null)
            {
                Debug.LogError("消耗虚无的包裹物品userItemId： " + userItemId);
                return;
            }
            temp.num -= num;
            if (temp.num <= 0)
                BagItems.Remove(temp);

            if (notice && PackageDataChanged != null) PackageDataChanged();
        }

        /// <summary>
        /// Works like ConsumePackageItem: it reduces the stack by vo.num and drops the entry only
        /// when nothing is left.
        /// </summary>
        public void DelPackageItem(PackageInfoVO vo, bool notice = true)
        {
            var temp = GetItemByUserItemId(vo.userItemId);
            if (temp == null)
            {
                Debug.LogError("删除虚无的包裹物品： " + vo.userItemId);
                return;
            }
            temp.num -= vo.num;
            if (temp.num <= 0)
                BagItems.Remove(temp);

            if (notice && PackageDataChanged != null) PackageDataChanged();
        }

        /// <summary>
        /// Removes the whole entry whatever its count.
        /// </summary>
        public void DelPackageItem(int userItemId, bool notice = true)
        {
            var temp = GetItemByUserItemId(userItemId);

            if (temp == null)
            {
                Debug.LogError("删除虚无的包裹物品 userItemId： " + userItemId);
                return;
            }

            BagItems.Remove(temp);

            if (notice && PackageDataChanged != null) PackageDataChanged();
        }

        public void DelPackageItems(PackageInfoVO[] vos)
        {
            foreach (var packageInfoVO in vos)
            {
                DelPackageItem(packageInfoVO, false);
            }
            if (PackageDataChanged != null) PackageDataChanged();
        }

        /// <summary>
        /// Replaces the stored entry with the given object: the old one is removed and the new one
        /// is appended at the end, so the list order changes. When no entry matches, the error is
        /// logged and the new object is still appended.
        /// </summary>
        public void ModifyPackageItem(PackageInfoVO vo, bool notice = true)
        {
            var temp = GetItemByUserItemId(vo.userItemId);
            if (temp == null)
            {
                Debug.LogError("修改虚无的包裹物品userItemId： " + vo.userItemId);
            }
            BagItems.Remove(temp);
            BagItems.Add(vo);
            if (notice && PackageDataChanged != null) PackageDataChanged();
        }

        public void ModifyPackageItems(PackageInfoVO[] vos)
        {
            foreach (var packageInfoVO in vos)
            {
                ModifyPackageItem(packageInfoVO, false);
            }
            if (PackageDataChanged != null) PackageDataChanged();
        }

        /// <summary>
        /// Each non-null group raises its own PackageDataChanged, so one call can fire up to three
        /// events.
        /// </summary>
        public void ModifyPackage(PackageChangeVO vo)
        {
            if (vo.delItems != null)
                DelPackageItems(vo.delItems);
            if (vo.updateItems != null)
                ModifyPackageItems(vo.updateItems);
            if (vo.addItems != null)
                AddPackageItems(vo.addItems);
        }
        /// <summary>
        /// Returns null before the bag is loaded; otherwise it returns a new list of the entries
        /// whose item definition matches both type and sub type.
        /// </summary>
        public List<PackageInfoVO> GetItemsByType(ItemType type, int subType)
        {
            if (BagItems == null) return null;
            return
                BagItems.Select(t => t).Where(vo => vo.ItemVO.type == (int)type && vo.ItemVO.sub_type == subType).ToList();
        }

        /// <summary>
        /// Quality is a lower bound: quality 3 keeps items of the given type with quality 3 or
        /// higher.
        /// </summary>
        public List<PackageInfoVO> GetItemsByQuality(ItemType type, int quality)
        {
            if (BagItems == null) return null;
            return
                BagItems.Select(t => t)
                    .Where(vo => vo.ItemVO.type == (int)type && vo.ItemVO.quality >= quality)
                    .ToList();
        }

        // 指定id的物品数量
        public int GetItemNumById(int itemId, bool isEffect = true)
        {
            if (BagItems == null)
                return 0;

            IEnumerable<PackageInfoVO> temp;
            // With isEffect, an entry with et 0 never expires, and any other entry counts only
            // while et is later than the server time; e.g. at server time 1000, et 900 is skipped
            // and et 1200 is counted.
            if (isEffect)
            {
                int server = TimeManager.NowServer;
                temp = BagItems
                .Where(item => item.itemId == itemId
                    && (item.et == 0 || item.et > server));
            }
            else
            {
                temp = BagItems
                .Where(t => t.itemId == itemId);
            }

            // Sums num across all matching stacks, because one itemId can occupy several entries.
            int n = 0;
            foreach (var item in temp)
            {
                n += item.num;
            }
            return n;
        }

        /// <summary>
        /// 发送获取背包请求
        /// </summary>
        public void GetBag()
        {
            // The response replaces the whole bag through the PackageVO setter, which rebuilds
            // BagItems and raises PackageDataChanged.
            HTTP.JsonAct(UrlConfig.PACKAGE_GET, null, ret =>
            {
               Debug.Log("背包数据是什么啊"+ret.data.ToJson());

                PackageVO = ret.data.GetType<PackageVO>();
            }, true, false);

        }
    }
    /// <summary>
    /// Shape of the bag response; bagInfo is filled only until PackageModel takes it over.
    /// </summary>
    public class PackageVO
    {
        public int slot;
        public int nextOpenTime = 0;
        public int slotPrice;
        public PackageInfoVO[] bagInfo;
    }

    public class attribute
    {
        public oneattribute hp;//附加生命值
        public oneattribute hit;//附加命中
        public oneattribute attack;//附加攻击力
        public oneattribute armor;//附加防御
        public oneattribute dodge;//附加闪避
        public oneattribute crit;//附加暴击
        public oneattribute uncrit;//附加抗暴击
        public oneattribute holyAttack;//附加英灵攻击力
        public oneattribute holyArmor;//附加英灵防御力
        public oneattribute skill_level;//附加技能等级
    }
    /// <summary>
    /// One attribute bonus: its value and its quality.
    /// </summary>
    public class oneattribute
    {
        public int num;
        public int quality;
    }

    /// <summary>
    /// 背包物品列表
    /// </summary>
    public class PackageInfoVO
    {
        /// <summary>
        /// Per-player instance id, and the key for every add, consume, delete and modify in
        /// PackageModel; itemId only names the kind of item.
        /// </summary>
        public int userItemId;
        /// <summary>星级</summary>
        public int star;
        /// <summary>物品Id</summary>
        public int itemId;
        /// <summary>等级</summary>
        public int level;
        /// <summary>数量</summary>
        public int num;
        /// <summary>有效时间 (0为永久)</summary>
        public long et;

        /// <summary>
        //// 宝石
        /// </summary>
        public int[] gem;
        /// <summary>
        //// 洗炼属性 (0表示未洗练目前开服未上线)
        /// </summary>
        public int reforge;



        private ItemVO _itemVO;
        /// <summary>
        /// Looks up the item definition lazily and fetches it again when the cached one no longer
        /// matches itemId. An unknown id falls back to the definition for item 100 and logs the id,
        /// so sorting and filtering do not meet a null here as long as item 100 resolves.
        /// </summary>
        public ItemVO ItemVO
        {
            get
            {
                if (_itemVO == null || _itemVO.itemId != itemId)
                {
                    _itemVO = StaticHttpData.Instance.GetItem(itemId);
                }
                if (_itemVO == null)
                {
                    _itemVO = StaticHttpData.Instance.GetItem(100);
                    Debug.Log("itemId=" + itemId);
                }
                return _itemVO;
            }
        }
        public attribute attribute;



        #region 装备洗练使用
        public attribute original;
        public attribute newAttribute;
        public int currentStar;
        public int currentPercentage;
        public int nextPercentage;
        public int maxStar;
        #endregion

        /// <summary>
        /// Builds a new EquipmentVO on every read, so repeated reads do not share one instance.
        /// </summary>
        public EquipmentVO EquipmentVO
        {
            get
            {
                return new EquipmentVO(this);
            }
        }
        public override string ToString()
        {
            return string.Format("userItemId:{0}, itemId:{1}, level{2}, num{3}", userItemId, itemId, level, num);
        }
    }
}

/*
 * Holds the game's static configuration tables in memory as one shared singleton and answers
 * lookups against them. Each table is filled by its own Initialize method, which turns an array of
 * rows into a Dictionary keyed by one field of the row, or into a List for tables that are only
 * searched by scanning. The lookup methods then read those fields, so each Initialize call must
 * come before the getters for the same table, or the getters dereference a null field. Single
 * lookups mostly return null on a miss, while the GetAll methods build a fresh list each call. The
 * notice lookup alone can fall back to loading its table from a resource.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Config;
using Galletor.Hunter.Attribute;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Vip;
// using Galletor.Hunter.Type; (names no namespace: one of that name would hide System.Type in Galletor.Hunter.*)
using Galletor.Hunter.Model.Attribute;

namespace Galletor.Hunter.Util
{
    /// <summary>
    /// Shared holder for the config tables; every table field starts null and is set only by its
    /// Initialize method, and calling an Initialize method again replaces that table as a whole.
    /// </summary>
    public class StaticHttpData : Singleton<StaticHttpData>
    {
        /// <summary>
        /// Cache for GetLastStep; 0 means the highest guide step has not been worked out yet, so a
        /// result of 0 is worked out again on every call.
        /// </summary>
        private int lastStep = 0;
        /// <summary>
        /// Each dictionary maps one column of its row type to the row, and the Initialize method
        /// for that table chooses the column; for example npcs use npcId, role experience uses lv,
        /// advances use equip_id and vip rows use vip.
        /// </summary>
        private Dictionary<int, NpcVO> _npcs;
        private Dictionary<int, BagVO> _bags;
        private Dictionary<int, ItemVO> _items;
        private Dictionary<int, SkillVO> _skills;
        private Dictionary<int, PvpVo> _pvps;
        /// <summary>
        /// Tables held as lists rather than dictionaries are searched by scanning, because their
        /// lookups match on several fields or on a field that is not unique.
        /// </summary>
        private List<StarVo> _equipstars;
        private Dictionary<int, RoleExpVO> _roleExps;
        private Dictionary<int, EquipVO> _equips;
        private Dictionary<int, ArtifactVO> _artifacts;
        private Dictionary<int, AdvanceVO> _advances;
        private Dictionary<int, ShopItemVo> _ShopItem;
        private Dictionary<int, LoginAwardVO> _LoginAward;
        private Dictionary<int, SenceVO> _sences;
        private Dictionary<int, QuestVO> _quests;
        private List<NoticeVO> _Notice;
        private Dictionary<int, WorldBossVO> _worldBosses;
        private Dictionary<int, VIPVo> _Vip;
        private Dictionary<int, UnlockSystemVO> _unlockSystem;
        private Dictionary<int, TowerConfig> _towers;
        private Dictionary<int, EndlessConfig> _endlesses;
        private Dictionary<int, SenceCopyConfig> _senceCopies;
        private List<RechargeActivityVO> _rechargeActivitys;
        private Dictionary<int,ArtifactRewardVO> _artifactRewards;
        private Dictionary<int,DestinyChestVO> _destinyChests;
        private Dictionary<int,MeridiansVO> _meridians;
        private Dictionary<int,AcupointVO> _acupoints;
        private Dictionary<int, RechargeVO> _recharges;
        private List<RandomResetVO> _randomResets;
        private Dictionary<int, QuestionConfig> _questions;
        /// <summary>
        /// Guide rows are kept as raw JsonData keyed by their "step" value, and GetPlayerGuide and
        /// GetLastStep read them with string indexers.
        /// </summary>
        private Dictionary<int, JsonData> _playerGuides;
        private Dictionary<int, ExcShopVO> _excShops;
        private Dictionary<int, GemVO> _gems;
        private Dictionary<int, GulidVO> _gulids;
        private List<GuildBossVO> _gulidBosses;
        private Dictionary<int, DevelopScoreVO> _developScore;
        private Dictionary<int, TitleVo> _titles;
        private Dictionary<int, GodHeadStar> _godHeadStars;
        private Dictionary<int, GodHeadUP> _godHeadUps;
        private Dictionary<int, GodSacrificeVO> _godSacrifices;
        private Dictionary<int, RankActiveVO> _rankActives;
        private Dictionary<int, VipSenceVO> _vipSences;
        private Dictionary<int, ComposeVO> _composes;
        private Dictionary<int, SocietyManorVO> _societyManors;
        private Dictionary<int, HdArtifactLvVo> _hdArtifactLv;
		private Dictionary<int, DiscountsVO> _discounts;
		private Dictionary<int, TaskVO> _tasks;
		private Dictionary<int, GoldPointingVO> _goldpointing;
		private Dictionary<int, GodHeadConfVO> _godHeadConf;
		private Dictionary<int, GodHeadQuality> _godHeadQuality;
        public bool hasSetEnd = false;

        public StaticHttpData()
        {
        }

        //生成数据字典实例
        public void InitializeCards(NpcVO[] npcs)
        {
            // The array length is used as the starting capacity, so filling the table never needs
            // to resize; a null array throws here on Length.
            _npcs = new Dictionary<int, NpcVO>(npcs.Length);
            foreach (var npc in npcs)
            {
                // Dictionary.Add throws an ArgumentException if two rows share an npcId, so each
                // key must appear only once in the source array.
                _npcs.Add(npc.npcId, npc);
            }
        }
        //技能
        public void InitializeSkills(SkillVO[] skills)
        {
            _skills = new Dictionary<int, SkillVO>(skills.Length);
            foreach (var skill in skills)
            {
                // Keyed by skill id; a repeated id stops the load with an exception partway
                // through the loop, leaving the rows added before it in place.
                _skills.Add(skill.id, skill);
            }
        }
        public void InitializePvps(PvpVo[] pvps)
        {
            _pvps = new Dictionary<int, PvpVo>(pvps.Length);
            foreach (var pvp in pvps)
            {
                // Pvp rows are keyed by sid, not id; GetPvp looks them up by the same value.
                _pvps.Add(pvp.sid, pvp);
            }
        }
        public void InitializeEquipStars(StarVo[] equipstars)
        {
            // ToList copies the array into a new list, so later changes to the array's length do
            // not reach the stored list; GetEquipStarByTypeAndLevel scans it in array order.
            _equipstars = equipstars.ToList();
        }
        /// <summary>
        /// 玩家升级经验表
        /// </summary>
        /// <param name="roleExpsVO"></param>
        public void InitializeRoleExps(RoleExpVO[] roleExpsVO)
        {
            _roleExps = new Dictionary<int, RoleExpVO>(roleExpsVO.Length);
            foreach (var roleExp in roleExpsVO)
            {
                // Keyed by level, so GetRoleExp(level) reads the experience row for exactly that
                // level.
                _roleExps.Add(roleExp.lv, roleExp);
            }
        }
        //Equip
        public void InitializeEquips(EquipVO[] equipsVO)
        {
            _equips = new Dictionary<int, EquipVO>(equipsVO.Length);
            foreach (var equip in equipsVO)
            {
                // EquipVO uses a capitalised Id field as its key.
                _equips.Add(equip.Id, equip);
            }
        }
        /// <summary>
        /// 升星
        /// </summary>
        /// <param name="artifacts"></param>
        public void InitializeArtifact(ArtifactVO[] artifacts)
        {
            _artifacts = new Dictionary<int, ArtifactVO>(artifacts.Length);
            foreach (var artifact in artifacts)
            {
                _artifacts.Add(artifact.sid, artifact);
            }
        }
        /// <summary>
        /// 升阶
        /// </summary>
        /// <param name="advanceVO"></param>
        public void InitializeAdvance(AdvanceVO[] advanceVO)
        {
            _advances = new Dictionary<int, AdvanceVO>(advanceVO.Length);
            foreach (var advance in advanceVO)
            {
                // Advance rows are keyed by the equipment id they belong to, so GetAdvance takes
                // an equip id, not a row id.
                _advances.Add(advance.equip_id, advance);
            }
        }
        //商城一键购买道具
        public void InitializeShopItem(ShopItemVo[] shopItemVO)
        {
            _ShopItem = new Dictionary<int, ShopItemVo>(shopItemVO.Length);
            foreach (var shopitem in shopItemVO)
            {
                // Shop rows are keyed by their own id; GetShopItemByItemId and
                // GetAutoBuyItemByItemId instead scan these rows by item_id.
                _ShopItem.Add(shopitem.id, shopitem);
            }
        }
        public void InitializeLoginAward(LoginAwardVO[] loginAwardVo)
        {
            _LoginAward = new Dictionary<int, LoginAwardVO>(loginAwardVo.Length);
            foreach (var LoginAward in loginAwardVo)
            {
                // Login award rows are keyed by sid, and the two login award getters map a day
                // number onto that sid: days 1 to 7 use the sid directly, and month days are
                // shifted by 7.
                _LoginAward.Add(LoginAward.sid, LoginAward);
            }
        }
        public void InitializeNotice(NoticeVO[] NoticeVo)
        {
            // Kept as a list because GetRandomNoticeByType filters by type and may return any of
            // several matching rows.
            _Notice = NoticeVo.ToList();
        }
        public void InitializeRechargeActivity(RechargeActivityVO[] RechargeVo)
        {
            // Recharge activities are held as a list and found by type or sid through List.FindAll
            // and List.Find.
            _rechargeActivitys = RechargeVo.ToList();
        }
        /// <summary>
        /// 初始化Sence
        /// </summary>
        /// <param name="sences"></param>
        public void InitializeSences(SenceVO[] sences)
        {
            _sences = new Dictionary<int, SenceVO>(sences.Length);
            foreach (var sence in sences)
            {
                // Scene rows are keyed by sid and read back through GetSence.
                _sences.Add(sence.sid, sence);
            }
        }

        /// <summary>
        /// 初始化任务数据
        /// </summary>
        /// <param name="quests"></param>
        /// <returns></returns>
        public void InitializeQuests(QuestVO[] quests)
        {
            _quests = new Dictionary<int, QuestVO>(quests.Length);
            foreach (var quest in quests)
            {
                _quests.Add(quest.id, quest);
            }
        }

        /// <summary>
        /// 命格奖励表
        /// </summary>
        /// <param name="rewards"></param>
        public void InitializeArtifactRewards(ArtifactRewardVO[] rewards)
        {
            _artifactRewards = new Dictionary<int, ArtifactRewardVO>(rewards.Length);
            foreach (var reward in rewards)
            {
                // Keyed by sid, which GetArtifactRewardBySid takes as its argument.
                _artifactRewards.Add(reward.sid, reward);
            }
        }

        /// <summary>
        /// 天命宝库
        /// </summary>
        /// <param name="chests"></param>
        public void InitializeDestinyChests(DestinyChestVO[] chests)
        {
            _destinyChests = new Dictionary<int, DestinyChestVO>(chests.Length);
            foreach (var chest in chests)
            {
                _destinyChests.Add(chest.sid, chest);
            }
        }


        /// <summary>
        /// 经脉类型表
        /// </summary>
        /// <param name="meridians"></param>
        public void InitializeMeridians(MeridiansVO[] meridians)
        {
            _meridians = new Dictionary<int, MeridiansVO>(meridians.Length);
            foreach (var meridian in meridians)
            {
                _meridians.Add(meridian.sid, meridian);
            }
        }

        /// <summary>
        /// 经脉表
        /// </summary>
        /// <param name="acupoints"></param>
        public void InitializeAcupoints(AcupointVO[] acupoints)
        {
            _acupoints = new Dictionary<int, AcupointVO>(acupoints.Length);
            foreach (var acupoint in acupoints)
            {
                _acupoints.Add(acupoint.sid, acupoint);
            }
        }

        /// <summary>
        /// 充值表
        /// </summary>
        /// <param name="recharges"></param>
        public void InitializeRecharge(RechargeVO[] recharges)
        {
            _recharges = new Dictionary<int, RechargeVO>(recharges.Length);
            foreach (var recharg in recharges)
            {
                // Recharge rows are keyed by id; GetBuyRechargeByType scans the values because
                // type is not the key.
                _recharges.Add(recharg.id, recharg);
            }
        }

        public void InitializeRandomRest(RandomResetVO[] randoms)
        {
            // Reset rows are matched on quality and level together, so they are kept as a list.
            _randomResets = randoms.ToList();
        }

        public void InitializeGuide(JsonData[] datas)
        {
            _playerGuides = new Dictionary<int, JsonData>(datas.Length);
            foreach (JsonData data in datas)
            {
                // The JsonData indexer reads the "step" member and the explicit int cast converts
                // it; a row without that member or with a non-integer value stops the load.
                _playerGuides.Add((int)data["step"], data);
            }
        }
        public void InitializeExcShop(ExcShopVO[] shops)
        {
            _excShops = new Dictionary<int, ExcShopVO>(shops.Length);
            foreach (var shop in shops)
            {
                _excShops.Add(shop.id, shop);
            }
        }
        //宝石
        public void InitializeGem(GemVO[] gems)
        {
            _gems = new Dictionary<int, GemVO>(gems.Length);
            foreach (var gem in gems)
            {
                // Gems are keyed by sid and read back through GetGemBySid.
                _gems.Add(gem.sid, gem);
            }
        }

        //军团
        public void InitializeGulid(GulidVO[] gulids)
        {
            _gulids = new Dictionary<int, GulidVO>(gulids.Length);
            foreach (var gulid in gulids)
            {
                _gulids.Add(gulid.sid, gulid);
            }
        }

        public void InitializeGulidBoss(GuildBossVO[] guliBossVos)
        {
            // Guild boss rows are kept in their source order, and GetGulideBossByLvs returns that
            // order as an array.
            _gulidBosses = guliBossVos.ToList();
        }
        public void InitializeGoldPointing(GoldPointingVO[] golapointings)
        {
            _goldpointing = new Dictionary<int, GoldPointingVO>(golapointings.Length);
            foreach (var golapointing in golapointings)
            {
                // Keyed by id, although the getter getGoldPointingBySid names its argument sid.
                _goldpointing.Add(golapointing.id, golapointing);
            }
        }
        /// <summary>
        /// 开服发展积分活动表
        /// </summary>
        /// <param name="developScores"></param>
        public void InitializeDevelopScore(DevelopScoreVO[] developScores)
        {
            _developScore = new Dictionary<int, DevelopScoreVO>(developScores.Length);
            foreach (var developScore in developScores)
            {
                // Keyed by sid and read back through getDevelopBySid.
                _developScore.Add(developScore.sid, developScore);
            }
        }
        public void InitializeTitle(TitleVo[] titles)
        {
            _titles = new Dictionary<int, TitleVo>(titles.Length);
            foreach (var title in titles)
            {
                _titles.Add(title.id, title);
            }
        }

        #region 天神系列
        public void InitializeGodHeadStar(GodHeadStar[] godHeadStars)
        {
            _godHeadStars = new Dictionary<int, GodHeadStar>(godHeadStars.Length);
            foreach (var head in godHeadStars)
            {
                // Star rows are keyed by their own id, but GetGodHeadStarByIniId searches them by
                // ini_id, lv and star, so that key is not used for those lookups.
                _godHeadStars.Add(head.id, head);
            }
        }
        public void InitializeGodHeadUP(GodHeadUP[] godHeadUps)
        {
            _godHeadUps = new Dictionary<int, GodHeadUP>(godHeadUps.Length);
            foreach (var head in godHeadUps)
            {
                // Keyed by id, while GetGodHeadLvById matches on ini_id and lv by scanning the
                // values.
                _godHeadUps.Add(head.id, head);
            }
        }
        public void InitializeSacrifice(GodSacrificeVO[] GodSacrifices)
        {
            _godSacrifices = new Dictionary<int, GodSacrificeVO>(GodSacrifices.Length);
            foreach (var Sacrifice in GodSacrifices)
            {
                _godSacrifices.Add(Sacrifice.id, Sacrifice);
            }
        }


        #endregion

        public void InitializeRankActive(RankActiveVO[] RankActives)
        {
            _rankActives = new Dictionary<int, RankActiveVO>(RankActives.Length);
            foreach (var Top in RankActives)
            {
                // Keyed by sid; GetRankActiveByType scans these values by type.
                _rankActives.Add(Top.sid, Top);
            }
        }
        public void InitializeVipSence(VipSenceVO[] vipSences)
        {
            _vipSences = new Dictionary<int, VipSenceVO>(vipSences.Length);
            foreach (var sences in vipSences)
            {
                _vipSences.Add(sences.sid, sences);
            }
        }
        public void InitializeCompose(ComposeVO[] composes)
        {
            _composes = new Dictionary<int, ComposeVO>(composes.Length);
            foreach (var compose in composes)
            {
                // Keyed by sid; GetComposeByFirstItem scans the values by the first part of
                // item1_id.
                _composes.Add(compose.sid, compose);
            }
        }
        public void InitializeSocietyManor(SocietyManorVO[] SManors)
        {
            _societyManors = new Dictionary<int, SocietyManorVO>(SManors.Length);
            foreach (var manor in SManors)
            {
                // Keyed by sid, and GetManorCount reports how many rows were loaded here.
                _societyManors.Add(manor.sid, manor);
            }
        }
        public void InitializeHdArtifactLv(HdArtifactLvVo[] SDatas)
        {
            _hdArtifactLv = new Dictionary<int, HdArtifactLvVo>(SDatas.Length);
            foreach (var hdArtifact in SDatas)
            {
                // The level table is keyed by its type field, so there is one row per type and a
                // repeated type throws.
                _hdArtifactLv.Add(hdArtifact.type, hdArtifact);
            }
        }
		/// <summary>
		/// 折扣表
		/// </summary>
		public void InitializeDiscounts(DiscountsVO[] SDiscounts){
			_discounts = new Dictionary<int, DiscountsVO>(SDiscounts.Length);
			foreach (var Sdiscount in SDiscounts)
			{
				// Discount rows are keyed by id.
				_discounts.Add(Sdiscount.id,Sdiscount);
			}
		}
		public List<DiscountsVO> GetAllDiscounts(){
			// Builds a new list on each call by reading every key back out of the dictionary, so
			// the order is the dictionary's key enumeration order; the caller may change the list
			// without affecting the table.
			return _discounts.Keys.Select(delegate(int id) {
				return _discounts[id];
			}).ToList();
		}
		public DiscountsVO GetDiscounts(int id){
			DiscountsVO descount=null;
			// TryGetValue sets descount to null on a miss, so both branches return the same result
			// that TryGetValue produced.
			if(_discounts.TryGetValue(id,out descount))
			return descount;
			else
				return null;
		}
		/// <summary>
		/// 任务表
		/// </summary>
		public void InitializeTasks(TaskVO[] STasks){
			_tasks = new Dictionary<int, TaskVO>(STasks.Length);
			foreach (var Stask in STasks)
			{
				// Task rows are keyed by id; a duplicate id throws from Add.
				_tasks.Add(Stask.id,Stask);
			}
		}
		public List<TaskVO> GetAllTasks(){
			return _tasks.Keys.Select(delegate(int id) {
				return _tasks[id];
			}).ToList();
		}
		public TaskVO GetTasks(int id){
			TaskVO task=null;
			if(_tasks.TryGetValue(id,out task))
				return task;
			else
				return null;
		}
		//获取npc
        public List<NpcVO> GetAllNpcs()
        {
            // Each call allocates a fresh list of all npcs in key enumeration order.
            return _npcs.Keys.Select(delegate(int id)
            {
                return _npcs[id];
            }).ToList();
        }
        //从npc编号获取相应的npc
        public NpcVO GetNpc(int npcId)
        {
            NpcVO npc = null;
            // Returns null for an unknown npcId instead of throwing as the dictionary indexer
            // would.
            if (_npcs.TryGetValue(npcId, out npc))
                return npc;
            else
                return null;
        }
        //获取所有技能
        public List<SkillVO> GetAllSkills()
        {
            return _skills.Keys.Select(delegate(int id)
            {
                return _skills[id];
            }).ToList();
        }
        //根据技能id获取技能
        public SkillVO GetSkill(int skillId)
        {
            SkillVO skill = null;
            if (_skills.TryGetValue(skillId, out skill))
                return skill;
            else
                return null;
        }
        /// <summary>
        /// Uses the out value directly: TryGetValue leaves vo null when sid is absent, so no branch
        /// is needed.
        /// </summary>
        public PvpVo GetPvp(int sid)
        {
            PvpVo vo;
            _pvps.TryGetValue(sid, out vo);
            return vo;
        }
        /// <summary>
        /// Linear scan that returns the first row whose star, level and quality all match, or null
        /// when no row matches; with duplicates only the earliest in the source array is ever
        /// returned.
        /// </summary>
        public StarVo GetEquipStarByTypeAndLevel(int star, int level, int quality)
        {
            foreach (var vo in _equipstars)
            {
                if (vo.quality == quality && vo.level == level && vo.star == star)
                    return vo;
            }
            return null;
        }
        //获取命格
        public ArtifactVO GetArtifact(int sid)
        {
            ArtifactVO artifact = null;
            if (_artifacts.TryGetValue(sid, out artifact))
                return artifact;
            else
                return null;
        }
        /// <summary>
        /// Gives 0 instead of null when no row exists for the level, so callers cannot tell a
        /// missing level from a row whose exp is 0.
        /// </summary>
        public double GetRoleExp(int level)
        {
            RoleExpVO vo;
            _roleExps.TryGetValue(level, out vo);
            // The exp value is returned as a double whatever the level.
            return vo == null ? 0 : vo.exp;
        }
        /// <summary>
        /// Like GetPvp, returns the out value directly, which is null on a miss.
        /// </summary>
        public SenceVO GetSence(int sid)
        {
            SenceVO sence = null;
            _sences.TryGetValue(sid, out sence);
            return sence;
        }
        public void InitializeBags(BagVO[] bags)
        {
            // Bag rows are keyed by their capitalised Id field.
            _bags = new Dictionary<int, BagVO>(bags.Length);
            foreach (var bag in bags)
            {
                _bags.Add(bag.Id, bag);
            }
        }
        //获取所有背包
        public List<BagVO> GetAllBags()
        {
            return _bags.Keys.Select(delegate(int id)
            {
                return _bags[id];
            }).ToList();
        }
        /// <summary>
        /// Sums the diamond price of bags at list positions start up to count - 1, so count is an
        /// end index, not a length; for start 2 and count 5 it adds positions 2, 3 and 4.
        /// </summary>
        public int GetAllBagsPrice(int start,int count)
        {
            int price = 0;
            // If start is not below count the loop never runs and the price is 0; an end beyond
            // the bag count throws ArgumentOutOfRangeException.
            for (int i = start; i < count; i++)
            {
                // Positions refer to the order GetAllBags returns, which rebuilds the list on each
                // pass; diamond is stored as a string and int.Parse throws FormatException on text
                // that is not a whole number.
                price += int.Parse(GetAllBags()[i].diamond);                
            }
            return price;
        }
        //根据背包Id获取背包
        public BagVO GetBag(int bagId)
        {
            BagVO bag = null;
            if (_bags.TryGetValue(bagId, out bag))
                return bag;
            else
                return null;
        }
        public void InitializeItems(ItemVO[] items)
        {
            _items = new Dictionary<int, ItemVO>(items.Length);
            foreach (ItemVO item in items)
            {
                // Items are keyed by itemId.
                _items.Add(item.itemId, item);
            }
        }
        //获取所有道具
        public List<ItemVO> GetAllItems()
        {
            return _items.Keys.Select(delegate(int id)
            {
                return _items[id];
            }).ToList();
        }
        //根据道具Id获取道具
        public ItemVO GetItem(int itemId)
        {
            // A missing item yields null.
            ItemVO item = null;
            if (_items.TryGetValue(itemId, out item))
                return item;
            else
                return null;
        }

        //获取所有装备
        public List<EquipVO> GetAllEquips()
        {
            // Returns all equipment rows as a new list in key enumeration order.
            return _equips.Keys.Select(delegate(int Id)
            {
                return _equips[Id];
            }).ToList();
        }
        //根据装备Id获取装备
        public EquipVO GetEquip(int equipId)
        {
            EquipVO equip = null;
            if (_equips.TryGetValue(equipId, out equip))
                return equip;
            else
                return null;
        }

        public List<AdvanceVO> GetAllAdvances()
        {
            // Builds a new list of advance rows; the order follows the equip_id keys as the
            // dictionary enumerates them.
            return _advances.Keys.Select(delegate (int id)
            {
                return _advances[id];
            }).ToList();
        }
        /// <summary>
        /// 获取进阶信息
        /// </summary>
        /// <param name="equipId"></param>
        /// <returns></returns>
        public AdvanceVO GetAdvance(int equipId)
        {
            // The argument is an equipment id because the table was keyed by equip_id in
            // InitializeAdvance.
            AdvanceVO advance = null;
            if (_advances.TryGetValue(equipId, out advance))
                return advance;
            else
                return null;
        }

        /// <summary>
        /// 根据sid获取ShopItem
        /// </summary>
        /// <param name="ShopItemId"></param>
        /// <returns></returns>
        public ShopItemVo GetShopItem(int ShopItemId)
        {
            ShopItemVo shopItem = null;

            // Looks up by the shop row's own id, not by the item it sells.
            if (_ShopItem.TryGetValue(ShopItemId, out shopItem))
                return shopItem;
            else
                return null;
        }

        /// <summary>
        /// 根据ItemId获取ShopItem
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public ShopItemVo GetShopItemByItemId(int itemId)
        {
           // Scans every shop row and keeps those selling itemId whose discount is 10 and whose
           // type is 1, giving the undiscounted type 1 entry for the item.
           List<ShopItemVo> ret = _ShopItem.Keys.Select(delegate (int id)
                                                        {
                                                            return _ShopItem[id];
                                                        }).Where(delegate(ShopItemVo item)
                                                                {
                                                                    if (item.discount == 10
                                                                        && item.type == 1
                                                                        && item.item_id == itemId)
                                                                    {
                                                                        return true;
                                                                    }
                                                                    return false;
                                                                }).ToList();
            // The count check only logs; it does not stop the method from going on to index the
            // result.
            if (ret.Count!=1)
            {
                UnityEngine.Debug.LogError("ret is error");
            }
            // With several matches the first in key enumeration order is returned; with no match
            // the logged error is followed by an ArgumentOutOfRangeException here.
            return ret[0];
        }
        /// <summary>
        /// 根据ItemId获取AutoShopItem
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public ShopItemVo GetAutoBuyItemByItemId(int itemId)
        {
            // Same scan as GetShopItemByItemId but without the discount condition, so any type 1
            // row selling the item can match.
            List<ShopItemVo> ret = _ShopItem.Keys.Select(delegate(int id)
            {
                return _ShopItem[id];
            }).Where(delegate(ShopItemVo item)
            {
                if (item.type == 1
                    && item.item_id == itemId)
                {
                    return true;
                }
                return false;
            }).ToList();
            // No count check here: the first match is returned, and an empty result throws
            // ArgumentOutOfRangeException.
            return ret[0];
        }
        /// <summary>
        /// 获取每天七天签到信息
        /// </summary>
        /// <param name="Date">type事先定好为1</param>
        public LoginAwardVO GetSevenLoginAward(int Date)
        {
            LoginAwardVO loginaward = null;
            
                // Days above 7 are refused with a logged error and null; days of 7 or below,
                // including 0 and negatives, go on to the lookup, which returns null for keys that
                // do not exist.
                if (Date > 7) {
				UnityEngine.Debug.LogError ("SevenDay Award Date >7");
				return null;
			}
			else if (_LoginAward.TryGetValue(Date, out loginaward))
                return loginaward;
            else
                return null;
        }
        /// <summary>
        /// 获取每月Date号签到信息
        /// </summary>
        /// <param name="Date">type事先定好为2</param>
        public LoginAwardVO GetMonthLoginAward(int Date)
        {
            LoginAwardVO loginaward = null;
            // Month days are shifted past the seven-day rows, so month day 1 reads sid 8 and day 3
            // reads sid 10.
            if (_LoginAward.TryGetValue(Date+7, out loginaward))
                return loginaward;
            else
                return null;
        }
        public string GetRandomNoticeByType(int type)
        {
            // When InitializeNotice has not run, the table is parsed from the Configs/Notice
            // resource for this call only; the parsed list is not stored in _Notice, so the load
            // repeats on each call until InitializeNotice runs.
            var data = _Notice ?? JsonMapper.ToObject(UnityEngine.Resources.Load(ResourceManager.GetPath(false, true, "Configs/Notice")).ToString()).GetType<NoticeVO[]>().ToList();
            // FindAll returns a new list of every notice with the requested type, in list order.
            List<NoticeVO> vos = data.FindAll(delegate (NoticeVO vo)
            {
                if (vo.type == type)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            });

            // Random.Range with int arguments excludes the upper bound, so with 4 matches index is
            // 0 to 3; with none, Range(0, 0) gives 0 and vos[0] throws
            // ArgumentOutOfRangeException.
            int index = UnityEngine.Random.Range(0, vos.Count);
            return vos[index].desc;
        }

        /// <summary>
        /// 根据任务Id获取任务
        /// </summary>
        /// <param name="questId"></param>
        /// <returns></returns>
        public QuestVO GetQuest(int questId)
        {
            QuestVO quest = null;
            // Null when no quest with that id was loaded.
            if (_quests.TryGetValue(questId, out quest))
                return quest;
            else
                return null;
        }
        /// <summary>
        /// 获取基于参照任务的上一个任务
        /// </summary>
        /// <param name="questId"></param>
        /// <returns></returns>
        public QuestVO GetLastQuest(int questId)
        {
            QuestVO quest = null;
            // Finds the quest that points forward to questId through next_id, so this walks the
            // quest chain one step backward; the first such quest met in enumeration wins, and
            // null means questId starts a chain or is unknown.
            foreach (var vo in _quests)
            {
                if (vo.Value.next_id == questId)
                {
                    quest = vo.Value;
                    break;
                }
            }
            return quest;
        }

        /// <summary>
        /// 初始化WorldBosses数据
        /// </summary>
        /// <param name="worldbosses"></param>
        /// <returns></returns>
        public void InitializeWorldBosses(WorldBossVO[] worldbosses)
        {
            _worldBosses = new Dictionary<int, WorldBossVO>(worldbosses.Length);
            foreach (var boss in worldbosses)
            {
                // World bosses are keyed by id; a repeated id throws from Add.
                _worldBosses.Add(boss.id, boss);
            }
        }
        /// <summary>
        /// 根据worldBoss Id获取worldBoss
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public WorldBossVO GetWorldBoss(int id)
        {
            WorldBossVO world = null;
            if (_worldBosses.TryGetValue(id, out world))
                return world;
            else
                return null;
        }
        /// <summary>
        /// 获取所有世界boss信息
        /// </summary>
        /// <returns></returns>
        public List<WorldBossVO> GetAllWorldBoss()
        {
            // Returns every world boss as a new list in key enumeration order.
            return _worldBosses.Keys.Select(delegate (int id)
            {
                return _worldBosses[id];
            }).ToList();
        }

        /// <summary>
        /// 初始化Vip数据
        /// </summary>
        /// <param name="vips"></param>
        public void InitializeVips(VIPVo[] vips)
        {
            _Vip = new Dictionary<int, VIPVo>(vips.Length);
            foreach (var vip in vips)
            {
                // Keyed by the row's vip level, so GetVipByVipLevel(lv) is a direct lookup.
                _Vip.Add(vip.vip, vip);
            }
        }
        /// <summary>
        /// 根据Vip等级获取Vip信息
        /// </summary>
        /// <returns></returns>
        public VIPVo GetVipByVipLevel(int lv)
        {
            VIPVo vip = null;
            if (_Vip.TryGetValue(lv, out vip))
                return vip;
            else
                return null;
        }

        /// <summary>
        /// 获取vip数据最大等级
        /// </summary>
        /// <returns></returns>
        public int VipMaxLv()
        {
            // Count - 1 equals the highest level only when the vip rows run without gaps from
            // level 0; with 16 rows for levels 0 to 15 it returns 15.
            return _Vip.Count - 1;
        }

        /// <summary>
        /// vip副本信息
        /// </summary>
        /// <param name="sid"></param>
        /// <returns></returns>
        public VipSenceVO GetVipSenceBySid(int sid)
        {
            VipSenceVO vipSence = null;
            // Vip scene rows are keyed by sid.
            if (_vipSences.TryGetValue(sid, out vipSence))
                return vipSence;
            else
                return null;
        }

        public List<VipSenceVO> GetAllVipSence()
        {
            // Builds a new list of all vip scene rows on each call.
            return _vipSences.Keys.Select(delegate (int sid)
            {
                return _vipSences[sid];
            }).ToList();
        }

        /// <summary>
        /// 初始化解锁系统表
        /// </summary>
        /// <param name="unlockSystems"></param>
        public void InitializeUnlockSystem(UnlockSystemVO[] unlockSystems)
        {
            _unlockSystem = new Dictionary<int, UnlockSystemVO>(unlockSystems.Length);
            foreach (var unlock in unlockSystems)
            {
                // Unlock rows are keyed by id, which GetUnlockSystem compares with the numeric
                // value of a ModuleEnum.
                _unlockSystem.Add(unlock.id, unlock);
            }
        }

        /// <summary>
        /// 根据模块编号获取该模块的解锁数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public UnlockSystemVO GetUnlockSystem(ModuleEnum id)
        {
            UnlockSystemVO unlock = null;
            // The enum is cast to its underlying int to match the id the row was stored under.
            if (_unlockSystem.TryGetValue((int)id, out unlock))
            {
                return unlock;
            }
            return null;
        }

        /// <summary>
        /// 获取当前解锁系统中最大的解锁等级
        /// </summary>
        /// <returns></returns>
        public int GetMaxUnlockSystemLevel()
        {
            // Starts from 0, so an empty table, or one whose unlock levels are all 0 or below,
            // gives 0.
            int lv = 0;
            foreach (var keyValue in _unlockSystem)
            {
                if (keyValue.Value.unlock_lv > lv)
                    lv = keyValue.Value.unlock_lv;
            }
            return lv;
        }

        /// <summary>
        /// 根据等级获取当前等级的解锁信息，一个等级包含有多个系统时将返回数组，否则返回对象
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public UnlockSystemVO[] GetUnlockSystemByLevel(int level)
        {
            List<UnlockSystemVO> unlocks = new List<UnlockSystemVO>();
            foreach (var keyValue in _unlockSystem)
            {
                // Collects every system whose unlock level equals level exactly, so several
                // systems can unlock at the same level.
                if (keyValue.Value.unlock_lv == level)
                {
                    unlocks.Add(keyValue.Value);
                }
            }

            // An empty match gives null rather than an empty array, so callers must check for
            // null.
            return unlocks.Count > 0 ? unlocks.ToArray() : null;
        }

        /// <summary>
        /// 获取下一解锁系统信息
        /// </summary>
        /// <returns></returns>
        public UnlockSystemVO GetNextUnlockSystemByLevel(int level)
        {
            // The default is a new, empty UnlockSystemVO, so when no system unlocks above level
            // the caller gets that object rather than null.
            UnlockSystemVO unlock = new UnlockSystemVO();
            // Null is returned only when the unlock table was never loaded.
            if (null == _unlockSystem)
                return null;
            foreach (var keyValue in _unlockSystem)
            {
                // Takes the first row in dictionary enumeration order whose unlock level is above
                // level; this is the lowest such level only if the rows were loaded in rising
                // level order.
                if (keyValue.Value.unlock_lv > level)
                {
                    unlock = keyValue.Value;
                    break;
                }
            }
            return unlock;
        }

        public void InitializeTowers(TowerConfig[] towers)
        {
            _towers = new Dictionary<int, TowerConfig>(towers.Length);
            foreach (TowerConfig tower in towers)
            {
                // Towers are keyed by id and read back through GetTower.
                _towers.Add(tower.id, tower);
            }
        }

        public TowerConfig GetTower(int id)
        {
            TowerConfig tower = null;
            if (_towers.TryGetValue(id, out tower))
                return tower;
            else
                return null;
        }

        public void InitializeEndless(EndlessConfig[] endlesses)
        {
            _endlesses = new Dictionary<int, EndlessConfig>(endlesses.Length);
            foreach (EndlessConfig endless in endlesses)
            {
                // Endless rows are keyed by id.
                _endlesses.Add(endless.id, endless);
            }
        }

        public EndlessConfig GetEndless(int id)
        {
            EndlessConfig endless = null;
            if (_endlesses.TryGetValue(id, out endless))
                return endless;
            else
                return null;
        }

        public List<EndlessConfig> GetAllEndlessList()
        {
            // Returns all endless rows as a new list in key enumeration order.
            return _endlesses.Keys.Select(delegate (int id)
            {
                return _endlesses[id];
            }).ToList();
        }

        public void InitializeSenceCopy(SenceCopyConfig[] senceCopies)
        {
            _senceCopies = new Dictionary<int, SenceCopyConfig>(senceCopies.Length);
            foreach (SenceCopyConfig tower in senceCopies)
            {
                // Copy scenes are keyed by sid, which GetSenceCopy takes as its id argument.
                _senceCopies.Add(tower.sid, tower);
            }
        }

        public SenceCopyConfig GetSenceCopy(int id)
        {
            SenceCopyConfig senceCopy = null;
            if (_senceCopies.TryGetValue(id, out senceCopy))
                return senceCopy;
            else
                return null;
        }

        public List<RechargeActivityVO> GetRechargeByType(int type)
        {
            // FindAll returns a new list that is empty, not null, when no activity has the type.
            var vos = _rechargeActivitys.FindAll(delegate (RechargeActivityVO item) {
                if (item.type == type)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            });

            return vos;
        }



        public RechargeActivityVO GetRechargeBySid(int sid)
        {
            // Find returns the first activity with the sid, or null when none has it.
            var vo = _rechargeActivitys.Find(delegate (RechargeActivityVO item) {
                if (item.sid == sid)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            });

            return vo;
        }

        /// <summary>
        /// 命格转盘数据
        /// </summary>
        /// <param name="sid"></param>
        /// <returns></returns>
        public ArtifactRewardVO GetArtifactRewardBySid(int sid)
        {
            ArtifactRewardVO artifactReward = null;
            // Null when the sid is not in the reward table.
            if (_artifactRewards.TryGetValue(sid, out artifactReward))
                return artifactReward;
            else
                return null;
        }

        public DestinyChestVO GetChestBySid(int sid)
        {
            DestinyChestVO chestVo = null;
            // Returns the chest row for the sid, or null.
            if (_destinyChests.TryGetValue(sid, out chestVo))
                return chestVo;
            else
                return null;
        }

        /// <summary>
        /// 经脉类型表
        /// </summary>
        /// <param name="sid"></param>
        /// <returns></returns>
        public MeridiansVO GetMeridiansBySid(int sid)
        {
            MeridiansVO meridianVo = null;
            // Meridian type rows are looked up by sid.
            if (_meridians.TryGetValue(sid, out meridianVo))
                return meridianVo;
            else
                return null;
        }

        /// <summary>
        /// 经脉表
        /// </summary>
        /// <param name="sid"></param>
        /// <returns></returns>
        public AcupointVO GetAcupointBySid(int sid)
        {
            AcupointVO acupointVo = null;
            // Acupoint rows are looked up by sid.
            if (_acupoints.TryGetValue(sid, out acupointVo))
                return acupointVo;
            else
                return null;
        }

        public List<RechargeVO> GetAllRechargeList()
        {
            // Builds a new list of all recharge rows in key enumeration order.
            return _recharges.Keys.Select(delegate (int id)
            {
                return _recharges[id];
            }).ToList();
        }

        public RechargeVO GetBuyRechargeByType(int type)
        {
            // Returns the first recharge row of the given type in enumeration order, or null.
            foreach (var keyValue in _recharges)
            {
                if (keyValue.Value.type == type)
                {
                    return keyValue.Value;
                }
            }
            return null;
        }
        public RechargeVO GetBuyRechargeByID(int ID)
        {
            // The table is keyed by id, so this scan gives the same row a dictionary lookup by ID
            // would.
            foreach (var keyValue in _recharges)
            {
                if (keyValue.Value.id == ID)
                {
                    return keyValue.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// 重随表
        /// </summary>
        /// <param name="type"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public RandomResetVO GetRandomResetByTypeAndLevel(int type, int level)
        {
            foreach (RandomResetVO reset in _randomResets)
            {
                // The type argument is compared with the row's quality field; the first row with
                // both quality and level equal is returned, else null.
                if (reset.quality == type && reset.level == level)
                    return reset;
            }
            return null;
        }

        /// <summary>
        /// 问卷数据
        /// </summary>
        /// <param name="questions"></param>
        public void InitializeQuestions(QuestionConfig[] questions)
        {
            _questions = new Dictionary<int, QuestionConfig>(questions.Length);
            foreach (var quest in questions)
            {
                // Questions are keyed by sid, which GetQuestion takes as its id argument.
                _questions.Add(quest.sid, quest);
            }
        }

        public QuestionConfig GetQuestion(int id)
        {
            QuestionConfig question = null;
            if (_questions.TryGetValue(id, out question))
            {
                return question;
            }

            return null;
        }

        public int GetPlayerGuide(int step)
        {
            JsonData data = null;
            _playerGuides.TryGetValue(step, out data);
            // When step is not in the table, data stays null and reading "sid" throws
            // NullReferenceException; otherwise the explicit cast converts the JSON value to int.
            return (int)data["sid"];
        }

        /// <summary>
        /// 获取最大的新手引导步数
        /// </summary>
        /// <returns></returns>
        public int GetLastStep()
        {
            // A nonzero cached value is returned at once and kept for the life of the singleton,
            // including after InitializeGuide loads new guide rows.
            if (lastStep != 0)
            {
                return lastStep;
            }

            // Counts upward from step 1 and stops at the first step that is missing or stored as
            // null; with steps 1, 2, 3 and 5 the loop stops at 4 and the result is 3.
            int step = 1;
            while (true)
            {
                JsonData data = null;
                if (_playerGuides.TryGetValue(step, out data))
                {
                    // A stored null value ends the run the same way a missing key does.
                    if(data==null)
                    {
                        break;
                    }
                    step++;
                }else
                {
                    break;
                }
            }

            // The step that failed is one past the last present one; if step 1 is missing the
            // result is 0, which is not cached.
            lastStep = step - 1;

            return lastStep;
        }

        public ExcShopVO GetExcShopBySid(int sid)
        {
            ExcShopVO excShop = null;
            // Null when the sid is not in the exchange table.
            if (_excShops.TryGetValue(sid, out excShop))
                return excShop;
            else
                return null;
        }

        /// <summary>
        /// 获取兑换表类型为1的条目，这个类型代表的道具是可以进行身上宝石兑换的
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public ExcShopVO GetExcShopType1ByItem(int itemId)
        {
            // Keeps type 1 exchange rows for the item; the count check below expects exactly one
            // such row per item.
            List<ExcShopVO> ret = _excShops.Keys.Select(delegate (int id)
            {
                return _excShops[id];
            }).Where(delegate (ExcShopVO item)
            {
                if (item.type == 1
                    && item.item_id == itemId)
                {
                    return true;
                }
                return false;
            }).ToList();
            // Only logs when the count is not 1; with several matches the first in key enumeration
            // order is returned, and with none ret[0] throws ArgumentOutOfRangeException.
            if (ret.Count != 1)
            {
                UnityEngine.Debug.LogError("ret is error");
            }
            return ret[0];
        }

        public GemVO GetGemBySid(int sid)
        {
            GemVO gem = null;
            if (_gems.TryGetValue(sid, out gem))
                return gem;
            else
                return null;
        }

        public GulidVO getGulidBySid(int sid)
        {
            GulidVO gulid = null;
            // Guild rows are looked up by sid.
            if (_gulids.TryGetValue(sid, out gulid))
                return gulid;
            else
                return null;
        }
		public GoldPointingVO getGoldPointingBySid(int sid)
		{
			GoldPointingVO goldpoint = null;
			// The sid argument is looked up against the id key used in InitializeGoldPointing.
			if (_goldpointing.TryGetValue(sid, out goldpoint))
				return goldpoint;
			else
				return null;
		}
		public GuildBossVO[] GetGulideBossByLvs()
        {
            // Returns a new array in the order the rows were loaded, without filtering by level.
            return _gulidBosses.ToArray();
        }

        public DevelopScoreVO getDevelopBySid(int sid)
        {
            DevelopScoreVO developScore = null;
            if (_developScore.TryGetValue(sid, out developScore))
                return developScore;
            else
                return null;
        }
        public TitleVo getTitleById(int id)
        {
            TitleVo title = null;
            // Titles are looked up by id.
            if (_titles.TryGetValue(id, out title))
                return title;
            else
                return null;
        }
        public List<TitleVo> GetAllTitleList()
        {
            // Returns all titles as a new list in key enumeration order.
            return _titles.Keys.Select(delegate (int id)
            {
                return _titles[id];
            }).ToList();
        }


        public void InitializeGodHead(GodHeadConfVO[] Sdata)
        {
            _godHeadConf = new Dictionary<int, GodHeadConfVO>(Sdata.Length);
            foreach (var head in Sdata)
            {
                // God head config rows are keyed by id, while GetGodHeadByIniId searches by
                // ini_id.
                _godHeadConf.Add(head.id, head);
            }
        }

        public GodHeadConfVO GetGodHeadByIniId(int initId)
        {
            GodHeadConfVO godHeadConfVo = null;
            // Scans for the first row whose ini_id matches and returns it, or null when none
            // matches.
            foreach (var keyvaule in _godHeadConf)
            {
                if (keyvaule.Value.ini_id == initId)
                {
                    godHeadConfVo=keyvaule.Value;
                    return godHeadConfVo;
                }
            }
            return godHeadConfVo;
        }

        public List<GodHeadConfVO> GetGodHeadList()
        {
            // Returns all god head config rows as a new list in key enumeration order.
            return _godHeadConf.Keys.Select(delegate (int id)
            {
                return _godHeadConf[id];
            }).ToList();
        }

        #region 天神信息

        /// <summary>
        /// 获得天神品质表
        /// </summary>
        /// <param name="Sdata"></param>
        public void InitializeGodHeadQuality(GodHeadQuality[] Sdata)
        {
            _godHeadQuality = new Dictionary<int, GodHeadQuality>(Sdata.Length);
            foreach (var head in Sdata)
            {
                _godHeadQuality.Add(head.id, head);
            }
        }
        /// <summary>
        /// 获得天神品质表--INI
        /// </summary>
        /// <param name="initId"></param>
        /// <param name="quality"></param>
        public GodHeadQuality GetGodHeadQualityByIniId(int initId, int quality)
        {
            GodHeadQuality godHeadConfVo = null;
            foreach (var keyvaule in _godHeadQuality)
            {
                // Needs both ini_id and quality to match; the first such row in enumeration order
                // is returned, else null.
                if (keyvaule.Value.ini_id == initId && keyvaule.Value.quality == quality)
                {
                    godHeadConfVo = keyvaule.Value;
                    return godHeadConfVo;
                }
            }
            return godHeadConfVo;
        }

        /// <summary>
        /// 获得天神星星表--INI ===默认
        /// </summary>
        /// <param name="initId"></param>
        /// <param name="lv"></param>
        /// <param name="star"></param>
        /// <returns></returns>
        public GodHeadStar GetGodHeadStarByIniId(int initId, int lv = 1, int star = 1)
        {
            GodHeadStar godHeadConfVo = null;
            foreach (var keyvaule in _godHeadStars)
            {
                // With the default arguments this finds the level 1, star 1 row for the ini_id;
                // all three fields must match, and a miss gives null.
                if (keyvaule.Value.ini_id == initId && keyvaule.Value.lv == lv && keyvaule.Value.star == star)
                {
                    godHeadConfVo = keyvaule.Value;
                    return godHeadConfVo;
                }
            }
            return godHeadConfVo;
        }

        /// <summary>
        /// 获得天神星级表详细
        /// </summary>
        /// <param name="id"></param>
        /// <param name="lev"></param>
        /// <returns></returns>
        public GodHeadUP GetGodHeadLvById(int id, int lev)
        {
            foreach (var keyValue in _godHeadUps)
            {
                // Matches ini_id and lv, so the id argument is an ini_id, not the table key.
                if (keyValue.Value.ini_id == id && keyValue.Value.lv == lev)
                {
                    return keyValue.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// 祭祀消耗索引
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public GodSacrificeVO GetGodSacrificeById(int id)
        {
            GodSacrificeVO gsv = null;
            // Sacrifice rows are looked up by id.
            if (_godSacrifices.TryGetValue(id, out gsv))
                return gsv;
            else
                return null;
        }

        #endregion 

        /// <summary>
        /// 获取开服排行榜活动
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public RankActiveVO GetRankActiveByType(int type)
        {

            RankActiveVO rankActive = null;
            // Returns the first rank activity of the given type in enumeration order, or null when
            // none has it.
            foreach (var keyValue in _rankActives)
            {
                if (keyValue.Value.type == type)
                {
                    rankActive = keyValue.Value;
                    break;
                }
            }
            return rankActive;
        }

        public ComposeVO GetComposeBySid(int sid)
        {
            ComposeVO composeVo = null;
            // Null for an unknown sid.
            if (_composes.TryGetValue(sid,out composeVo))
            {
                return composeVo;
            }
            else
                return null;
        }

        public ComposeVO GetComposeByFirstItem(string item)
        {
            ComposeVO comVo = null;

            foreach (var keyValue in _composes)
            {
                // item1_id is split on underscores and only its first part is compared, so for
                // "1001_5" the part compared is "1001"; a null item1_id throws here.
                string[] strs = keyValue.Value.item1_id.Split('_');
                // The match is on string equality, so "1001" and "01001" do not match each other.
                if (strs[0] == item)
                {
                    comVo = keyValue.Value;
                    break;
                }
            }
            return comVo;
        }
        public SocietyManorVO GetSocietyManorBySid(int sid)
        {
            SocietyManorVO manor = null;
            if(_societyManors.TryGetValue(sid,out manor))
            {
                return manor;
            }
            else
                return null;
        }
        public int GetManorCount()
        {
            // Number of manor rows loaded.
            return _societyManors.Count;
        }
        /// <summary>
        /// 获取天命等阶数据
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public  HdArtifactLvVo GetHdArtifactLvByType(int type)
        {
            HdArtifactLvVo hdArtifact=null;
            // Returns the row for the type, or null when that type was not loaded.
            return _hdArtifactLv.TryGetValue(type, out hdArtifact) ? hdArtifact : null;

        }
        public int GetHdArtifactLvCount()
        {
            // Number of level rows loaded, one per distinct type.
            return _hdArtifactLv.Count;
        }
    }
}

/*
 * Keeps the client's static configuration tables in step with the server. loadServerJsonData asks
 * the server for the current version of every table. The checkVersionAndLoad coroutine then walks
 * a fixed key list: it parses a cached file whose name carries that version when one exists, and
 * queues a download otherwise. loadServerData sends each download, caches and parses each
 * successful reply, and uses shared counters to tell when all replies are in. When every table is
 * ready, updateSuccess sets IsInit and notifies UpgradeModel; if any download failed, the whole
 * pass starts again, limited by the DataInitNum attempt counter.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;
using Galletor.Framework.Log;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Area.login;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Manager;
using Galletor.Hunter.Framework.Manager.ConstType;
using Galletor.Hunter.Framework.Media;
using Galletor.Hunter.Framework.Model.Chat;
using Galletor.Hunter.Framework.Model.Common;
using Galletor.Hunter.Framework.Model.Common.Const;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Lobby.Utils;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Chat;
using Galletor.Hunter.Model.Common;
using Galletor.Hunter.Model.Common.SceneCD;
using Galletor.Hunter.Model.DataBag;
using Galletor.Hunter.Model.Enum;
using Galletor.Hunter.Model.Item;
using Galletor.Hunter.Model.Publicity;
using Galletor.Hunter.Model.SpriteAnima;
using Galletor.Hunter.Model.Upgrade.VO;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Vip;
using Galletor.Hunter.Model.PerfectPointing;

namespace Galletor.Hunter.Model.Upgrade.Utils
{
    /// <summary>
    /// Derives from MonoBehaviour because checkVersionAndLoad runs as a Unity coroutine through
    /// StartCoroutine, which needs a component instance to run on.
    /// </summary>
    [SingletonMono]
    class DataUpdateUtil : MonoBehaviour
    {
        /// <summary>
        /// Prefix of every cache file name, which is prefix + upper-cased key + "_" + server
        /// version. For example, key "npc" at version "12" is stored as LOCAL_DATA_NPC_12, so a
        /// changed server version never matches an older file.
        /// </summary>
        public const string DATAPRE = "LOCAL_DATA_";

        /// <summary>
        /// True while a version request or download round is in flight, and loadServerJsonData
        /// returns at once while it is set. It is cleared on a failed version request, before a
        /// restart round, and in updateSuccess.
        /// </summary>
        bool _loadlock = false;

        /// <summary>
        /// Number of download replies still awaited in the current round. Every reply decrements
        /// it, whether it succeeded or failed, so zero means all replies have arrived.
        /// </summary>
        int _locknum = 0;

        /// <summary>
        /// Tables ready so far, counting both cache hits and successful downloads; it feeds
        /// progress.
        /// </summary>
        int _successnum = 0;

        /// <summary>
        /// Length of the key list in checkVersionAndLoad, and the denominator of progress.
        /// </summary>
        int _totalTask = 0;

        /// <summary>
        /// Downloads sent but not yet successful. It goes up per request and down only on success,
        /// so a nonzero value when _locknum reaches zero means at least one request failed.
        /// </summary>
        int _loadTask = 0;

        /// <summary>
        /// Fraction of tables ready, _successnum / _totalTask; for example, 12 ready out of 48
        /// gives 0.25.
        /// </summary>
        private float progress = 0;

        /// <summary>
        /// Set to false when loadServerJsonData starts a request and to true only in updateSuccess;
        /// InitState leaves it as it is.
        /// </summary>
        public bool IsInit = false;

        /// <summary>
        /// Counts calls to loadServerJsonData that get past the lock. Only InitState and the
        /// over-three branch reset it, so calls made after earlier successful passes still count
        /// toward the limit.
        /// </summary>
        private int DataInitNum = 0;

        /// <summary>
        /// Resolves the shared component through SingletonMono.GetInstance on every access.
        /// </summary>
        public static DataUpdateUtil Instance
        {
            get
            {
                return SingletonMono.GetInstance<DataUpdateUtil>();
            }
        }

        /// <summary>
        /// Puts the lock, attempt counter and round counters back to zero so the next
        /// loadServerJsonData call starts a fresh count of attempts.
        /// </summary>
        public void InitState()
        {
            _loadlock = false;
            DataInitNum = 0;
            _totalTask = 0;
            _locknum = 0;
            _successnum = 0;
            _loadTask = 0;
            progress = 0;
        }

        /// <summary>
        /// Starts a sync pass by requesting the per-table version map. On a request error it
        /// unlocks and calls itself again at once, which bumps DataInitNum. Starting from zero, a
        /// failing server therefore gets three attempts; the fourth call is skipped and the chain
        /// stops with IsInit still false.
        /// </summary>
        public void loadServerJsonData()
        {
            if (_loadlock)
            {
                return;
            }

            DataInitNum++;

            // Calls one to three go ahead. The fourth raises the count to 4, resets it to 0 and
            // returns without a request, leaving _loadlock false so a later call starts counting
            // again.
            if (DataInitNum > 3)
            {
                DataInitNum = 0;
                return;
            }
            // Locked before the request, so a second call during the round trip returns at the
            // lock check.
            _loadlock = true;
            IsInit = false;

            //从服务端获取信息//
            HTTP.JsonAct("?act=StaticData.getChangedData", null,

            (result) =>
            {
                if (result.IsError)
                {
                    // The lock must be released before the retry; otherwise the recursive call
                    // would return at the lock check and nothing would be retried.
                    _loadlock = false;
                    this.loadServerJsonData();
                }
				else
				{
					// The cache scan runs as a coroutine so its per-key waits spread over frames
					// instead of blocking one.
					StartCoroutine(checkVersionAndLoad(result));
                }
            }, false, true);
        }

        /// <summary>
        /// For each table key, reads the server version from result.data, loads a matching cached
        /// file when possible, then either downloads the rest or finishes at once.
        /// </summary>
        IEnumerator checkVersionAndLoad(GameResponse result)
        {
            // Tables handled on each pass. A key that has no case in initLocalJsonData falls to
            // the default branch, which returns true, so it counts as loaded without storing
            // anything.
            string[] arr_loads = {
                                  "npc",//0
                                  "bag",
                                  "item",
                                  "skill",
                                  "role_exp",
                                  "equip",
                                  "artifact",
                                  "advanced",
                                  "shop",
                                  "login",
                                  "sence",
                                  "quest",
                                  "world_boss",
                                  "vip",
                                  "unlock_system",
                                  "tower_boss",
                                  "recharge_activity",
                                  "unlimited_boss",
                                  "artifact_reward",
                                  "sence_copy",
                                  "destiny_chest",
                                  "meridians",
                                  "acupoint",
                                  "recharge",
                                  "random_reset",
                                  "questions",
                                  "player_guide",
                                  "gem",
                                  "gulid",
                                  "gulid_boss",
                                  "develop_score",
                                  "title",
                                  
                                  "godhead_star",
                                  "godhead_up",
                                  "sacrifice",

                                  "rankactivi",
								  "vip_sence",
                                  "compose", 
                                  
                                  
                                  "gulid_scene",
                                  "pvp",
                                  "hd_artifact_lv",
                                  "specialOffer",
                                  "assignment_conf",
                                  "goldpointing",
                                  "godhead",
                                  "godhead_quality",
	                              "star"
                                    };
            // Round counters are reset here as well as in InitState, because a restart round
            // reaches this coroutine again with counters left over from the failed round.
            string ver_server = null;
            _totalTask = arr_loads.Length;
            _locknum = 0;
            _successnum = 0;
            _loadTask = 0;
            progress = 0;

            // Number of tables that must be downloaded; it always ends equal to dataMap.Count.
            int needLoad = 0;

            bool loadflag = false;

            // Maps each table to download to the server version it will be cached under. The
            // entries of arr_loads are distinct, so Add never meets a duplicate key.
            Dictionary<string, string> dataMap = new Dictionary<string, string>();
            foreach (string item in arr_loads)
            {
                loadflag = false;
                // A table missing from the server's map is neither counted as ready nor queued, so
                // progress stays below 1, but the pass can still finish.
                if (!result.data.Contains(item))
                {
                    MLogger.LogError("Static Data dont have key:" + item);
                    continue;
                }
                // The server's version value is used as text and becomes part of the cache file
                // name.
                ver_server = result.data[item].ToString();
                string file_name = DATAPRE + item.ToUpper() + "_" + ver_server;

                // A file exists only for the exact version, so any version change misses the cache
                // and forces a download.
                if (SFile.check_file_exsit(file_name))
                {
                    string json = SFile.file_get_contents(file_name, string.Empty);
                    // Yielding a plain object makes Unity resume the coroutine on the next frame,
                    // so reading files takes at least one frame per cache hit.
                    yield return json;
                    // A cached file that fails to parse is treated like a missing one and queued
                    // for download.
                    if (!initLocalJsonData(item, json))
                    {
                        loadflag = true;
                    }
                }
                else
                {
                    loadflag = true;
                }
                // Only tables loaded from cache count here; downloaded ones are counted in the
                // download callback.
                if (!loadflag)
                {
                    _successnum++;
                    progress = (float)_successnum / _totalTask;
                }
                // Each key waits 0.1 s whether or not it hit the cache, so the scan takes at least
                // a tenth of a second per table in the list.
                yield return new WaitForSeconds(0.1f);

                //需要从服务器重新下载数据并解析
                if (loadflag)
                {
                    needLoad++;
                    dataMap.Add(item,ver_server);
                }
            }
            if (needLoad > 0)
            {
                // _locknum is set to the full count before the first request, so no early reply
                // can bring it to zero while requests are still to be sent.
                _locknum = dataMap.Count;
                foreach (var item in dataMap.Keys)
                {
                    // Deletes this table's cached files by name prefix before the download, so
                    // files for older versions do not pile up.
                    SFile.DeleteFilesWithNameStart(DATAPRE + item.ToUpper());
                    this.loadServerData(item, "?act=StaticData.getConf", dataMap[item]);
                }
            }
            else
            {
                // Every table came from cache, so the pass ends without any download requests.
                updateSuccess();
            }
        }

        /// <summary>
        /// Sends one table download. Its callback settles the round, because the last reply to
        /// arrive decides between finishing and restarting.
        /// </summary>
        private void loadServerData(string key, string url, string version)
        {
            _loadTask++;
            WWWForm datas = new WWWForm();
            datas.AddField("dtype", key);

            HTTP.JsonAct(url, datas,
                (result) =>
                {
                    // On success, the counters change first so that progress, computed in
                    // loadDataSuccess, includes this table; then the JSON under data[key] is
                    // cached and parsed.
                    if (!result.IsError)
                    {
                        _successnum++;
                        _loadTask--;
                        loadDataSuccess(key, result.data[key].ToJson(), version);
                    }
                    // Also decremented on error, so a failed request still lets the round close.
                    _locknum--;
                    if (_locknum == 0)
                    {
                        // Example: three downloads where one fails. _loadTask rises to 3 and falls
                        // to 1, while _locknum falls from 3 to 0, so the last reply sees _loadTask
                        // 1 and restarts.
                        if (_loadTask == 0)
                        {
                            updateSuccess();
                        }
                        else
                        {
                            // A restart fetches the version map again. Tables downloaded in this
                            // round now have cache files and load locally, so only the failed ones
                            // are requested again.
                            _loadlock = false;
                            this.loadServerJsonData();
                        }
                    }
                }, false, true);
        }

        /// <summary>
        /// Ends a pass by clearing the lock and marking StaticHttpData as complete. IsInit is set
        /// before UpgradeModel is notified, so its handler already sees it as true.
        /// </summary>
        private void updateSuccess()
        {
            _loadlock = false;
            Singleton<StaticHttpData>.Instance.hasSetEnd = true;
            IsInit = true;
            UpgradeModel.Instance.dataUpdateSuccess();
        }

        /// <summary>
        /// Relies on the caller having raised _successnum already. The file is written under the
        /// version that was requested, so the next pass with the same server version reads it
        /// instead of downloading.
        /// </summary>
        private void loadDataSuccess(string key, string save, string version)
        {
            progress = (float)_successnum / _totalTask;

            //缓存服务器数据
            SFile.file_write_contents(DATAPRE + key.ToUpper() + "_" + version, save);

            //解析数据
            this.initLocalJsonData(key, save);
        }

        /// <summary>
        /// Deserializes one table's JSON array with LitJson and passes it to the matching
        /// StaticHttpData initializer. It returns false only when deserialization or an initializer
        /// throws; a null array or an unknown key both return true.
        /// </summary>
        public  bool initLocalJsonData(string key, string json)
        {
            bool flag = true;
            try
            {
                switch (key)
                {
                    case "npc":
                        {
                            // Every case has the same shape: parse into an array of that table's
                            // type, then skip the initializer call when the result is null.
                            NpcVO[] npcdata = JsonMapper.ToObject<NpcVO[]>(json);

                            // A JSON null gives a null array, and then the initializer is not
                            // called at all, so StaticHttpData is not updated for this table.
                            if (npcdata != null)
                                Singleton<StaticHttpData>.Instance.InitializeCards(npcdata);
                        }
                        break;
                    case "bag":
                        {
                            BagVO[] data = JsonMapper.ToObject<BagVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeBags(data);
                        }
                        break;
                    case "item":
                        {
                            ItemVO[] data = JsonMapper.ToObject<ItemVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeItems(data);


                        }
                        break;
                    case "skill":
                        {
                            SkillVO[] data = JsonMapper.ToObject<SkillVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeSkills(data);
                        }
                        break;
                    case "pvp":
                        {
                            print("解析PVP");
                            PvpVo[] data = JsonMapper.ToObject<PvpVo[]>(json);
                            
                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializePvps(data);

                        }
                        break;

                    case "star"://装备强化数据
                        {
                            StarVo[] data = JsonMapper.ToObject<StarVo[]>(json);

                            if (data != null)
                            {
                                Singleton<StaticHttpData>.Instance.InitializeEquipStars(data);
                            }

                        }
                        break;
                    case "role_exp":
                        {
                            RoleExpVO[] data = JsonMapper.ToObject<RoleExpVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeRoleExps(data);

                        }
                        break;

                    case "equip":
                        {
                            EquipVO[] data = JsonMapper.ToObject<EquipVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeEquips(data);

                        }
                        break;
                    case "advanced":
                        {
                            AdvanceVO[] data = JsonMapper.ToObject<AdvanceVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeAdvance(data);

                        }
                        break;
                    case "artifact":
                        {
                            ArtifactVO[] data = JsonMapper.ToObject<ArtifactVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeArtifact(data);

                        }
                        break;
                    case "shop":
                        {
                            ShopItemVo[] data = JsonMapper.ToObject<ShopItemVo[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeShopItem(data);

                        }
                        break;
                    case "login":
                        {
                            LoginAwardVO[] data = JsonMapper.ToObject<LoginAwardVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeLoginAward(data);

                        }
                        break;
                    // notice is not in arr_loads, so this case runs only when a caller passes that
                    // key to this public method directly.
                    case "notice":
                        {
                            NoticeVO[] data = JsonMapper.ToObject<NoticeVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeNotice(data);
                        }
                        break;
                    case "sence":
                        {
                            SenceVO[] data = JsonMapper.ToObject<SenceVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeSences(data);
                        }
                        break;
                    case "quest":
                        {
                            QuestVO[] data = JsonMapper.ToObject<QuestVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeQuests(data);
                        }
                        break;
                    case "world_boss":
                        {
                            WorldBossVO[] data = JsonMapper.ToObject<WorldBossVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeWorldBosses(data);
                        }
                        break;
                    case "vip":
                        {
                            VIPVo[] data = JsonMapper.ToObject<VIPVo[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeVips(data);
                        }
                        break;
                    case "unlock_system":
                        {
                            UnlockSystemVO[] data = JsonMapper.ToObject<UnlockSystemVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeUnlockSystem(data);
                        }
                        break;
                    case "tower_boss":
                        {
                            TowerConfig[] data = JsonMapper.ToObject<TowerConfig[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeTowers(data);
                        }
                        break;
                    case "recharge_activity":
                        {
                            RechargeActivityVO[] data = JsonMapper.ToObject<RechargeActivityVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeRechargeActivity(data);
                        }
                        break;
                    case "unlimited_boss":
                        {
                            EndlessConfig[] data = JsonMapper.ToObject<EndlessConfig[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeEndless(data);
                        }
                        break;
                    case "artifact_reward":
                        {
                            ArtifactRewardVO[] data = JsonMapper.ToObject<ArtifactRewardVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeArtifactRewards(data);
                        }
                        break;
                    case "sence_copy":
                        {
                            SenceCopyConfig[] data = JsonMapper.ToObject<SenceCopyConfig[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeSenceCopy(data);
                        }
                        break;
                    case "destiny_chest":
                        {
                            DestinyChestVO[] data = JsonMapper.ToObject<DestinyChestVO[]>(json);
                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeDestinyChests(data);

                        }
                        break;
                    case "meridians":
                        {
                            MeridiansVO[] data = JsonMapper.ToObject<MeridiansVO[]>(json);
                        
                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeMeridians(data);

                        }
                        break;
                    case "acupoint":
                        {
                            AcupointVO[] data = JsonMapper.ToObject<AcupointVO[]>(json);
                        
                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeAcupoints(data);

                        }
                        break;
                    case "recharge":
                        {
                            RechargeVO[] data = JsonMapper.ToObject<RechargeVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeRecharge(data);

                        }
                        break;
                    case "random_reset":
                        {
                            RandomResetVO[] data = JsonMapper.ToObject<RandomResetVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeRandomRest(data);

                        }
                        break;
                    case "questions":
                        {
                            QuestionConfig[] configs = JsonMapper.ToObject<QuestionConfig[]>(json);

                            if(configs != null)
                                Singleton<StaticHttpData>.Instance.InitializeQuestions(configs);
                        }
                        break;
                    case "player_guide":
                    {
                        // Guide entries stay as raw JsonData objects instead of a typed class, so
                        // StaticHttpData receives them without any field mapping.
                        JsonData[] data = JsonMapper.ToObject<JsonData[]>(json);
                        if (data != null)
                            Singleton<StaticHttpData>.Instance.InitializeGuide(data);
                    }
                        break;

                    // exc_shop is likewise absent from arr_loads and runs only for a direct call
                    // with that key.
                    case "exc_shop":
                        { 
                            ExcShopVO[] data = JsonMapper.ToObject<ExcShopVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeExcShop(data);
                        }
                        break;

                    case "gem":
                    {
                            GemVO[] data = JsonMapper.ToObject<GemVO[]>(json);
                        
                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeGem(data);

                        }
                        break;
                    case "gulid":
                    {
                            GulidVO[] data = JsonMapper.ToObject<GulidVO[]>(json);
                        
                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeGulid(data);

                        }
                        break;

                    case "goldpointing":
                        {
                            GoldPointingVO[] data = JsonMapper.ToObject<GoldPointingVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeGoldPointing(data);

                        }
                        break;

                    case "gulid_boss":
                        {
                            GuildBossVO[] data = JsonMapper.ToObject<GuildBossVO[]>(json);
                        
                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeGulidBoss(data);

                        }
                        break;
                    case "develop_score":
                        {
                            DevelopScoreVO[] data = JsonMapper.ToObject<DevelopScoreVO[]>(json);
                            if(data != null)
                                Singleton<StaticHttpData>.Instance.InitializeDevelopScore(data);

                        }
                        break;
                    case "title":
                        {
                            TitleVo[] data = JsonMapper.ToObject<TitleVo[]>(json);
                            if(data != null)
                                Singleton<StaticHttpData>.Instance.InitializeTitle(data);

                        }
                        break;
                    case "godhead":
                        {
                            GodHeadConfVO[] data = JsonMapper.ToObject<GodHeadConfVO[]>(json);
                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeGodHead(data);
                        }
                        break;
                    case "godhead_quality":
                        {
                            GodHeadQuality[] data = JsonMapper.ToObject<GodHeadQuality[]>(json);
                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeGodHeadQuality(data);
                        }
                        break;
                    case "godhead_star":
                        {
                            GodHeadStar[] data = JsonMapper.ToObject<GodHeadStar[]>(json);
                            if(data != null)
                                Singleton<StaticHttpData>.Instance.InitializeGodHeadStar(data);

                        }
                        break;
                    case "godhead_up":
                        {
                            GodHeadUP[] data = JsonMapper.ToObject<GodHeadUP[]>(json);
                            if(data != null)
                                Singleton<StaticHttpData>.Instance.InitializeGodHeadUP(data);
                        }
                        break;
                    case "sacrifice":
                        {
                            GodSacrificeVO[] data = JsonMapper.ToObject<GodSacrificeVO[]>(json);
                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeSacrifice(data);
                        }
                        break;
                    case "rankactivi":
                        {
                            RankActiveVO[] data = JsonMapper.ToObject<RankActiveVO[]>(json);
                            if(data != null)
                                Singleton<StaticHttpData>.Instance.InitializeRankActive(data);
                        }
                        break;
                    case "vip_sence":
                        {
                            VipSenceVO[] data = JsonMapper.ToObject<VipSenceVO[]>(json);

                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeVipSence(data);
                        }
                        break;
                    case "compose":
                        {
                            ComposeVO[] data = JsonMapper.ToObject<ComposeVO[]>(json);
                        
                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeCompose(data);

                        }
                        break;

                    case "gulid_scene":
                        {
                            SocietyManorVO[] data = JsonMapper.ToObject<SocietyManorVO[]>(json);
                        
                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeSocietyManor(data);

                        }
                        break;
                    case "hd_artifact_lv":
                        {
                            HdArtifactLvVo[] data = JsonMapper.ToObject<HdArtifactLvVo[]>(json);
                        
                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeHdArtifactLv(data);

                        }
                        break;
                    case "specialOffer":
                        {
                            DiscountsVO[] data = JsonMapper.ToObject<DiscountsVO[]>(json);
                        
                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeDiscounts(data);
                        }
                        break;
                    //日常任务
                    case "assignment_conf":
                        {
                            TaskVO[] data = JsonMapper.ToObject<TaskVO[]>(json);
                            
                            if (data != null)
                                Singleton<StaticHttpData>.Instance.InitializeTasks(data);

                        }
                        break;
                    default:
                        // Unknown keys are only logged; flag stays true, so checkVersionAndLoad
                        // counts them as loaded.
                        Debug.Log("未解析处理的 key=" + key);
                        break;
                }

            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, without the exception message.
                // checkVersionAndLoad reacts to the false result by queueing a download.
                MLogger.LogWarning("解析失败：" + ex.StackTrace);
                flag = false;
            }

            return flag;
        }

    }
}

/*
 * Drives the attribute screen for the local player or for another user. It fetches that user's
 * profile from the server, scales the stats of the three equipped artifacts, and hands the result
 * to the view along with the artifact type to open. Artifact base stats are held in static fields
 * and captured again only when the equipped artifact ids change, so repeated openings keep scaling
 * from unscaled values. Godhead requests post forms and push the parsed results into
 * GodHeadController, the package model and the view. Validators decide whether hint badges appear
 * on the HUD and tab buttons; they are registered in the constructor and re-run on every package
 * change.
 */
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Config;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.Model.User;
using LitJson;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Util;
using UnityEngine;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Platform;
using VO = Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Controller.Attribute
{
    public class AttributeController : BasicSceneController<AttributeView>
    {
        /// <summary>
        /// Created eagerly with the type, so the constructor's validator registration happens when
        /// Instance is first touched.
        /// </summary>
        private static readonly AttributeController mInstance = new AttributeController();

        /// <summary>
        /// Artifact objects fetched for the equipped ids on the last refresh; the stat restore in
        /// RequestUserInfo skips any that is still null.
        /// </summary>
        private ArtifactVO Mount;

        private ArtifactVO LikeWise;

        private ArtifactVO Eternal;

        /// <summary>
        /// Ids captured on the last refresh, compared by CheckId against each new response; they
        /// start at 0.
        /// </summary>
        public static int UserMountId = 0;

        public static int UserLikeWiseId = 0;

        public static int UserEternalId = 0;

        /// <summary>
        /// Unscaled base stats copied by CopyData; UpdatePlough scales only from these, so calling
        /// it again gives the same result instead of compounding.
        /// </summary>
        public static int Mountattack = 0;

        public static int Mounthp = 0;

        public static int Mountarmor = 0;

        public static int Likewiseattack = 0;

        public static int Likewisehp = 0;

        public static int Likewisearmor = 0;

        public static int Eternalattack = 0;

        public static int Eternalhp = 0;

        public static int Eternalarmor = 0;

        /// <summary>
        /// Starts true so the first response always captures artifacts and base stats; CheckId sets
        /// it again whenever an equipped id changes.
        /// </summary>
        private bool Update = true;

        private Action _closeAction;

        /// <summary>
        /// Artifact type the view opens with; Show(ArtifactType) sets it before the request and the
        /// response handler reads it.
        /// </summary>
        private ArtifactType _type;

        public bool artifact_advance = false;
        public bool showBestAttriBtn = false;

        public static AttributeController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Registers one validator per badge key with ShowIconTipsController; Init later pushes
        /// fresh results for the same keys.
        /// </summary>
        public AttributeController()
        {
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_AttributeBtn.ToString(), ValidateShowHudAttri);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Attri_Mount.ToString(), ValidateShowMount);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Attri_Likewise.ToString(), ValidateShowLikewise);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Attri_Eternal.ToString(), ValidateShowEternal);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Attri_GodHead.ToString(), ValidateShowGodHead);
        }

        public void Show(ArtifactType type)
        {
            _type = type;
            Show();
        }

        /// <summary>
        /// Switches tabs in place when the view is already open; otherwise it goes through a full
        /// server refresh.
        /// </summary>
        public void ShowAttrView()
        {
            if (View.IsVisible)
            {
                View.ShowChild(ArtifactType.Attribute);
            }
            else
            {
                Show(ArtifactType.Attribute);
            }

            // When the current combat task's quest has type 23, the guide pointer is moved onto
            // the best-attribute button.
            QuestVO quest = Singleton<StaticHttpData>.Instance.GetQuest(CombatUIController.Instance.taskid);
            if (quest.type == 23)
            {
                NewHandsController.Instance.DestoryPoint();
                NewHandsController.Instance.SetPointByGO(View.BestAttributeBtn.transform.gameObject, true, View.CachedTransform);
            }
        }

        public void ShowGodHeadView()
        {
            if (View.IsVisible)
            {
                View.ShowChild(ArtifactType.godhead);
            }
            else
            {
                Show(ArtifactType.godhead);
            }
        }

        /// <summary>
        /// Opening always requests fresh data for the local user; the view itself is shown only in
        /// the response handler.
        /// </summary>
        public override void Show()
        {
            RequestUserInfo(Singleton<UserModel>.Instance.Uid);
        }

        /// <summary>
        /// Passing another uid makes the response switch the game status to ShowOtherUser, which
        /// hides the HUD and suppresses every artifact badge.
        /// </summary>
        public void ShowUser(string uid, Action callback = null)
        {
            RequestUserInfo(uid, callback);
        }

        protected override void OnBind(AttributeView view)
        {
            base.OnBind(view);
            View.Btn_Advance.onClick.AddListener(ShowArtifactAdvance);

            // Closing returns the game status to NormalPlay, undoing the ShowOtherUser state, and
            // restarts the combat UI coroutine.
            View.Btn_Close.onClick.AddListener(delegate()
            {
                MpassportController.Instance().SetGameStatus(VO.GameStatusMode.NormalPlay);
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());
            });
        }

        void ShowArtifactAdvance()
        {
            ArtifactController.Instance.Show(View.CurType);
        }

        public void ShowGodHeadAdvance(GodHeadVO info)
        {
            GodHeadController.Instance.Init(info);
        }

        /// <summary>
        /// The work runs inside the response callback, so nothing about the view changes until the
        /// server answers.
        /// </summary>
        private void RequestUserInfo(string uid, Action callback = null)
        {
            WWWForm wf = new WWWForm();
            wf.AddField("uid", uid);
            HTTP.JsonAct(UrlConfig.SHOW_USER_INFO, wf, delegate(GameResponse ret)
            {
                _closeAction = callback;
                if (uid != Singleton<UserModel>.Instance.Uid)
                {
                    MpassportController.Instance().SetGameStatus(VO.GameStatusMode.ShowOtherUser);
                }

                AttrUserInfoVO data = ret.data.GetType<AttrUserInfoVO>();
                // Because the saved ids are static, viewing a user whose equipped artifacts differ
                // from the last response also triggers a recapture.
                CheckId(data);
                if (Update)
                {
                    // Before the held objects are replaced, the saved base stats are written back
                    // onto them so they no longer carry the scaled values.
                    if (Mount != null)
                    {
                        Mount.attack = Mountattack;
                        Mount.armor = Mountarmor;
                        Mount.hp = Mounthp;
                    }
                    if (LikeWise != null)
                    {
                        LikeWise.attack = Likewiseattack;
                        LikeWise.armor = Likewisearmor;
                        LikeWise.hp = Likewisehp;
                    }
                    if (Eternal != null)
                    {
                        Eternal.attack = Eternalattack;
                        Eternal.armor = Eternalarmor;
                        Eternal.hp = Eternalhp;
                    }
                    // An id of 0 leaves the previously held artifact object in place rather than
                    // clearing it.
                    if (data.user.mount != 0)
                    {
                        Mount = Singleton<StaticHttpData>.Instance.GetArtifact(data.user.mount);

                    }
                    if (data.user.likewise != 0)
                    {
                        LikeWise = Singleton<StaticHttpData>.Instance.GetArtifact(data.user.likewise);

                    }
                    if (data.user.eternal != 0)
                    {
                        Eternal = Singleton<StaticHttpData>.Instance.GetArtifact(data.user.eternal);
                    }
                    UserMountId = data.user.mount;
                    UserLikeWiseId = data.user.likewise;
                    UserEternalId = data.user.eternal;
                    // CopyData must follow the reassignments so it captures the newly equipped
                    // artifacts' stats, and must precede UpdatePlough, which scales from the
                    // captured values.
                    CopyData(data);
                    UpdatePlough(data);
                    Update = false;
                }
                // Runs on every response, even right after the call above, so per-user bonus
                // levels are applied when the artifacts themselves did not change.
                UpdatePlough(data);

                View.Show(_type, data);

                // The other-user view shows no HUD, while the own view keeps the player bar and
                // bottom bar.
                if (MpassportController.Instance().CurGameStatusMode == VO.GameStatusMode.ShowOtherUser)
                {
                    HUDController.Instance.SetHudState(HUDViewState.None, HUDViewTopsButtonState.None);
                }
                else
                {
                    HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom, HUDViewTopsButtonState.None);
                }
            });

        }
        //当器有变化时，重新下载
        public void CheckId(AttrUserInfoVO data)
        {
            if ((UserMountId != data.user.mount) || (UserLikeWiseId != data.user.likewise) || (UserEternalId != data.user.eternal))
            {
                Update = true;
            }
        }

        /// <summary>
        /// Reads Mount, LikeWise and Eternal without null checks, so it relies on RequestUserInfo
        /// having assigned them for every nonzero id.
        /// </summary>
        public void CopyData(AttrUserInfoVO data)
        {
            if (data.user.mount != 0)
            {
                Mountattack = Mount.attack;
                Mountarmor = Mount.armor;
                Mounthp = Mount.hp;
            }
            if (data.user.likewise != 0)
            {
                Likewiseattack = LikeWise.attack;
                Likewisearmor = LikeWise.armor;
                Likewisehp = LikeWise.hp;
            }
            if (data.user.eternal != 0)
            {
                Eternalattack = Eternal.attack;
                Eternalarmor = Eternal.armor;
                Eternalhp = Eternal.hp;
            }
        }

        /// <summary>
        /// Each stat is base × (1 + evil × 0.01 + plough × 0.02), truncated to int. Example: base
        /// attack 100, evil 3 and plough 5 give 100 × 1.13 = 113, while base 99 with evil 1 gives
        /// 99.99, which truncates to 99.
        /// </summary>
        public void UpdatePlough(AttrUserInfoVO _data)
        {
            int mount = _data.user.mount;
            if (mount != 0)
            {
                Singleton<StaticHttpData>.Instance.GetArtifact(mount).attack = (int)(Mountattack * (1d + (_data.user.mountEvil * 0.01 + _data.user.mountPlough * 0.02)));
                Singleton<StaticHttpData>.Instance.GetArtifact(mount).armor = (int)(Mountarmor * (1d + (_data.user.mountEvil * 0.01 + _data.user.mountPlough * 0.02)));
                Singleton<StaticHttpData>.Instance.GetArtifact(mount).hp = (int)(Mounthp * (1d + (_data.user.mountEvil * 0.01 + _data.user.mountPlough * 0.02)));
            }
            int likewise = _data.user.likewise;
            if (likewise != 0)
            {
                Singleton<StaticHttpData>.Instance.GetArtifact(likewise).attack = (int)(Likewiseattack * (1d + (_data.user.likewiseEvil * 0.01 + _data.user.likewisePlough * 0.02)));
                Singleton<StaticHttpData>.Instance.GetArtifact(likewise).armor = (int)(Likewisearmor * (1d + (_data.user.likewiseEvil * 0.01 + _data.user.likewisePlough * 0.02)));
                Singleton<StaticHttpData>.Instance.GetArtifact(likewise).hp = (int)(Likewisehp * (1d + (_data.user.likewiseEvil * 0.01 + _data.user.likewisePlough * 0.02)));
            }
            int eternal = _data.user.eternal;
            if (eternal != 0)
            {
                Singleton<StaticHttpData>.Instance.GetArtifact(eternal).attack = (int)(Eternalattack * (1d + (_data.user.eternalEvil * 0.01 + _data.user.eternalPlough * 0.02)));
                Singleton<StaticHttpData>.Instance.GetArtifact(eternal).armor = (int)(Eternalarmor * (1d + (_data.user.eternalEvil * 0.01 + _data.user.eternalPlough * 0.02)));
                Singleton<StaticHttpData>.Instance.GetArtifact(eternal).hp = (int)(Eternalhp * (1d + (_data.user.eternalEvil * 0.01 + _data.user.eternalPlough * 0.02)));
            }


        }
        /// <summary>
        /// Sends no form; the godhead array is parsed by GodHeadController and handed to the
        /// callback.
        /// </summary>
        public void RequestAllGodHeadInfo(Action<GodHeadVO[]> callback)
        {
            HTTP.JsonAct("?act=Godhead.main", null, delegate(GameResponse ret)
            {
                Debug.Log("ret.data[godhead]=" + ret.data["godhead"].ToJson());
                GodHeadVO [] infos = GodHeadController.Instance.ParseGodHeadList(ret.data["godhead"]);
                callback(infos);
            });
        }

        /// <summary>
        /// The caller's callback runs on the raw response before the package change is applied to
        /// the package model.
        /// </summary>
        public void UnlockGodHead(int ini_id, Action<JsonData> callback)
        {
            Debug.Log("解锁了神格");
            WWWForm wf = new WWWForm();
            wf.AddField("ini_id", ini_id);
            HTTP.JsonAct("?act=Godhead.unblocking", wf, delegate(GameResponse ret)
            {
                Debug.Log("UnlockGodHead ret.data=" + ret.data.ToJson());
                GodHeadVO info = GodHeadController.Instance.ParseGodHead(ret.data["godhead"]);
                View.UpdateGodHeadList(info);
                callback(ret.data);
                PackageChangeVO change = ret.data["packageChange"].GetType<PackageChangeVO>();
                Singleton<PackageModel>.Instance.ModifyPackage(change);
            });
        }

        /// <summary>
        /// Ids are joined with a trailing semicolon after each one: ids 12 and 34 give "12;34;",
        /// and an empty array sends an empty string.
        /// </summary>
        public void EquipGodHead(PackageInfoVO[] items, int skillPos, int ini_id)
        {
            Debug.Log("神格id：" + ini_id + " 装备了:" + items);
            WWWForm wf = new WWWForm();
            string itemstr = string.Empty;
            for (int i = 0; i < items.Length; i++)
            {
                itemstr += items[i].userItemId.ToString();
                itemstr += ";";
            }
            Debug.Log("神格id：" + ini_id + " 装备了 itemstr:" + itemstr);
            wf.AddField("userItemId", itemstr);
            wf.AddField("ini_id", ini_id);
            HTTP.JsonAct("?act=Godhead.fitEquip", wf, delegate(GameResponse ret)
            {
                Debug.Log("EquipGodHead ret.data=" + ret.data.ToJson());
                // The equipped godhead is replaced before the package update, so the two view
                // refreshes below read the new state.
                GodHeadController.Instance.GodHead = GodHeadController.Instance.ParseGodHead(ret.data["godhead"]);

                PackageChangeVO change = ret.data["packageChange"].GetType<PackageChangeVO>();
                Singleton<PackageModel>.Instance.ModifyPackage(change);
                View.UpdateGodHeadList(GodHeadController.Instance.GodHead);
                View.UpdateGodHead();
            });
        }

        /// <summary>
        /// 卸下装备
        /// </summary>
        public void UnloadEquipGodHead(string sPos, int ini_id)
        {
            WWWForm wf = new WWWForm();
            wf.AddField("position", sPos);
            wf.AddField("ini_id", ini_id);
            Debug.Log("UnloadEquipGodHead sPos=" + sPos + ",ini_id=" + ini_id);
            HTTP.JsonAct("?act=Godhead.unloadEquip", wf, delegate(GameResponse ret)
            {
                if (ret.code == 0)
                {
                    Debug.Log("UnloadEquipGodHead ret.data=" + ret.data.ToJson());
                    GodHeadController.Instance.GodHead = GodHeadController.Instance.ParseGodHead(ret.data["godhead"]);
                    PackageChangeVO change = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(change);
                    View.UpdateGodHeadList(GodHeadController.Instance.GodHead);
                    View.UpdateGodHead();
                }
            });
        }

        /// <summary>
        /// Makes the returned godhead the current one in GodHeadController, then runs the callback
        /// without arguments.
        /// </summary>
        public void SwithGodHead(int ini_id, Action callback)
        {
            WWWForm wf = new WWWForm();
            wf.AddField("ini_id", ini_id);
            HTTP.JsonAct("?act=Godhead.godheadFight", wf, delegate(GameResponse ret)
            {
                GodHeadVO info = GodHeadController.Instance.ParseGodHead(ret.data["godhead"]);
                GodHeadController.Instance.GodHead = info;
                callback();
            });
        }
        /// <summary>
        /// Each call adds another handler to PackageDataChanged, so all five badges are recomputed
        /// once per handler on every package change.
        /// </summary>
        public void Init()
        {
            Singleton<PackageModel>.Instance.PackageDataChanged += delegate()
            {
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_AttributeBtn.ToString(), ValidateShowHudAttri(null)); ;
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Attri_Eternal.ToString(), ValidateShowEternal(null)); ;
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Attri_Likewise.ToString(), ValidateShowLikewise(null));
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Attri_Mount.ToString(), ValidateShowMount(null));
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Attri_GodHead.ToString(), ValidateShowGodHead(null));
            };
        }

        /// <summary>
        /// Sets showBestAttriBtn as a side effect even when an artifact badge already applies,
        /// because the equipment loop runs before the short-circuit return.
        /// </summary>
        public bool ValidateShowHudAttri(JsonData jd)
        {
            showBestAttriBtn = false;
            // Checks parts 0 to 9 cast to EquipmentPart. A part counts when a recommendation
            // exists and either nothing is equipped there or the recommended item id differs from
            // the equipped one.
            for (int i = 0; i < 10; i++)
            {
                EquipmentPart part = (EquipmentPart)i;
                var selectedEquip = Singleton<EquipmentModel>.Instance.EquipmentByPart(part);
                var recommendEquip = Singleton<EquipmentModel>.Instance.CommendEquipmentsByPart(part);
 
                if ( (selectedEquip == null && recommendEquip != null) || (recommendEquip != null && recommendEquip.ItemId != selectedEquip.ItemId))
                {
                    showBestAttriBtn = true;
                    break;
                }
            }

            // The jd argument is ignored by all three artifact validators.
            return ValidateShowMount(jd) || ValidateShowLikewise(jd) || ValidateShowEternal(jd) || showBestAttriBtn;
        }

        public bool ValidateShowMount(JsonData jd = null)
        {
            int mount = Singleton<UserModel>.Instance.Mount;
            return ValidateShow(mount, ModuleEnum.Mount);
        }

        public bool ValidateShowLikewise(JsonData jd = null)
        {
            int likewise = Singleton<UserModel>.Instance.Likewise;
            return ValidateShow(likewise, ModuleEnum.Likewise);
        }

        /// <summary>
        /// The eternal artifact's unlock level is looked up under ModuleEnum.Understand.
        /// </summary>
        public bool ValidateShowEternal(JsonData jd = null)
        {
            int eternal = Singleton<UserModel>.Instance.Eternal;
            return ValidateShow(eternal, ModuleEnum.Understand);
        }

        /// <summary>
        /// Returns true only on the local player's own view, for a nonzero artifact id, at or above
        /// the module's unlock level, and when the artifact's item_id is nonzero. The counts of
        /// item_id and item2_id together must then reach item_num: with item_num 10, holding 6 and
        /// 4 qualifies, but 6 and 3 does not.
        /// </summary>
        public bool ValidateShow(int artifactId, ModuleEnum eEnum)
        {
            if (MpassportController.Instance().CurGameStatusMode == VO.GameStatusMode.ShowOtherUser)
            {
                return false;
            }

            if (artifactId != 0 && Singleton<UserModel>.Instance.Level >= Singleton<StaticHttpData>.Instance.GetUnlockSystem(eEnum).unlock_lv)
            {
                ArtifactVO vo = Singleton<StaticHttpData>.Instance.GetArtifact(artifactId);
                if (vo.item_id != 0 &&
                    ((
                    Singleton<PackageModel>.Instance.GetItemNumById(vo.item_id)
                    + Singleton<PackageModel>.Instance.GetItemNumById(vo.item2_id)
                    >= vo.item_num)))
                {
                    Debug.Log("难道进来了吗");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up the star row one above the current star, so a null row, meaning no further
        /// star, shows no badge. It also returns false with no current godhead or at level 0;
        /// otherwise it compares the GodHeadLvUP item count with that row's num.
        /// </summary>
        public bool ValidateShowGodHead(JsonData jd)
        {
            GodHeadVO info = GodHeadController.Instance.GodHead;
            if (info == null || info.godHood.lv < 1)
            {
                return false;
            }
            GodHeadStar star = Singleton<StaticHttpData>.Instance.GetGodHeadStarByIniId(info.godHood.ini_id, info.godHood.lv, info.godHood.star + 1);
            if (star == null)
            {
                return false;
            }
            var itemVo = Singleton<StaticHttpData>.Instance.GetItem(ItemIdEnum.GodHeadLvUP);
            if (Singleton<PackageModel>.Instance.GetItemNumById(itemVo.itemId) >= star.num)
            {
                return true;
            }

            return false;
        }
    }
}

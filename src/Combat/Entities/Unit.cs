/*
 * Sets up a combat unit. Awake adds its model, mount, animation, property, buff, skill, equipment,
 * effect and movement components. Initialize copies unit data into the properties and then loads
 * or refreshes how the unit looks. If the requested appearance is already loaded, Initialize only
 * rebuilds a changed weapon or wing, toggles the "GoldEffect" marker for players and returns.
 * Otherwise it loads the model and any mount, synchronously or as coroutines, and may create a
 * health bar on the combat HUD that links back to the unit and is released in OnDestroy.
 */
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Effects;
using Galletor.Hunter.Combat.Huds;
using Galletor.Hunter.Combat.Movements;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;


namespace Galletor.Hunter.Combat.Entities
{
    public class Unit : Entity
    {

        #region Methods

        /// <summary>
        /// sync makes the model and mount load before this method returns instead of in later
        /// frames. bIsLoadBar lets this call create a health bar.
        /// </summary>
        public void Initialize(UnitInfo unitInfo,bool sync = false,bool bIsLoadBar = false)
        {
            Properties.Id = unitInfo.pid;
            Properties.Name = unitInfo.name;
            Properties.Camp = unitInfo.camp;
            Properties.Hp = unitInfo.hp;
            Properties.MaxHp = unitInfo.mhp;
            Properties.Mp = unitInfo.mp;
            Properties.MaxMp = unitInfo.mp;
            Properties.Level = unitInfo.lv;
            Properties.VipLevel = unitInfo.viplv;
            // Only player data supplies its own sex value; every other unit gets value 1.
            Properties.Sex = (Sex)(unitInfo.IsPlayer ? unitInfo.sex : 1);
            Properties.Icon = unitInfo.icon;
            Properties.LegionName = unitInfo.sociatyName;

            Properties.type2 = unitInfo.type2;
            Properties.title = unitInfo.title;
            Properties.mount = unitInfo.mount;

            // FadeAlphaOnDead, when present, is initialized only for player ("p_") and godhead
            // ("g_") ids.
            FadeAlphaOnDead checkFade = GameObject.GetComponent<FadeAlphaOnDead>();
            if (checkFade != null)
            {
                if (Properties.IsPlayer || Properties.IsGodHead)
                {
                    checkFade.Init();
                }
            }

            // Godhead units map their type and level to a model id through GodHeadController. All
            // other units use the type string directly.
            string apperanceId = unitInfo.type;
            if (Properties.IsGodHead)
            {
                Debug.Log("old apperanceId=" + apperanceId);
                apperanceId = GodHeadController.Instance.GetGodHeadModel(unitInfo.type, unitInfo.lv);
                Debug.Log("new apperanceId=" + apperanceId);
            }

            // 已加载
            if (Model.ResId == apperanceId)
            {
                // 武器/特效
                if (Properties.likewise != unitInfo.likewise)
                {
                    // The weapon is rebuilt only when the likewise id differs from the one stored
                    // on the previous call.
                    ArtifactVO weaponSkin = Singleton<StaticHttpData>.Instance.GetArtifact(unitInfo.likewise);
                    // A weaponId of 0 gives level 0 without an item lookup. Otherwise the level is
                    // the item's quality.
                    var level = unitInfo.weaponId == 0 ? 0 : Singleton<StaticHttpData>.Instance.GetItem(unitInfo.weaponId).quality;
                    Equipments.InitializeWeapon(new EquipmentInfo(weaponSkin, level), this);
                }
                // 翅膀 
                if (Properties.eternal != unitInfo.eternal)
                {        
                    ArtifactVO wingSkin = Singleton<StaticHttpData>.Instance.GetArtifact(unitInfo.eternal);
                    Equipments.InitializeWing(wingSkin, this);
                }

                // Stored after the comparisons, so the next call compares against what is now
                // shown.
                Properties.likewise = unitInfo.likewise;
                Properties.eternal = unitInfo.eternal;

                if (Properties.IsPlayer)
                {
                    // type2 1 adds the gold marker effect if it is missing, and type2 0 removes it
                    // if present. Other type2 values leave it as it is.
                    if (Properties.type2 == 0 && transform.Find("GoldEffect") != null)
                    {
                        Destroy(transform.Find("GoldEffect").gameObject);
                    }
                    else if (Properties.type2 == 1 && transform.Find("GoldEffect") == null)
                    {
                        // The marker is scaled to 0.01, raised 3.1 above the unit's origin and put
                        // on layer 0.
                        GameObject goldEffect = DisplayUtils.CreateUiToParent("VFX/u_rf", transform);
                        goldEffect.name = "GoldEffect";
                        goldEffect.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                        goldEffect.transform.localPosition = new Vector3(0, 3.1f, 0);
                        DisplayUtils.SetGameObjectLayer(goldEffect, 0);
                    }
                }
                return;
            }

            // Recording the ids here lets a later call with the same appearance rebuild the weapon
            // or wing only when these values change.
            Properties.likewise = unitInfo.likewise;
            Properties.eternal = unitInfo.eternal;

            // Tint passed to the async loader, chosen by type2: black by default, with its own
            // color for 1 and for 2. UnitModel.Load only applies it to models that have a
            // "warrior" child.
            Color needColor = Color.black;
            if (Properties.type2 == 1)
            {
                needColor = new Color(1, 0.65f, 0.44f); 
            }
            else if (Properties.type2 == 2)
            {
                needColor = new Color(0.75f, 0.3f, 1f);
            }

            // 移除旧模型
            if (transform.Find("Model") != null && Properties.IsGodHead)
            {
                // Only godhead units destroy the old "Model" child here; a godhead's appearance id
                // is derived from its level as well as its type.
                DestroyObject(transform.Find("Model").gameObject);
            }

            // 加载新模型
            if (sync)
            {
                // Synchronous loads finish before the next line. Coroutine loads finish in later
                // frames, so Model.Root can still be null when Initialize returns.
                Model.LoadSync(apperanceId);
                if (unitInfo.mount != 0)
                {
                    Mount.LoadSync(unitInfo.mount);
                }
            }
            else
            {
                StartCoroutine(Model.Load(apperanceId, Properties.IsGodHead, needColor));
                if (unitInfo.mount != 0)
                {
                    StartCoroutine(Mount.Load(unitInfo.mount));
                }
            }
            // With no combat HUD canvas in the scene, no health bar is created.
            if (GameObject.Find("Canvas - CombatHud") == null) return;

            // Non-boss units get one bar of their own, created once and named after the unit id.
            // type2 3 (boss) asks the HUD for its boss bar again on every call that has bIsLoadBar
            // set.
            if(HPbar==null && Properties.type2!=3 && bIsLoadBar)
            {
                CombatHud hud = GameObject.Find("Canvas - CombatHud").GetComponent<CombatHud>();
                HPbar = hud.ShowUnitBar(this).GetComponent<UnitStateBar>();
                HPbar.Unit = this;
                HPbar.gameObject.name = Properties.Id;
            }
            else if (Properties.type2 == 3 && bIsLoadBar)
            {
                CombatHud hud = GameObject.Find("Canvas - CombatHud").GetComponent<CombatHud>();
                HPbar = hud.ShowBossUnitBar().GetComponent<UnitStateBar>();
                HPbar.Unit = this;
            }
        }

        /// <summary>
        /// Boss bars are skipped. For any other bar, the HUD repositions it for this unit.
        /// </summary>
        public void RefreshHPBarPos()
        {
            if (HPbar == null || Properties.type2==3) return;

            CombatHud hud = GameObject.Find("Canvas - CombatHud").GetComponent<CombatHud>();
            hud.MoveUnitBar(this);
        }

        /// <summary>
        /// AddComponent runs each new component's Awake at once, so when UnitEffect is added it
        /// already finds this Unit through GetComponent.
        /// </summary>
        protected void Awake()
        {
            Model = GameObject.AddComponent<UnitModel>();
            Mount = GameObject.AddComponent<MountModel>();
            Animation = GameObject.AddComponent<UnitAnimation>();
            Properties = GameObject.AddComponent<UnitPropertyCollection>();
            Buffs = GameObject.AddComponent<UnitBuffCollection>();
            Skills = GameObject.AddComponent<UnitSkillCollection>();
            Equipments = GameObject.AddComponent<UnitEquipmentCollection>();
            Effect = GameObject.AddComponent<UnitEffect>();
            Movement = GameObject.AddComponent<UnitMovement>();

        }

        protected void Start()
        {
            // Start runs after Awake, so the animation component added there exists by now.
            Animation.PlayStand();
        }

        protected void OnDestroy()
        {
            // Lets the bar release itself when the unit is destroyed.
            if( HPbar != null )
                HPbar.destoryUnit();
        }

        #endregion

        #region Properties

        public UnitAnimation Animation
        {
            get;
            private set;
        }

        public UnitBuffCollection Buffs
        {
            get;
            private set;
        }

        public UnitEffect Effect
        {
            get;
            private set;
        }

        public UnitEquipmentCollection Equipments
        {
            get;
            private set;
        }

        public UnitModel Model
        {
            get;
            private set;
        }

        public MountModel Mount
        {
            get;
            private set;
        }
        public UnitMovement Movement
        {
            get;
            private set;
        }

        public UnitPropertyCollection Properties
        {
            get;
            private set;
        }

        public UnitSkillCollection Skills
        {
            get;
            private set;
        }

        /// <summary>
        /// Set by Initialize when a bar is created; stays null otherwise.
        /// </summary>
        public UnitStateBar HPbar;

        #endregion

    }
}

/*
 * Owns the loaded stage prefab and the live units of one combat map. Load swaps the stage prefab
 * for the one the stage id resolves to and installs its two lightmaps; SpawnUnit creates a unit
 * under the Units root made in Awake, places it at a random point in its camp's spawn box and
 * registers it by pid. RemoveUnit moves a unit from the live dictionary to a pending list and
 * schedules its destruction, and Clear destroys everything in both collections.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Combat.Maps
{
    public class Map : MonoBehaviour
    {
        /// <summary>
        /// Live units keyed by pid; a duplicate pid makes SpawnUnit throw from Dictionary.Add.
        /// </summary>
        private readonly Dictionary<string, Unit> mUnits = new Dictionary<string, Unit>();
        /// <summary>
        /// Removed units that may still be waiting on a delayed Destroy; kept so Clear can destroy
        /// them at once.
        /// </summary>
        private readonly List<Unit> mUnitsToBeDestroyed = new List<Unit>();

        private Transform mUnitRoot;
        private Transform mMapRoot;

        public void Clear()
        {
            foreach (KeyValuePair<string, Unit> kvp in mUnits)
            {
                Destroy(kvp.Value.GameObject);
            }
            mUnits.Clear();

            // Units already destroyed compare equal to null under Unity's object equality and are
            // skipped.
            foreach (var unit in mUnitsToBeDestroyed.Where(unit => unit != null)) {
                Destroy(unit.GameObject);
            }
            mUnitsToBeDestroyed.Clear();
        }

        public Unit[] GetAllUnits()
        {
            return mUnits.Values.ToArray();
        }

        /// <summary>
        /// Returns null for a null or unknown id instead of throwing; TryGetValue itself throws on
        /// a null key.
        /// </summary>
        public Unit GetUnitById(string id)
        {
            if (id == null) { return null; }
            Unit unit;
            mUnits.TryGetValue(id, out unit);
            return unit;
        }

        public void Load(int stageId)
        {
            // The previous stage is destroyed before the next one is instantiated.
            if (mMapRoot != null) { Destroy(mMapRoot.gameObject); }

            var mapName = getMapNameById(stageId);
            var prefab = Resources.Load<GameObject>("Prefabs/Maps/" + mapName);
            mMapRoot = ((GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity)).transform;
            mMapRoot.position = Vector3.zero;
            // worldPositionStays false keeps the prefab at the parent's local origin.
            mMapRoot.SetParent(transform, false);
            mMapRoot.name = mapName;

            //应用地形光效
            LightmapSettings.lightmaps = getMapLightmap(mapName);
        }

        public void RemoveUnit(Unit unit, float destroyDelay = 0f)
        {
            // Removal is keyed by Properties.Id while SpawnUnit registers by pid, so the two must
            // match for the unit to leave the dictionary.
            mUnits.Remove(unit.Properties.Id);
            mUnitsToBeDestroyed.Add(unit);
            Destroy(unit.GameObject, destroyDelay);
        }

        public void SpawnUnit(UnitInfo unitInfo)
        {
            var go = new GameObject(unitInfo.pid);
            var unit = go.AddComponent<Unit>();

            // Position is set before parenting with worldPositionStays true, so the sampled world
            // point is kept.
            unit.Transform.position = getSpawnPosition(unitInfo);
            unit.Transform.SetParent(mUnitRoot, true);
            unit.Initialize(unitInfo, true, true);

            unit.GameObject.AddComponent<Effects.FadeExposureOnBirth>();
            unit.GameObject.AddComponent<Effects.FadeAlphaOnDead>();
            mUnits.Add(unitInfo.pid, unit);

            if (unitInfo.eternal != 0) //翅膀
            {
                var vo = Singleton<StaticHttpData>.Instance.GetArtifact(unitInfo.eternal);
                unit.Equipments.InitializeWing(vo, unit);
            }
            if (unitInfo.likewise!= 0) //武器
            {
                var vo = Singleton<StaticHttpData>.Instance.GetArtifact(unitInfo.likewise);
                // Weapon quality is 0 when no weapon item id is given; otherwise it is read from
                // the item's static data.
                var qlv = unitInfo.weaponId == 0 ? 0 : Singleton<StaticHttpData>.Instance.GetItem(unitInfo.weaponId).quality;
                unit.Equipments.InitializeWeapon(new EquipmentInfo(vo, qlv), unit);
            }

            //领主脚下动效
            if (unitInfo.type2 == 3)
            {
                var fire=DisplayUtils.CreateUiToParent("VFX/boss", go.transform);
            }

            //主角脚下金光
            if (unitInfo.IsPlayer && unitInfo.type2 == 1)
            {
                var effect = DisplayUtils.CreateUiToParent("VFX/u_rf", go.transform);
                effect.name="GoldEffect";
                effect.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                effect.transform.localPosition = new Vector3(0f, 3.1f, 0f);

                DisplayUtils.SetGameObjectLayer(effect, 0);
            }

            // A zero sex leaves whatever Initialize set.
            if (unitInfo.sex!=0)
            {
                unit.Properties.Sex = (Sex) unitInfo.sex;
            }
        }

        protected void Awake()
        {
            mUnitRoot = new GameObject("Units").transform;
            mUnitRoot.SetParent(transform, false);
        }

        /// <summary>
        /// Builds two lightmap entries from the Resources folder named after the map; a missing
        /// texture just loads as null.
        /// </summary>
        private LightmapData[] getMapLightmap(string id)
        {
            return new[]
                {
                    new LightmapData
                    {
                        lightmapColor = Resources.Load<Texture2D>(string.Format("Lightmaps/{0}/LightmapFar-0", id))
                    },
                    new LightmapData
                    {
                        lightmapColor = Resources.Load<Texture2D>(string.Format("Lightmaps/{0}/LightmapFar-1", id))
                    },
                };
        }
        

        /// <summary>
        /// Picks uniform random x and z inside the camp's spawn box collider bounds at height 0,
        /// e.g. bounds x -2..2 give any x in that range. With no such node the unit spawns at the
        /// world origin. Load must have run first, since mMapRoot is used.
        /// </summary>
        private Vector3 getSpawnPosition(UnitInfo info)
        {
            var range = mMapRoot.Find(string.Format("SpawnPoints/Camp_{0}/SpawnRange_1", info.camp));
            if (range == null) { return Vector3.zero; }

            var col = range.GetComponent<BoxCollider>();
            var x = Random.Range(col.bounds.min.x, col.bounds.max.x);

            var z = Random.Range(col.bounds.min.z, col.bounds.max.z);
            return new Vector3(x, 0f, z);
        }

        private static string getMapNameById(int stageId)
        {
            SenceVO senceVo = Singleton<StaticHttpData>.Instance.GetSence(stageId);
            //默认使用01号场景
            if (senceVo == null) { return "scene_01"; }
            return  senceVo.scene_id;
        }
    }
}
